// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IPropertySet): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IPropertySet
    {
        object GetProperty(string Name);
        void SetProperty(string Name, object Value);
        int Count { get; }
        void GetAllProperties(out object names, out object values);
        void GetProperties(object names, out object values);
        bool IsEqual(IPropertySet PropertySet);
        void RemoveProperty(string Name);
        void SetProperties(object names, object values);
    }
}
