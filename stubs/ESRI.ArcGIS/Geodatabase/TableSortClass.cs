// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.TableSortClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public class TableSortClass : ITableSort
    {
        public string Fields { get; set; }
        public IEnumIDs IDs { get; set; }
        public ISelectionSet SelectionSet { get; set; }
        public void Sort(ESRI.ArcGIS.esriSystem.ITrackCancel TrackCancel) { }
        public void set_Ascending(string Field, bool value) { }
    }
}
