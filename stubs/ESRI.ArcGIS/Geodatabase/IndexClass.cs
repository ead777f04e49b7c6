// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IndexClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public class IndexClass : IIndex, IIndexEdit
    {
        public IFields Fields { get; set; }

        public bool IsAscending { get; set; }
        public bool IsUnique { get; set; }
        public string Name { get; set; }
    }
}
