// Stand-in for the host's API (ESRI.ArcGIS.Output.IPrinter): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Output
{
    public interface IPrinter
    {
        IPaper Paper { get; set; }
        short Resolution { get; }
        IEnvelope PrintableBounds { get; }
        string SpoolFileName { get; set; }
        string DriverName { get; }
        int StartPrinting(IEnvelope pPixelBounds, int hDcPrinter);
        void FinishPrinting();
    }
}
