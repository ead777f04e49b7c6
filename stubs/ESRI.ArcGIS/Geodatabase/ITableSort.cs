// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ITableSort): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ITableSort
    {
        string Fields { get; set; }
        ISelectionSet SelectionSet { get; set; }
        IEnumIDs IDs { get; }
        void set_Ascending(string Field, bool value);
        void Sort(ESRI.ArcGIS.esriSystem.ITrackCancel TrackCancel);
    }
}
