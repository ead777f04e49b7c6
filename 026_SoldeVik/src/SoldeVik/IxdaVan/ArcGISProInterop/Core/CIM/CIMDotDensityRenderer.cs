using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    #region CIMDotDensityRenderer object
    /// <summary>
    /// Represents the dot density Renderer.A dot density renderer renders points at random locations within polygons and represents statistical areas.
    /// Each dot generally represents a fixed value.
    /// </summary>
    /// <remarks>The dots can be one or more point symbols.They can also be maskedand positioned based on the reference scale. The dot size can be fixed or variable.</remarks>
    /// <seealso cref="CIMRenderer"/>
    [Serializable]
    [DataContract(Name = "CIMDotDensityRenderer")]
    internal sealed class CIMDotDensityRenderer : CIMRenderer, ICIMDataExclusion, IVisualVariableRenderer
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)

        /// <summary>
        /// Defines the color ramp for the feature values.
        /// </summary>
        [DataMember(Name = "colorRamp")]
        internal CIMColorRamp ColorRamp { get; set; }

        /// <summary>
        /// Gets or sets the CIMSymbolReference used to draw dots. If fields are used in this renderer, this value contains original setting in the map document.
        /// </summary>
        /// <value>A colorless(white or black) CIMSymbolReference.The specified color only determines the background layer color of the dot density symbol.
        /// The dot density symbol colors are set by the FieldNames members </value>
        /// <seealso cref="FieldNames"/>
        [DataMember(Name = "dotDensitySymbol")]
        internal CIMSymbolReference DotDensitySymbol { get; set; }

        /// <summary>
        /// Gets or sets the absolute size(in points) of a dot. The default value is 2.0.
        /// </summary>
        [DataMember(Name = "dotSize")]
        internal double DotSize { get; set; }

        /// <summary>
        /// Gets or sets a fixed data value that each dot represents.The default value is 100.
        /// </summary>
        [DataMember(Name = "dotValue")]
        internal double DotValue { get; set; }

        /// <summary>
        /// Gets or sets whether to exclude dots that are within the shape of the polygon masked in the masking layer.
        /// </summary>
        /// <value>true to exclude dots that are within the shape of the polygon masked out; otherwise, false.</value>
        [DataMember(Name = "excludeDotsFromMaskedArea")]
        internal bool ExcludeDotsFromMaskedArea { get; set; }

        /// <summary>
        /// Gets or sets the fields used as attribute values in charting with multiple fields.
        /// </summary>
        [DataMember(Name = "fieldNames")]
        internal string[] FieldNames { get; set; }

        /// <summary>
        /// Gets or sets the field labels used as attribute values in charting with multiple fields.
        /// </summary>
        [DataMember(Name = "fieldLabels")]
        internal string[] FieldLabels { get; set; }

        /// <summary>
        /// Gets or sets whether the dot density maintains constant density regardless of the map scale. The default value is true.
        /// </summary>
        /// <value>true to adjust the data value for each dot at each map scale to maintain a consistent dot density; otherwise, false.</value>
        [DataMember(Name = "maintainDensity")]
        internal bool MaintainDensity { get; set; }

        /// <summary>
        /// Gets or sets the masking layer name. The default is "".
        /// </summary>
        /// <value>The name of the masking layer.</value>
        [DataMember(Name = "maskingLayer")]
        internal string MaskingLayer { get; set; }

        /// <summary>
        /// Gets or sets a value used to seed the dots' random positions each time that they are drawn. Using the same seed ensures stable results.The default value is zero.
        /// </summary>
        [DataMember(Name = "randomSeed")]
        internal int RandomSeed { get; set; }

        /// <summary>
        /// Gets or sets a map scale used to position the dots so that the density of the dots remains proportional. The default of zero has the effect of randomly re-positioning the dots each time that the scale changes.
        /// </summary>
        /// <value>The reference scale to use. A value of 0 signifies no reference scale.</value>
        [DataMember(Name = "referenceScale")]
        internal double ReferenceScale { get; set; }

        /// <summary>
        /// Gets or sets whether to exclude the polygon features (parks) with the polygons (lakes).
        /// </summary>
        /// <value>true to exclude the polygon features contained within the masked polygons; otherwise, false.</value>
        [DataMember(Name = "useMasking")]
        internal bool UseMasking { get; set; }

        /// <summary>
        /// Gets or sets the value expression info(s). These are expressions that are used to determine the symbology of the features.
        /// </summary>
        /// <seealso cref="CIMExpressionInfo"/>
        /// <seealso cref="ValueExpressionInfos"/>
        /// <value>An array of CIMExpressionInfo, or null if not set.</value>
        [DataMember(Name = "valueExpressionInfos")]
        internal CIMExpressionInfo[] ValueExpressionInfos { get; set; }

        /// <summary>
        /// Gets or sets the number of features to use as a sample to derive the extent from renderer up-date. Set SampleSize to -1 to use the entire input.
        /// </summary>
        [DataMember(Name = "sampleSize")]
        internal int SampleSize { get; set; }

        /// <summary>
        /// Gets or sets the symbol label.
        /// </summary>
        [DataMember(Name = "symbolLabel")]
        internal string SymbolLabel { get; set; }

        /// <summary>
        /// Gets or sets the unit label for this symbol.
        /// </summary>
        [DataMember(Name = "unitLabel")]
        internal string UnitLabel { get; set; }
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
