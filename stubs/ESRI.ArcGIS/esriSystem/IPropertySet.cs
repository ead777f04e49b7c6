// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IPropertySet): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IPropertySet
    {
        object GetProperty(string Name);
        void SetProperty(string Name, object Value);
    }
}
