/*
 * Defines the service layer and tiled service layer contracts, together with the sub-layer base
 * type they hold in their SubLayers array. CIMServiceLayer adds a service connection and
 * sub-layers to CIMBaseLayer. CIMSubLayerBase lists CIMAnnotationSubLayer as a known type, so
 * annotation sub-layers can appear in that array.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMTiledServiceLayer))]
    internal class CIMServiceLayer : CIMBaseLayer
    {
        /// <summary>
        /// The service connection is stored in its own property, apart from the dataConnection key
        /// that raster and TIN layers use.
        /// </summary>
        [DataMember(Name = "serviceConnection")]
        internal CIMServiceConnection ServiceConnection { get; set; }
        [DataMember(Name = "subLayers")]
        internal CIMSubLayerBase[] SubLayers { get; set; }
    }

    /// <summary>
    /// Repeats several base-layer keys (name, description, visibility, scales, expanded,
    /// showLegends) because it does not derive from CIMBaseLayer.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMAnnotationSubLayer))]
    internal class CIMSubLayerBase
    {
        [DataMember(Name = "name")]
        internal string Name { get; set; }
        [DataMember(Name = "description")]
        internal string Description { get; set; }
        [DataMember(Name = "visibility")]
        internal bool Visibility { get; set; }
        [DataMember(Name = "minScale")]
        internal double MinScale { get; set; }
        [DataMember(Name = "maxScale")]
        internal double MaxScale { get; set; }
        [DataMember(Name = "expanded")]
        internal bool Expanded { get; set; }
        [DataMember(Name = "showLegends")]
        internal bool ShowLegends { get; set; }
        [DataMember(Name = "subLayerID")]
        internal string SubLayerID { get; set; }
        /// <summary>
        /// Shares the key "serviceLayerID" with CIMBaseLayer.ServiceID, but the C# property name
        /// differs.
        /// </summary>
        [DataMember(Name = "serviceLayerID")]
        internal int ServiceLayerID { get; set; }
    }

    /// <summary>
    /// Known to CIMBaseLayer and CIMServiceLayer, so data declared as either one can resolve to
    /// this type.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMTiledServiceLayer")]
    internal sealed class CIMTiledServiceLayer : CIMServiceLayer
    {
        [DataMember(Name = "associatedFeatureLayerURI")]
        internal string AssociatedFeatureLayerURI { get; set; }
    }
}
