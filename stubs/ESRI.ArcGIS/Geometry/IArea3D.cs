// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IArea3D): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IArea3D
    {
        IPoint Centroid3D { get; }
        IPoint LabelPoint3D { get; }
    }
}
