// Stand-in for the host's API (ESRI.ArcGIS.Framework.IProgressDialog2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface IProgressDialog2
    {
        bool CancelEnabled { get; set; }
        string Title { get; set; }
        string Description { get; set; }
        esriProgressAnimationTypes Animation { get; set; }
        void HideDialog();
        void ShowDialog();
    }
}
