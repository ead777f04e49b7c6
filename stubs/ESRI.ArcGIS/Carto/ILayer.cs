// Stand-in for the host's API (ESRI.ArcGIS.Carto.ILayer): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface ILayer
    {
        string Name { get; set; }
        bool Visible { get; set; }
        bool Valid { get; }

        double MaximumScale { get; set; }
        double MinimumScale { get; set; }
    }
}
