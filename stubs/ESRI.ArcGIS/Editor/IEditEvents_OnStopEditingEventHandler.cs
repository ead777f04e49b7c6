// Stand-in for the host's API (ESRI.ArcGIS.Editor.IEditEvents_OnStopEditingEventHandler): a plain interface or class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Editor
{
    public delegate void IEditEvents_OnStopEditingEventHandler(bool save);
}
