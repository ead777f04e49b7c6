// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IESRISpatialReferenceGEN): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IESRISpatialReferenceGEN
    {
        void ExportToESRISpatialReference(out string str, out int cBytesWrote);
    }
}
