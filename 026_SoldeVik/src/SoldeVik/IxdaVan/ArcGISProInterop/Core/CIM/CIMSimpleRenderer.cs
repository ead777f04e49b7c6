using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{ 
    #region CIMSimpleRenderer object
    /// <summary>
    /// This object contains properties of a simple Renderer.
    /// </summary>
    /// <remarks>A simple renderer draws all features in a layer with a single symbol, as defined by the Symbol property.</remarks>
    /// <seealso cref="CIMRenderer"/>
    [Serializable]
    [DataContract(Name = "CIMSimpleRenderer")]
    internal sealed class CIMSimpleRenderer : CIMRenderer, IVisualVariableRenderer
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)

        /// <summary>
        /// Gets or sets a description for the renderer.
        /// </summary>
        /// <value>A string containing the description.</value>
        [DataMember(Name = "description")]
        internal string Description { get; set; }

        /// <summary>
        /// Gets or sets a label for the renderer. This label is displayed in the legend.
        /// </summary>
        /// <value>A string containing the label.</value>
        [DataMember(Name = "label")]
        internal string Label { get; set; }

        /// <summary>
        /// Gets or sets the symbol for the renderer.
        /// </summary>
        /// <value>A CIMSymbolReference, or null if not set.</value>
        [DataMember(Name = "symbol")]
        internal CIMSymbolReference Symbol { get; set; }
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
}
