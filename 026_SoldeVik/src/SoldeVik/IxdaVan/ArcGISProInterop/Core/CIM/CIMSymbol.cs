using System;
using System.Drawing;
using System.Runtime.Serialization;


namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    #region CIM3DSymbolProperties object
    /// <summary>
    /// Represents properties related to a 3D symbol.
    /// </summary>
    /// <seealso cref="CIMSymbol"/>
    [Serializable]
    [DataContract(Name = "CIM3DSymbolProperties")]
    internal sealed class CIM3DSymbolProperties
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        #endregion
    }
    #endregion

    #region CIMColorSubstitution object
    /// <summary>
    /// Defines a color substitution map. Used in CIMMultiLayerSymbol to specify rules for color substitution when this symbol is applied to an object that has a color attribute. 
    /// </summary>
    /// <seealso cref="CIMSymbol"/>
    /// <remarks>Used by IPictureMarkerSymbol properties Color, OutlineColor, SecondaryColor, and ColorSubstitutions, and by ICharacterMarkerSymbol properties Color and ColorSubstitutions. Additional constraints may apply to the properties of an object marker in a multi-layer vector marker. When embedded in a picture marker symbol, these properties are ignored.</remarks>
    [Serializable]
    [DataContract(Name = "CIMColorSubstitution")]
    internal sealed class CIMColorSubstitution
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        /// <summary>
        /// Gets or sets the color to be matched in the symbol color-substitution map.
        /// </summary>
        /// <value>A CIMColor representing the option.</value>
        [DataMember(Name = "oldColor")]
        internal CIMColor OldColor { get; set; }

        /// <summary>
        /// Gets or sets the color to be substituted in the symbol color-substitution map.
        /// </summary>
        /// <value>A CIMColor representing the color.</value>
        [DataMember(Name = "newColor")]
        internal CIMColor NewColor { get; set; }
        #endregion
    }
    #endregion

    #region CIMLineSymbol object
    /// <summary>
    /// Defines the line symbol. In contrast to point markers, line symbols vary in width (i.e. line width or size) along the length of the symbol (i.e. height).
    /// </summary>
    /// <seealso cref="CIMMultiLayerSymbol"/>
    /// <remarks>To construct an ILineSymbol, a CIMLineSymbol must first be constructed with one or more line symbol layers. Once the CIMLineSymbol object has been defined it can be used to construct an ILineSymbol. 
    /// Be aware that modifications made to the CIMLineSymbol after the ILineSymbol has been constructed will not be propagated to the associated ILineSymbol.
    /// </remarks>
    [Serializable]
    [DataContract(Name = "CIMLineSymbol")]
    internal sealed class CIMLineSymbol : CIMMultiLayerSymbol
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        #endregion
    }
    #endregion

    #region CIMMultiLayerSymbol object
    /// <summary>
    /// Specifies multi-layer symbology. For example, symbol layers such as vector markers can be combined to create complex point symbols. 
    /// Symbol layers can be added and removed from multi-layer symbols with the insert and remove methods. 
    /// Properties are provided to set and get the image of a symbol, and the ShowDebugVertices property can be set to show the shapes of the symbol
    /// </summary>
    /// <seealso cref="CIMSymbol"/>
    /// <remarks>For example, you could combine one or more large circle markers with a character marker to have a company's logo stamped on a symbol along with attributes about the feature. To get or set the layers in a symbol, use Symbol.Layers.Item. To insert or remove a symbol layer, use Remove, or Insert. </remarks>
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMPointSymbol))]
    [KnownType(typeof(CIMLineSymbol))]
    [KnownType(typeof(CIMPolygonSymbol))]
    internal class CIMMultiLayerSymbol : CIMSymbol
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)

        /// <summary>
        /// Gets or sets the ordered set of pre-rendered effects that are not associated with a symbol layer.
        /// </summary>
        [DataMember(Name = "effects")]
        internal CIMGeometricEffect[] Effects { get; set; }

        /// <summary>
        /// Gets or sets the array of symbol layers that compose this symbol.
        /// </summary>
        [DataMember(Name = "symbolLayers")]
        internal CIMSymbolLayer[] SymbolLayers { get; set; }

        /// <summary>
        /// Gets or sets a thumbnail image location for this symbol. 
        /// </summary>
        /// <value>The thumbnail image for the symbol.</value>
        /// <remarks>A null value indicates no thumbnail. CIM models store the thumbnail as a URI. 
        /// Use client code to load the data as a Image using something like the following
        /// string originalString = CIMMultiLayerSymbol.ThumbnailURI; 
        /// byte[] resultBytes = System.Convert.FromBase64String(originalString); 
        /// MemoryStream memoryStream = new MemoryStream(resultBytes); 
        /// Image image = Image.FromStream(memoryStream); 
        /// memoryStream.Close(); 
        /// Image.GetThumbnailImage(16, 16, null, IntPtr.Zero); 
        /// </remarks>
        [DataMember(Name = "thumbnailURI")]
        internal string ThumbnailURI { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the symbol layers in the symbology are drawn in real world units.
        /// </summary>
        /// <remarks>If this is false the symbology units originate from the symbol layer unit.</remarks>
        [DataMember(Name = "useRealWorldSymbolSizes")]
        internal bool UseRealWorldSymbolSizes { get; set; }
        #endregion
    }
    #endregion

    #region CIMPointSymbol object
    /// <summary>
    /// Represents a point symbol with one or more symbol layers superimposed over it. 
    /// </summary>
    /// <seealso cref="CIMMultiLayerSymbol"/>
    /// <remarks>To construct an IMarkerSymbol, a CIMPointSymbol must first be constructed with one or more symbol layers (i.e. CircleMarker, ModelMarker). Once the CIMPointSymbol object has been defined it can be used to construct an IMarkerSymbol.
    /// Be aware that modifications made to the CIMPointSymbol after the IMarkerSymbol has been constructed will not be propagated to the associated IMarkerSymbol.
    /// </remarks>
    [Serializable]
    [DataContract(Name = "CIMPointSymbol")]
    internal sealed class CIMPointSymbol : CIMMultiLayerSymbol
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        /// <summary>
        /// Gets or sets the CIMCallout properties of this symbol. Callout properties determine leader style and leader placement.
        /// </summary>
        [DataMember(Name = "callout")]
        internal CIMCallout Callout { get; set; }

        /// <summary>
        /// Gets or sets the halo size around this symbol in points. Default = 4pts. The value impacts drawing, selection and exporting.
        /// </summary>
        [DataMember(Name = "haloSize")]
        internal double HaloSize { get; set; }

        /// <summary>
        /// Gets or sets the symbol used for the halo. Default = NULL. 
        /// </summary>
        [DataMember(Name = "haloSymbol")]
        internal CIMPolygonSymbol HaloSymbol { get; set; }

        /// <summary>
        /// Gets or sets the primitive name. Client deprecated.
        /// </summary>
        [DataMember(Name = "primitiveName")]
        internal string PrimitiveName { get; set; }

        /// <summary>
        /// Gets or sets the symbols X scale - default = 1. 
        /// </summary>
        /// <value>The scale factor in the X dimension. A value of NaN indicates the default.</value>
        [DataMember(Name = "scaleX")]
        internal double ScaleX { get; set; }

        /// <summary>
        /// Gets or sets the Symbol3DProperties - default = NULL.
        /// </summary>
        /// <remarks>If this property is NULL the point symbol draws, mostly, in the x,y plane. That is x, y are significant, z is ignored. 
        /// In this case the x,y,z point format is x, y, 0. In other words, the exterior point has no influence on the drawing of the point symbol. If these properties are not NULL, the symbol will be drawn in the x,y,z plane. 
        /// In other words, the z value of a points in a multipoint (z = elevation) will influence the drawing of this point symbol. 
        /// </remarks>       
        [DataMember(Name = "symbol3DProperties")]
        internal CIM3DSymbolProperties Symbol3DProperties { get; set; }

        /// <summary>
        /// Gets or sets the angle of this point symbol in degrees. The angle property only works for certain marker types - namely: Bar graph, pie chart, stacked bar chart,  hatched fill and solid fill - see the markers angle behaviour property.
        /// </summary>
        [DataMember(Name = "angle")]
        internal double Angle { get; set; }

        /// <summary>
        /// Gets or sets the angle alignment for vector markers. Character markers in ArcGIS are vector makers.
        /// </summary>
        [DataMember(Name = "angleAlignment")]
        internal AngleAlignment AngleAlignment { get; set; }
        #endregion
    }
    #endregion

    #region CIMPolygonSymbol object
    /// <summary>
    /// Defines the shape of features displayed on a map.
    /// </summary>
    /// <seealso cref="CIMMultiLayerSymbol"/>
    /// <remarks>To construct an IFillSymbol, a CIMPolygonSymbol must be first constructed with one or more fill symbol layers (i.e. SolidFill / HatchFill / PictureFill / GradientFill ). Once the CIMPolygonSymbol object has been defined it can be used to construct an IFillSymbol. 
    /// Be aware that modifications made to the CIMPolygonSymbol after the IFillSymbol has been constructed will not be propagated to the associated IFillSymbol.
    /// </remarks>
    [Serializable]
    [DataContract(Name = "CIMPolygonSymbol")]
    internal sealed class CIMPolygonSymbol : CIMMultiLayerSymbol
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        #endregion
    }
    #endregion

    #region CIMSymbol object
    /// <summary>
    /// Represents symbols used to render map features.
    /// </summary>
    /// <remarks>Symbols define how geographic features are rendered on a map.</remarks>
    /// <seealso cref="CIMMultiLayerSymbol"/>
    /// <seealso cref="CIMTextSymbol"/> 
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMPointSymbol))]
    [KnownType(typeof(CIMPolygonSymbol))]
    [KnownType(typeof(CIMMultiLayerSymbol))]
    [KnownType(typeof(CIMLineSymbol))]
    [KnownType(typeof(CIMTextSymbol))]
    internal class CIMSymbol
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        #endregion
    }
    #endregion

    #region CIMSymbolLayer object
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMCharacterMarker))]
    [KnownType(typeof(CIMFill))]
    [KnownType(typeof(CIMStroke))]
    [KnownType(typeof(CIMGradientStroke))]
    [KnownType(typeof(CIMPictureStroke))]
    [KnownType(typeof(CIMStackedBarChartMarker))]
    [KnownType(typeof(CIMPieChartMarker))]
    [KnownType(typeof(CIMSolidStroke))]
    [KnownType(typeof(CIMVectorMarker))]
    [KnownType(typeof(CIMBarChartMarker))]
    [KnownType(typeof(CIMMarker))]
    [KnownType(typeof(CIMChartMarker))]
    [KnownType(typeof(CIMObjectMarker3D))]
    [KnownType(typeof(CIMglTFMarker3D))]
    [KnownType(typeof(CIMPictureMarker))]
    [KnownType(typeof(CIMMarker3D))]
    internal class CIMSymbolLayer
    {
        #region ArcGIS Object Model Methods (without implementation)
        /// <summary>
        /// Gets or sets an array of geometric effects. The internal ordered sets of pre-rendered effects associated with a symbol layer.
        /// </summary>
        /// <remarks>For example, a symbol might be defined with a point marker, rendered to the screen and then used as a line symbol. In this case, the marker effects will not be applied to the polygon drawn with that same symbol.
        /// Symbol layer effects apply to vector markers and their symbol layers. When a symbol layer effect applies to a vector marker, then the effect only applies to the symbol layers embedded in that marker.
        /// </remarks>
        /// <value>An array of CIMGeometricEffect.</value>
        [DataMember(Name = "effects")]
        internal CIMGeometricEffect[] Effects { get; set; }

        /// <summary>
        /// Gets or sets whether the symbol layer is enabled upon import.
        /// </summary>
        [DataMember(Name = "enable")]
        internal bool Enable { get; set; }

        /// <summary>
        /// Gets or sets the name for the symbol layer.
        /// </summary>
        [DataMember(Name = "name")]
        internal string Name { get; set; }

        /// <summary>
        /// Gets or sets whether the color of Symbol is locked to a specific color. If set to true, the renderer will not be able to alter the color of the Symbol.
        /// </summary>
        /// <remarks>Used with a renderer to determine whether a color override is allowed. If set to true, the renderer will not be able to alter the color of the Symbol. When set to false, it indicates that the color of the Symbol can be modified by the renderer or through some other mechanism that modifies symbol colors.</remarks>
        [DataMember(Name = "colorLocked")]
        internal bool ColorLocked { get; set; }

        /// <summary>
        /// Gets or sets the client deprecated CIM primitive name used by style library or shared code.
        /// </summary>
        [DataMember(Name = "primitiveName")]
        internal string PrimitiveName { get; set; }

        /// <summary>
        /// Gets or sets whether the symbol layers in the marker are to be drawn in overprint color model. Simulates overprinting in overprintable color models. This uses the Advanced Overprint Color Blending transparency mode. The effective appearance is that overprinting components will use a Multiply blend, and the non-overprinting components use Normal blend. It will not have any effect if the color model being used for either color output (display or file) is not overprintable - e.g. RGB, HSL, HSV. This will only take effect if the output color model is one of overprint* supporting CMYK color models. Can be used to simulate non-white paper stock via an underlying color layer. This requires OverprintColorModel to be set to a non-RGB setting. Use SetOverprintColorModel to set this to a CMYK model. Default is False.
        /// </summary>
        [DataMember(Name = "overprint")]
        internal bool Overprint { get; set; }
        #endregion
    }
    #endregion

    #region CIMSymbolReference object
    /// <summary>
    /// Holds references to a symbol.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMSymbolReference")]
    internal sealed class CIMSymbolReference
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        /// <summary>
        /// Gets or sets a style path if this is a reference to a style item.
        /// </summary>
        [DataMember(Name = "stylePath")]
        internal string StylePath { get; set; }

        /// <summary>
        /// Gets or sets a symbol instance that may have been retrieved via a style reference. Default is NULL.
        /// </summary>
        [DataMember(Name = "symbol")]
        internal CIMSymbol Symbol { get; set; }

        /// <summary>
        /// Gets or sets the name of the symbol in a style. Default is NULL. 
        /// </summary>
        [DataMember(Name = "symbolName")]
        internal string SymbolName { get; set; }

        /// <summary>
        /// Gets or sets the minimum scale for a symbol. Non-inclusive. Range: [0, MAXINT). Default = -∞
        /// </summary>
        [DataMember(Name = "minScale")]
        internal double MinScale { get; set; }

        /// <summary>
        /// Gets or sets the maximum scale for a symbol. Inclusive. Range: (-∞, MAXINT). Default = +∞
        /// </summary>
        [DataMember(Name = "maxScale")]
        internal double MaxScale { get; set; }

        /// <summary>
        /// Gets or sets the minimum MinDistance value for the symbol. Must be a value greater or equal to zero. Non-inclusive. Range: [0, MAXINT). Default = -∞ .
        /// </summary>
        [DataMember(Name = "minDistance")]
        internal double MinDistance { get; set; }

        /// <summary>
        /// Gets or sets the maximum MaxDistance value for the symbol. Must be a value greater than zero. Inclusive. Range: (0, MAXINT). Default = +∞ .
        /// </summary>
        [DataMember(Name = "maxDistance")]
        internal double MaxDistance { get; set; }
        #endregion
    }
    #endregion
}
