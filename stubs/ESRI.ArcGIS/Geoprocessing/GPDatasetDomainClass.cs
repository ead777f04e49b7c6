// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPDatasetDomainClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPDatasetDomainClass : IGPDatasetDomain
    {
        private readonly List<esriDatasetType> _types = new List<esriDatasetType>();

        public int Count => _types.Count;
        public IndexedProperty<int, esriDatasetType> Type => new IndexedProperty<int, esriDatasetType>(get_Type);
        public void AddType(esriDatasetType type) => _types.Add(type);
        public void DeleteType(esriDatasetType type) => _types.Remove(type);
        public esriDatasetType get_Type(int index) => _types[index];

        /// <summary>
        /// No dataset is opened here to check a value against the types: every value is taken.
        /// </summary>
        public IGPMessage MemberOf(IGPValue value) => null;
    }
}
