/*
 * Defines the feature-layer contract between CIMBaseLayer and the concrete feature and annotation
 * layers, along with the contracts it holds for hyperlinks, page definitions and display filters.
 * It adds settings for selection, HTML popups, caching, display filters and editing templates.
 * Three interfaces are declared on the class, and its known-type list lets serialized data typed
 * as this class resolve to CIMFeatureLayer, CIMGeoFeatureLayerBase or CIMAnnotationLayer.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    /// <summary>
    /// These known types repeat part of the CIMBaseLayer list, so the same subclasses resolve
    /// whether the declared type is this class or CIMBaseLayer.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMFeatureLayer))]
    [KnownType(typeof(CIMGeoFeatureLayerBase))]
    [KnownType(typeof(CIMAnnotationLayer))]
    internal class CIMBasicFeatureLayer : CIMBaseLayer, ICIMFeatureSelection, ICIMBasicFeatureLayer, ICIMHTMLPopup
    {
        [DataMember(Name = "extrusion")]
        internal CIMFeatureExtrusion Extrusion { get; set; }
        [DataMember(Name = "featureElevationExpression")]
        internal string FeatureElevationExpression { get; set; }
        [DataMember(Name = "hotlinkField")]
        internal string HotlinkField { get; set; }
        [DataMember(Name = "featureHyperlinks")]
        internal CIMFeatureHyperlink[] FeatureHyperlinks { get; set; }
        /// <summary>
        /// The six members from here through HtmlPopupFormat are public while the rest are
        /// internal; before narrowing their access, check the three interfaces declared on the
        /// class.
        /// </summary>
        [DataMember(Name = "featureTable")]
        public CIMFeatureTable FeatureTable { get; set; }
        [DataMember(Name = "selectable")]
        public bool Selectable { get; set; }
        [DataMember(Name = "selectionColor")]
        public CIMColor SelectionColor { get; set; }
        [DataMember(Name = "selectionSymbol")]
        public CIMSymbolReference SelectionSymbol { get; set; }
        [DataMember(Name = "useSelectionSymbol")]
        public bool UseSelectionSymbol { get; set; }
        [DataMember(Name = "htmlPopupEnabled")]
        public bool HtmlPopupEnabled { get; set; }
        [DataMember(Name = "htmlPopupFormat")]
        public CIMHtmlPopupFormat HtmlPopupFormat { get; set; }
        [DataMember(Name = "isFlattened")]
        internal bool IsFlattened { get; set; }
        [DataMember(Name = "featureCacheType")]
        internal FeatureCacheType FeatureCacheType { get; set; }
        [DataMember(Name = "enableDisplayFilters")]
        internal bool EnableDisplayFilters { get; set; }
        /// <summary>
        /// Each filter has its own name, where clause and scale range, kept apart from the layer's
        /// MinScale and MaxScale; EnableDisplayFilters is a separate bool.
        /// </summary>
        [DataMember(Name = "displayFilters")]
        internal CIMDisplayFilter[] DisplayFilters { get; set; }
        [DataMember(Name = "featureElevationExpressionInfo")]
        internal CIMExpressionInfo FeatureElevationExpressionInfo { get; set; }
        /// <summary>
        /// The C# names AutoGenerateTemplates and EditingTemplates differ from their keys
        /// "autoGenerateFeatureTemplates" and "featureTemplates".
        /// </summary>
        [DataMember(Name = "autoGenerateFeatureTemplates")]
        internal bool AutoGenerateTemplates { get; set; }
        [DataMember(Name = "featureTemplates")]
        internal CIMEditingTemplate[] EditingTemplates { get; set; }
        [DataMember(Name = "pageDefinition")]
        internal CIMPageDefinition PageDefinition { get; set; }
    }

    /// <summary>
    /// Empty contract, like CIMPageDefinition below; any extrusion data in the input is dropped.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMFeatureExtrusion")]
    internal sealed class CIMFeatureExtrusion
    {
    }

    [Serializable]
    [DataContract(Name = "CIMFeatureHyperlink")]
    internal sealed class CIMFeatureHyperlink
    {
        /// <summary>
        /// A hyperlink entry is a numeric FeatureID paired with its Link string.
        /// </summary>
        [DataMember(Name = "featureID")]
        internal int FeatureID { get; set; }
        [DataMember(Name = "link")]
        internal string Link { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CIMPageDefinition")]
    internal sealed class CIMPageDefinition
    {
    }

    [Serializable]
    [DataContract(Name = "CIMDisplayFilter")]
    internal sealed class CIMDisplayFilter
    {
        [DataMember(Name = "name")]
        internal string Name { get; set; }
        [DataMember(Name = "whereClause")]
        internal string WhereClause { get; set; }
        [DataMember(Name = "minScale")]
        internal double MinScale { get; set; }
        [DataMember(Name = "maxScale")]
        internal double MaxScale { get; set; }
    }
}
