/*
 * Extends CIMMarker3D with an array of level-of-detail entries, each a face count with its own
 * model URI.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMObjectMarker3D")]
    internal sealed class CIMObjectMarker3D : CIMMarker3D {
        [DataMember(Name = "lODs")]
        internal CIMObjectMarker3DLOD[] LODs { get; set; }
    }
}
