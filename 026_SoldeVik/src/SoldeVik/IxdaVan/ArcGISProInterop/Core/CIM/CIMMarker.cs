/*
 * Carries the placement settings shared by marker layers: anchor point and its units, X/Y angles,
 * offsets on three axes, rotation direction and angle, size, 3D billboard and size-axis choices,
 * and a marker placement. Subclasses add the marker's own content. The KnownType list names each
 * of them, including the subclasses under the chart and 3D branches, so a member typed as
 * CIMMarker can carry any of them through serialization.
 */
using System;
using System.Runtime.Serialization;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.Geometry;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    /// <summary>
    /// With no Name set, the contract name defaults to the class name.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMChartMarker))]
    [KnownType(typeof(CIMBarChartMarker))]
    [KnownType(typeof(CIMStackedBarChartMarker))]
    [KnownType(typeof(CIMPieChartMarker))]
    [KnownType(typeof(CIMCharacterMarker))]
    [KnownType(typeof(CIMMarker3D))]
    [KnownType(typeof(CIMObjectMarker3D))]
    [KnownType(typeof(CIMglTFMarker3D))]
    [KnownType(typeof(CIMPictureMarker))]
    [KnownType(typeof(CIMVectorMarker))]
    internal class CIMMarker : CIMSymbolLayer {
        /// <summary>
        /// A MapPoint from this project's Geometry namespace, unlike the ArcObjects geometry
        /// interfaces used by other CIM classes here.
        /// </summary>
        [DataMember(Name = "anchorPoint")]
        internal MapPoint AnchorPoint { get; set; }
        [DataMember(Name = "anchorPointUnits")]
        internal SymbolUnits AnchorPointUnits { get; set; }
        [DataMember(Name = "angleX")]
        internal double AngleX { get; set; }
        [DataMember(Name = "angleY")]
        internal double AngleY { get; set; }
        [DataMember(Name = "dominantSizeAxis3D")]
        internal DominantSizeAxis DominantSizeAxis3D { get; set; }
        [DataMember(Name = "offsetX")]
        internal double OffsetX { get; set; }
        [DataMember(Name = "offsetY")]
        internal double OffsetY { get; set; }
        [DataMember(Name = "offsetZ")]
        internal double OffsetZ { get; set; }
        [DataMember(Name = "rotateClockwise")]
        internal bool RotateClockwise { get; set; }
        [DataMember(Name = "rotation")]
        internal double Rotation { get; set; }
        [DataMember(Name = "size")]
        internal double Size { get; set; }
        [DataMember(Name = "billboardMode3D")]
        internal BillboardMode BillboardMode3D { get; set; }
        [DataMember(Name = "markerPlacement")]
        internal CIMMarkerPlacement MarkerPlacement { get; set; }
    }
}
