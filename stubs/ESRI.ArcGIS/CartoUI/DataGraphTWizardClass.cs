// Stand-in for the host's API (ESRI.ArcGIS.CartoUI.DataGraphTWizardClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.CartoUI
{
    public class DataGraphTWizardClass : IDataGraphTWizard
    {
    }
}
