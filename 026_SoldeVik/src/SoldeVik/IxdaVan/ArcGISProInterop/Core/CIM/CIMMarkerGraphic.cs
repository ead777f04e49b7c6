/*
 * Represents one graphic inside a vector marker: a geometry with the symbol that draws it, plus
 * optional text and a primitive name. CIMVectorMarker holds an array of these.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMMarkerGraphic")]
    internal sealed class CIMMarkerGraphic {
        [DataMember(Name = "geometry")]
        internal ESRI.ArcGIS.Geometry.IGeometry Geometry { get; set; }
        [DataMember(Name = "symbol")]
        internal CIMSymbol Symbol { get; set; }
        [DataMember(Name = "textString")]
        internal string TextString { get; set; }
        [DataMember(Name = "primitiveName")]
        internal string PrimitiveName { get; set; }
    }
}
