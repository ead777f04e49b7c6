// Stand-in for the host's API (ESRI.ArcGIS.Framework.IDockableWindowDef): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface IDockableWindowDef
    {
        string Caption { get; }
        int ChildHWND { get; }
        string Name { get; }
        object UserData { get; }
        void OnCreate(object hook);
        void OnDestroy();
    }
}
