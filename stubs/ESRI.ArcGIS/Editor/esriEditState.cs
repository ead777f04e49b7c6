// Stand-in for the host's API (ESRI.ArcGIS.Editor.esriEditState): a plain enum written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Editor
{
    public enum esriEditState
    {
        esriStateNotEditing = 0,
        esriStateEditing = 1
    }
}
