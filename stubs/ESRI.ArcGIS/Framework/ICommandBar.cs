// Stand-in for the host's API (ESRI.ArcGIS.Framework.ICommandBar): a plain interface written from the suite's calls; no GIS engine.
using System;
using ESRI.ArcGIS.esriSystem;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Framework
{
    [ComImport, Guid("3F6844BE-8689-5434-9243-BEC2E13316BC")]
    public interface ICommandBar
    {
        ICommandItem this[object Index] { get; }
        ICommandItem Find(object identifier, bool noRecurse);
        ICommandItem Add(UID identifier, ref object index);
        int Count { get; }
        ICommandBar CreateMenu(string name, ref object index);
        bool IsVisible();
        void Dock(esriDockFlags dockFlags, ICommandBar referenceBar);
    }
}
