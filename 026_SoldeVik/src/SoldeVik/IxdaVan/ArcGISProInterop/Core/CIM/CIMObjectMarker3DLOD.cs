/*
 * One level-of-detail entry for CIMObjectMarker3D, made of a face count and a model URI stored
 * under faceCount and modelURI.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMObjectMarker3DLOD")]
    internal sealed class CIMObjectMarker3DLOD {
        [DataMember(Name = "faceCount")]
        internal int FaceCount { get; set; }
        [DataMember(Name = "modelURI")]
        internal string ModelURI { get; set; }
    }
}
