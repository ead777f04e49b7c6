// Stand-in for the host's API (ESRI.ArcGIS.Output.IPaper): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Output
{
    public interface IPaper
    {
        string PrinterName { get; set; }
    }
}
