/*
 * Empty base for the fill symbol layers. Its KnownType list lets a CIMFill-typed member
 * deserialize as any of the five fill subclasses.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMGradientFill))]
    [KnownType(typeof(CIMHatchFill))]
    [KnownType(typeof(CIMPictureFill))]
    [KnownType(typeof(CIMSolidFill))]
    [KnownType(typeof(CIMWaterFill))]
    internal class CIMFill : CIMSymbolLayer { }
}
