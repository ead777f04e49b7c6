// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IProjection): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IProjection : ISpatialReferenceInfo
    {
    }
}
