using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{ 
    #region CIMProportionalRenderer object
    /// <summary>
    /// Represents the proportional symbol Renderer. A proportional symbol renderer uses the attribute values from a single field, or a point feature layer, to control the symbol size. The symbol can also change colors and outlines, but the size change is always proportional to the attribute values of the field specified.
    /// Proportional symbols consist of point, line, or polygon symbols and are used to indicate data ratios such as 1:20,000 or 1:1,000,000.
    /// The size attribute is updated when the data changes, so this is a good rendering choice for layers that display real-time data such as earthquakes or wind speed.
    /// </summary>
    /// <seealso cref="CIMRenderer"/>
    [Serializable]
    [DataContract(Name = "CIMProportionalRenderer")]
    internal sealed class CIMProportionalRenderer : CIMRenderer, ICIMDataExclusion, ICIMDataNormalization, IVisualVariableRenderer
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        /// <summary>
        /// Gets or sets the default Symbol when UseDefaultSymbol is true for this renderer.
        /// </summary>
        /// <value>A CIMSymbolReference, or null if not set.</value>
        [DataMember(Name = "defaultSymbol")]
        internal CIMSymbolReference DefaultSymbol;

        /// <summary>
        /// Gets or sets the Symbol to be used as the background Symbol for the proportional symbol. 
        /// </summary>
        /// <remarks>The default value is null.</remarks>
        /// <seealso cref="CIMSymbolReference"/>
        /// <value>An CIMSymbolReference representing the background Symbol.</value>
        [DataMember(Name = "backgroundSymbol")]
        internal CIMSymbolReference BackgroundSymbol { get; set; }

        /// <summary>
        /// Gets or sets the barrier-weight option of the label Symbol. The barrier-weight option determines how separation barriers are treated relative to the label.
        /// </summary>
        /// <value>The BarrierWeight of the renderer.</value>
        [DataMember(Name = "barrierWeight")]
        internal BarrierWeight BarrierWeight { get; set; }

        /// <summary>
        /// Gets or sets the attribute field name.
        /// </summary>
        /// <value>A string indicating the field used for the renderer.</value>
        /// <remarks>The input field name should be passed to GetPredefinedExpressionStringForField to get the expression that will return a numeric value.</remarks>
        [DataMember(Name = "field")]
        internal string Field { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the renderer uses Flannery flattening. 
        /// </summary>
        /// <value>'true' if the renderer uses Flannery flattening, otherwise false. The default value is true.</value>
        [DataMember(Name = "flanneryCompensation")]
        internal bool FlanneryCompensation { get; set; }

        /// <summary>
        /// Gets or sets the number of intermediate symbols to display in legend. Valid range is 1-3 intermediate symbols.
        /// </summary>
        /// <remarks>Two extreme symbols, the minimum and the maximum size symbols for the proportional values range, also appear in the legend. When told to, ArcGIS will sometimes include a zero-size symbol also. 
        /// Two intermediate symbols—in addition to the minimum-and maximum-size ones—threes symbols in total.The default value is 1.</remarks>
        /// <value>An integer indicating the number of intermediate symbols.</value>
        [DataMember(Name = "legendSymbolCount")]
        internal int LegendSymbolCount { get; set; }

        /// <summary>
        /// Gets or sets the maximum value of the variable.
        /// </summary>
        /// <value>A double representing the maximum value of the variable.</value>
        [DataMember(Name = "maxDataValue")]
        internal double MaxDataValue { get; set; }

        /// <summary>
        /// Gets or sets the minimum value of the variable.
        /// </summary>
        /// <value>A double representing the minimum value of the variable.</value>
        [DataMember(Name = "minDataValue")]
        internal double MinDataValue { get; set; }

        /// <summary>
        /// Gets or sets the CIMSymbolReference representing the minimum symbol size.
        /// </summary>
        /// <remarks>
        /// The minimum symbol appears in the legend. Unless the data is normalized, features will also display with the minimum symbol when their data value is equal to the minimum data value.
        /// </remarks>
        /// <value>A CIMSymbolReference containing the minimum symbol.</value>
        [DataMember(Name = "minSymbol")]
        internal CIMSymbolReference MinSymbol { get; set; }

        /// <summary>
        /// Gets or sets the heading shown above the symbols.
        /// </summary>
        /// <remarks>By default, it contains the alias of the attribute field name.</remarks>
        /// <value>A string containing the subtitle.</value>
        [DataMember(Name = "heading")]
        internal string Heading { get; set; }

        /// <summary>
        /// Gets or sets whether to use a default symbol.
        /// </summary>
        /// <value>A bool indicating whether to use a default symbol. The default value is true.</value>
        [DataMember(Name = "useDefaultSymbol")]
        internal bool UseDefaultSymbol { get; set; }

        /// <summary>
        /// Gets or sets the label for the default symbol.
        /// </summary>
        [DataMember(Name = "defaultLabel")]
        internal string DefaultLabel { get; set; }

        /// <summary>
        /// Gets or sets the descrption for the default symbol.
        /// </summary>
        [DataMember(Name = "defaultDescription")]
        internal string DefaultDescription { get; set; }

        /// <summary>
        /// Gets or sets the show in ascending order option.
        /// </summary>
        /// <value>true if the ascending order option is specified, false otherwise.</value>
        [DataMember(Name = "showInAscendingOrder")]
        internal bool ShowInAscendingOrder { get; set; }

        /// <summary>
        /// Gets or sets the value expression info. This is the expression that will result in the value for the proportional symbol renderer.
        /// </summary>
        /// <value>A CIMExpressionInfo.</value>
        [DataMember(Name = "valueExpressionInfo")]
        internal CIMExpressionInfo ValueExpressionInfo { get; set; }

        #endregion

        #region ICIMDataNormalization Implementations ICIMDataNormalization

        /// <summary>
        /// Gets or sets the field that will be used in normalization for this renderer.
        /// </summary>
        /// <value>A string indicating the normalization field.</value>
        [DataMember(Name = "normalizationField")]
        public string NormalizationField { get; set; }

        /// <summary>
        /// Gets or sets the total value that will be used for normalization for this renderer.
        /// </summary>
        [DataMember(Name = "normalizationTotal")]
        public double NormalizationTotal { get; set; }

        /// <summary>
        /// Gets or sets the normalization type that will be applied in this renderer.
        /// </summary>
        /// <value>A DataNormalizationMethod value.</value>
        [DataMember(Name = "normalizationType")]
        public DataNormalizationMethod NormalizationType { get; set; }
        #endregion

        #region ICIMDataExclusion Implementations

        /// <summary>
        /// Gets or sets the exclusion clause for this renderer
        /// </summary>
        /// <value>An exclusion clause.</value>
        [DataMember(Name = "exclusionClause")]
        public string ExclusionClause { get; set; }

        /// <summary>
        /// Gets or sets the exclusion description for this renderer
        /// </summary>
        /// <value>An exclusion description.</value>
        [DataMember(Name = "exclusionDescription")]
        public string ExclusionDescription { get; set; }

        /// <summary>
        /// Gets or sets the exclusion label for this renderer
        /// </summary>
        /// <value>An exclusion label.</value>
        [DataMember(Name = "exclusionLabel")]
        public string ExclusionLabel { get; set; }

        /// <summary>
        /// Gets or sets the exclusion symbol
        /// </summary>
        /// <value>An exclusion symbol.</value>
        [DataMember(Name = "exclusionSymbol")]
        public CIMSymbolReference ExclusionSymbol { get; set; }

        /// <summary>
        /// Gets or sets whether to differentiate excluded features.
        /// </summary>
        [DataMember(Name = "useExclusionSymbol")]
        public bool UseExclusionSymbol { get; set; }
        #endregion
    }
    #endregion
}
