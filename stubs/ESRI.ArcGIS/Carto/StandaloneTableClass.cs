// Stand-in for the host's API (ESRI.ArcGIS.Carto.StandaloneTableClass): a plain class written from the suite's calls; no GIS engine.
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
    public class StandaloneTableClass : IStandaloneTable, IDataset, IAttributeTable
    {
        public string Name { get; set; }
        public ITable Table { get; set; }
        public bool Valid { get; set; }
        public string BrowseName { get; set; }
        public esriDatasetType Type { get; set; }
        public IWorkspace Workspace { get; set; }
        public IEnumDataset Subsets { get; set; }
        public IPropertySet PropertySet { get; set; }
        public IName FullName { get; set; }
        public bool CanDelete() { return default; }
        public void Delete() { }

        public string DisplayField { get; set; }

        public ITable AttributeTable { get; set; }
    }
}
