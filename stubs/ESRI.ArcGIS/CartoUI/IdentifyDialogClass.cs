// Stand-in for the host's API (ESRI.ArcGIS.CartoUI.IdentifyDialogClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.CartoUI
{
    public class IdentifyDialogClass
    {
    }
}
