// Stand-in for the host's API (ESRI.ArcGIS.Output.IPrinter): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Output
{
    public interface IPrinter
    {
    }
}
