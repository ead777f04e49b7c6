// Stand-in for the host's API (ESRI.ArcGIS.Editor.IEditEvents_Event): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Editor
{
    public interface IEditEvents_Event
    {
        event IEditEvents_OnStopEditingEventHandler OnStopEditing;
        event IEditEvents_OnStartEditingEventHandler OnStartEditing;
        event IEditEvents_OnCreateFeatureEventHandler OnCreateFeature;
        event IEditEvents_OnChangeFeatureEventHandler OnChangeFeature;
        event IEditEvents_OnDeleteFeatureEventHandler OnDeleteFeature;
    }
}
