/*
 * A fill layer with a single nested color object, which is null when the color key is absent.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMSolidFill")]
    internal sealed class CIMSolidFill : CIMFill {
        [DataMember(Name = "color")]
        internal CIMColor Color { get; set; }
    }
}
