// Stand-in for the host's API (ESRI.ArcGIS.Framework.ICommandBar): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface ICommandBar
    {
        int Count { get; }
        ICommandItem this[int index] { get; }
        ICommandItem Add(object identifier, ref object index);
        ICommandBar CreateMenu(string name, ref object index);
        void Dock(esriDockFlags dockFlags, ICommandBar referenceBar);
        ICommandItem Find(object identifier, bool noRecurse = false);
        bool IsVisible();
    }
}
