// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPFeatureClassDomainClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPFeatureClassDomainClass : IGPFeatureClassDomain
    {
        private readonly List<esriGeometryType> _types = new List<esriGeometryType>();
        private readonly List<esriFeatureType> _featureTypes = new List<esriFeatureType>();

        public int Count => _types.Count;
        public int FeatureTypeCount => _featureTypes.Count;
        public void AddType(esriGeometryType Type) => _types.Add(Type);
        public void DeleteType(esriGeometryType Type) => _types.Remove(Type);
        public void AddFeatureType(esriFeatureType Type) => _featureTypes.Add(Type);
        public esriFeatureType get_FeatureType(int Index) => _featureTypes[Index];
        public esriGeometryType get_Type(int Index) => _types[Index];

        /// <summary>
        /// No feature class is opened here to check its geometry: every value is taken.
        /// </summary>
        public IGPMessage MemberOf(IGPValue value) => null;
    }
}
