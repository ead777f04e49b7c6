/*
 * Describes a marker built from vector graphics: an envelope frame, an array of CIMMarkerGraphic
 * entries, a clipping path, and 3D and scaling flags. These sit on top of the CIMMarker base.
 */
using System;
using System.Runtime.Serialization;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.Geometry;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMVectorMarker")]
    internal sealed class CIMVectorMarker : CIMMarker {
        /// <summary>
        /// Declared as a field rather than a property. DataMember works the same on fields, so it
        /// is still written under depth3D.
        /// </summary>
        [DataMember(Name = "depth3D")]
        internal double Depth3D;

        [DataMember(Name = "frame")]
        internal ESRI.ArcGIS.Geometry.IEnvelope Frame { get; set; }

        [DataMember(Name = "markerGraphics")]
        internal CIMMarkerGraphic[] MarkerGraphics { get; set; }

        [DataMember(Name = "verticalOrientation3D")]
        internal bool VerticalOrientation3D { get; set; }
        [DataMember(Name = "scaleSymbolsProportionally")]
        internal bool ScaleSymbolsProportionally { get; set; }
        [DataMember(Name = "respectFrame")]
        internal bool RespectFrame { get; set; }

        [DataMember(Name = "clippingPath")]
        internal CIMClippingPath ClippingPath { get; set; }
    }
}
