// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ITransformation): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ITransformation
    {
    }
}
