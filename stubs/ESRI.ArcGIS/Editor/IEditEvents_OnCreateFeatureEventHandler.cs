// Stand-in for the host's API (ESRI.ArcGIS.Editor.IEditEvents_OnCreateFeatureEventHandler): a plain delegate written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Editor
{
    public delegate void IEditEvents_OnCreateFeatureEventHandler(ESRI.ArcGIS.Geodatabase.IObject obj);
}
