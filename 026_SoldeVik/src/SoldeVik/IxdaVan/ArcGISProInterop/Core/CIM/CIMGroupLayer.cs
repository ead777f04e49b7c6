/*
 * Defines the group-layer contract, whose child layers are serialized as a string array.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    [Serializable]
    [DataContract(Name = "CIMGroupLayer")]
    internal sealed class CIMGroupLayer : CIMBaseLayer
    {
        [DataMember(Name = "layers")]
        internal string[] Layers { get; set; }
        [DataMember(Name = "symbolLayerDrawing")]
        internal CIMSymbolLayerDrawing SymbolLayerDrawing { get; set; }
        /// <summary>
        /// Marked IgnoreDataMember, so it stays null after deserialization and is never written; it
        /// has to be filled in code.
        /// </summary>
        [IgnoreDataMember]
        internal CIMBaseLayer[] LayerDefinitions { get; set; }
    }
}
