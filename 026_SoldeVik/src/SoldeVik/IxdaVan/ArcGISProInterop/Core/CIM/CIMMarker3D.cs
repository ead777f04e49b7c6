/*
 * Adds model-based 3D marker settings to CIMMarker, such as a model URI, width, depth, tint color
 * and a thumbnail string. The object and glTF markers derive from it.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMObjectMarker3D))]
    [KnownType(typeof(CIMglTFMarker3D))]
    internal class CIMMarker3D : CIMMarker {
        [DataMember(Name = "modelURI")]
        internal string ModelURI { get; set; }

        [DataMember(Name = "width")]
        internal double Width { get; set; }
        [DataMember(Name = "depth")]
        internal double Depth { get; set; }

        /// <summary>
        /// Serialized under tintColor even though the property is named Color.
        /// </summary>
        [DataMember(Name = "tintColor")]
        internal CIMColor Color { get; set; }

        [DataMember(Name = "useAnchorPoint")]
        internal bool UseAnchorPoint { get; set; }

        [DataMember(Name = "isRestricted")]
        internal bool IsRestricted { get; set; }

        [DataMember(Name = "thumbnail")]
        internal string Thumbnail { get; set; }
    }
}
