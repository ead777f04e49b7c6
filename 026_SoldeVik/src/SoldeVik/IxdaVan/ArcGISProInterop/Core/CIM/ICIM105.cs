/*
 * Declares an illumination source enumeration and several interfaces made only of get/set
 * properties, with no methods or events. The interfaces cover data normalization, display options,
 * feature selection, HTML popups, map clipping, time settings and display tables. A class
 * implements whichever groups of settings it exposes, and callers read or assign each property
 * directly with no required order.
 */
namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    /// <summary>
    /// NoonAtCameraPosition is value 0 and so the default, and MapTime is 3.
    /// </summary>
    [System.Serializable]
    internal enum IlluminationSource
    {
        NoonAtCameraPosition,
        DateTime,
        AbsoluteSunPosition,
        MapTime
    }

    internal interface ICIMDataNormalization
    {
        string NormalizationField { get; set; }
        double NormalizationTotal { get; set; }
        DataNormalizationMethod NormalizationType { get; set; }
    }

    internal interface ICIMDisplayOptions
    {
        CIMIlluminationProperties Illumination { get; set; }

        CIMColor BackgroundColor { get; set; }
        double ReferenceScale { get; set; }
        double DefaultRotation { get; set; }
    }

    internal interface ICIMFeatureSelection
    {
        bool Selectable { get; set; }
        CIMColor SelectionColor { get; set; }
        CIMSymbolReference SelectionSymbol { get; set; }
        bool UseSelectionSymbol { get; set; }
    }

    internal interface ICIMHTMLPopup
    {
        bool HtmlPopupEnabled { get; set; }
        CIMHtmlPopupFormat HtmlPopupFormat { get; set; }
    }
    internal interface ICIMMapClipOptions
    {
        ClippingMode ClippingMode { get; set; }
        bool ClipToFullExtent { get; set; }
        string CustomClippingShapeURI { get; set; }
        /// <summary>
        /// Both exclusion lists are arrays with setters, so a caller can swap in a whole new array.
        /// The contract puts no rule on null or empty arrays.
        /// </summary>
        string[] LayersExcludedFromClipping { get; set; }
        string[] SurfacesExcludedFromClipping { get; set; }
        CIMSymbolReference ClippingAreaBorderSymbol { get; set; }
    }

    internal interface ICIMTime
    {
        CIMTimeTableDefinition TimeFields { get; set; }
        CIMTimeDataDefinition TimeDefinition { get; set; }
        CIMTimeDisplayDefinition TimeDisplayDefinition { get; set; }
        CIMTimeDimensionDefinition TimeDimensionFields { get; set; }
    }

    /// <summary>
    /// Inherits ICIMTime, so any implementer must also supply the four time definitions alongside
    /// these display table members.
    /// </summary>
    internal interface IDisplayTable : ICIMTime
    {
        string DefinitionExpression { get; set; }
        string DefinitionExpressionName { get; set; }
        CIMDefinitionFilter[] DefinitionFilterChoices { get; set; }
        string DisplayField { get; set; }
        bool Editable { get; set; }
        CIMRelateInfoBase[] Relates { get; set; }
        CIMFieldDescription[] FieldDescriptions { get; set; }
        CIMRangeDefinition[] RangeDefinitions { get; set; }
        string ActiveRangeName { get; set; }
        bool SelectRelatedData { get; set; }
        CIMBindVariable[] BindVariables { get; set; }
        int SubtypeValue { get; set; }
        bool UseSubtypeValue { get; set; }
        CIMExpressionInfo DisplayExpressionInfo { get; set; }
        string SelectionSetURI { get; set; }
    }
}
