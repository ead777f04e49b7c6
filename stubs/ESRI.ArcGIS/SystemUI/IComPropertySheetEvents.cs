// Stand-in for the host's API (ESRI.ArcGIS.SystemUI.IComPropertySheetEvents): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.SystemUI
{
    public interface IComPropertySheetEvents
    {
        void OnApply();
    }
}
