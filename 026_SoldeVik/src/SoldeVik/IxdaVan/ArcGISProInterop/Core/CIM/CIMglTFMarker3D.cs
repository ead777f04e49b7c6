/*
 * Extends CIMMarker3D with an array of extra model URI strings beside the inherited modelURI.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMglTFMarker3D")]
    internal sealed class CIMglTFMarker3D : CIMMarker3D {
        [DataMember(Name = "additionalModelURIs")]
        internal string[] AdditionalModelURIs { get; set; }
    }
}
