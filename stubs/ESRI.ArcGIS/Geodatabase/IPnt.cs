// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IPnt): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IPnt
    {
        double X { get; set; }
        double Y { get; set; }
        void SetCoords(double X, double Y);
    }
}
