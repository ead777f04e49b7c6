/*
 * Pairs a clipping type with the polygon it applies to, serialized as the CIMClippingPath
 * contract. CIMVectorMarker refers to it through its clippingPath key.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMClippingPath")]
    internal sealed class CIMClippingPath {
        [DataMember(Name = "clippingType")]
        internal ClippingType ClippingType { get; set; }
        [DataMember(Name = "path")]
        internal ESRI.ArcGIS.Geometry.IPolygon Path { get; set; }
    }
}
