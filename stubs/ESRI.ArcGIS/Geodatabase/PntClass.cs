// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.PntClass): a plain class written from the suite's calls; no GIS engine. Keeps its coordinates.
namespace ESRI.ArcGIS.Geodatabase
{
    public class PntClass : IPnt
    {
        public double X { get; set; }
        public double Y { get; set; }
        public void SetCoords(double X, double Y) { this.X = X; this.Y = Y; }
    }
}
