// Stand-in for the host's API (ESRI.ArcGIS.SystemUI.IToolControl): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.SystemUI
{
    public interface IToolControl
    {
    }
}
