// Stand-in for the host's API (ESRI.ArcGIS.CartoUI.IDataGraphTWizard): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.CartoUI
{
    public interface IDataGraphTWizard
    {
    }
}
