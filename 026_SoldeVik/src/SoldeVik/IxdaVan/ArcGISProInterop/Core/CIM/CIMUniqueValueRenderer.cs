using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    #region CIMUniqueValue object
    /// <summary>
    /// This object contains properties of a unique value combination and is used by CIMUniqueValueClass.
    /// </summary>
    /// <seealso cref="CIMRenderer"/>
    [Serializable]
    [DataContract(Name = "CIMUniqueValue")]
    internal sealed class CIMUniqueValue
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)

        /// <summary>
        /// Gets or sets a list of values that constitute this unique combination.
        /// </summary>
        /// <remarks>The order is taken from the list .of field names in CIMUniqueValueRenderer.</remarks>
        [DataMember(Name = "fieldValues")]
        internal string[] FieldValues { get; set; }
        #endregion
    }
    #endregion

    #region CIMUniqueValueClass object
    [Serializable]
    [DataContract(Name = "CIMUniqueValueClass")]
    internal sealed class CIMUniqueValueClass
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)

        /// <summary>
        /// Gets or sets a description used to define the class.
        /// </summary>
        /// <value>A string containing the description.</value>
        [DataMember(Name = "description")]
        internal string Description { get; set; }

        /// <summary>
        /// Gets or sets whether this class is shown in the legend's context editing menu.
        /// </summary>
        /// <value>A boolean indicating whether this class can be edited.</value>
        [DataMember(Name = "editable")]
        internal bool Editable { get; set; }

        /// <summary>
        /// Gets or sets a label for the class. This label is displayed in the legend.
        /// </summary>
        /// <value>A string containing the label.</value>
        [DataMember(Name = "label")]
        internal string Label { get; set; }

        /// <summary>
        /// Gets or sets the symbol used to draw features contributing attributes to the class.
        /// </summary>
        /// <value>A CIMSymbolReference, or null if not set.</value>
        [DataMember(Name = "symbol")]
        internal CIMSymbolReference Symbol { get; set; }

        /// <summary>
        /// Gets or sets an array of values that make up this class.
        /// </summary>
        /// <remarks>In this array, each CIMUniqueValues object is analogous to a row in a classification table.</remarks>
        /// <value>An array of CIMUniqueValue objects, or null if not set.</value>
        [DataMember(Name = "values")]
        internal CIMUniqueValue[] Values { get; set; }

        /// <summary>
        /// Gets or sets a display option.
        /// </summary>
        /// <remarks>In most circumstances client codes preserve a setting of false for this property, since users do not usually need to access this feature.</remarks>
        /// <value>If this property is true, the class and its symbol appear in the legend.If false, they do not.</value>
        [DataMember(Name = "visible")]
        internal bool Visible { get; set; }
        #endregion

        #region Additional ArcGIS Pro CIM Class Members
        /// <summary>
        /// Gets or sets a list of alternate symbols to use when the feature or features rendered with this symbol are selected
        /// This list is shared with label selection symbol, if it exists (1 alternate selection symbol and 1 label selection symbol)
        /// </summary>
        /// <remarks>If a label does not have a selection symbol, the AlternateSymbols value is used. 
        /// By default ArcGIS Pro sets this to a single value. It can be set to null as well. Debugging shows that these are set to enum values of AlternateColors.EnclosingPolygonColor = 0, AlternateColors.HaloColor = 1
        /// AlternateColors.HighlightColor = 2,AlternateColors.QueryColor = 3.</remarks>
        /// <value>A symbol of type CIMSymbolReference[] representing a list of alternate symbols to use when the feature or features rendered with this symbol are selected, or null if not set.</value>
        [DataMember(Name = "alternateSymbols")]
        internal CIMSymbolReference[] AlternateSymbols { get; set; }
        #endregion
    }
    #endregion

    #region CIMUniqueValueGroup object
    /// <summary>
    /// Used to group symbols in the legend of CIMUniqueValueRenderer object.
    /// </summary>
    /// <remarks>Group symbols in the unique values renderer legend into groups with headings. This CIMUniqueValueGroup class provides that capability. Every UniqueValueRenderer has a Groups property, which specifies the groups to be displayed in the legend. </remarks>
    /// <seealso cref="CIMRenderer"/>
    [Serializable]
    [DataContract(Name = "CIMUniqueValueGroup")]
    internal sealed class CIMUniqueValueGroup
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)

        /// <summary>
        /// Gets or sets an array of unique value, symbol arrangements that constitute this group.
        /// </summary>
        /// <remarks>Each CIMUniqueValueClass defines which attribute value combinations are added to the group and specifies a symbol with which to display them.</remarks>
        [DataMember(Name = "classes")]
        internal CIMUniqueValueClass[] Classes { get; set; }

        /// <summary>
        /// Gets or sets the field combination determining class membership that makes up a group.
        /// </summary>
        /// <remarks>This property is in the form of a string, for example, "Population Demographic" could be the actual field combination in a group.</remarks>
        [DataMember(Name = "heading")]
        internal string Heading { get; set; }
        #endregion
    }
    #endregion

    #region CIMUniqueValueRenderer object
    /// <summary>
    /// Represents the unique value Renderer. A unique value renderer symbolizes features with the same attribute values the same way.
    /// Each category is given a unique symbol based on the value typically applied to polygon features-for example, land use.
    /// Although this renderer is designed for polygon feature data, it can be used for line features and point features.
    /// With this renderer, applications can select a random color scheme or the colors can be applied using a color ramp.
    /// Other unique value attributes can be specified, such as a default symbol and label.
    /// </summary>
    /// <remarks>The data needs to have discrete values.This means that continuous data from a GRID (for example: elevation or population density) must be converted to discrete values before applying a unique value renderer.</remarks>
    /// <seealso cref="CIMRenderer"/>
    [Serializable]
    [DataContract(Name = "CIMUniqueValueRenderer")]
    internal sealed class CIMUniqueValueRenderer : CIMRenderer, IVisualVariableRenderer
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)

        /// <summary>
        /// Gets or sets the color ramp.
        /// </summary>
        /// <remarks>The colors and size are used from it.</remarks>
        /// <value>A color ramp of type CIMColorRamp.</value>
        [DataMember(Name = "colorRamp")]
        internal CIMColorRamp ColorRamp { get; set; }

        /// <summary>
        /// Gets or sets the description to use for the default symbol when UseDefaultSymbol is true for this renderer.
        /// </summary>
        /// <value>A description to use for the default symbol.</value>
        [DataMember(Name = "defaultDescription")]
        internal string DefaultDescription { get; set; }

        /// <summary>
        /// Gets or sets the label to use for the default symbol when UseDefaultSymbol is true for this renderer.
        /// </summary>
        /// <value>A label to use for the default symbol.</value>
        [DataMember(Name = "defaultLabel")]
        internal string DefaultLabel { get; set; }

        /// <summary>
        /// Gets or sets the default symbol when UseDefaultSymbol is true for this renderer.
        /// </summary>
        /// <value>A CIMSymbolReference, or null if not set.</value>
        [DataMember(Name = "defaultSymbol")]
        internal CIMSymbolReference DefaultSymbol { get; set; }

        /// <summary>
        /// Gets or sets a list of field names used in the attribute combination constituting class membership.
        /// </summary>
        /// <value>A list of string containing the field names.</value>
        [DataMember(Name = "fields")]
        internal string[] Fields { get; set; }

        /// <summary>
        /// Gets or sets a collapsible group of symbols in the form of a CIMUniqueValueClass list with a group header.
        /// </summary>
        /// <value>A list of symbols in the form of CIMUniqueValueClass.</value>
        [DataMember(Name = "groups")]
        internal CIMUniqueValueGroup[] Groups { get; set; }
 
        /// <summary>
        /// Gets or sets a value indicating whether to use default symbol when not symbolized otherwise.
        /// </summary>
        /// <value>A boolean value indicating whether a default symbol is used.</value>
        [DataMember(Name = "useDefaultSymbol")]
        internal bool UseDefaultSymbol { get; set; }

        /// <summary>
        /// Gets or sets the style gallery name, possibly empty.
        /// </summary>
        [DataMember(Name = "styleGallery")]
        internal string StyleGallery { get; set; }

        /// <summary>       
        /// Gets or sets the value expression info. This is the expression that will result in the value for the unique Value renderer on the feature
        /// </summary>
        /// <value>A CIMExpressionInfo.</value>
        [DataMember(Name = "valueExpressionInfo")]
        internal CIMExpressionInfo ValueExpressionInfo { get; set; }

        /// <summary>
        /// Gets or sets the target color for polygon symbols.
        /// </summary>
        /// <remarks>For compatibility with ArcGIS 10.2, this property must default to CIMPolygonSymbolColorTarget::Fill.</remarks>
        /// <value>A PolygonSymbolColorTarget value representing the target color for polygon symbols.</value>
        [DataMember(Name = "polygonSymbolColorTarget")]
        internal PolygonSymbolColorTarget PolygonSymbolColorTarget { get; set; }
        #endregion
    }
    #endregion
}
