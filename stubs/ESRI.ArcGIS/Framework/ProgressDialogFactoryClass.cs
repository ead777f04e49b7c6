// Stand-in for the host's API (ESRI.ArcGIS.Framework.ProgressDialogFactoryClass): a plain class written from the suite's calls; no GIS engine. Creates the stand-in progress dialog, which shows nothing.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public class ProgressDialogFactoryClass : IProgressDialogFactory
    {
        public IStepProgressor Create(ITrackCancel trackCancel, int hWnd) { return new ProgressDialogClass(); }
    }
}
