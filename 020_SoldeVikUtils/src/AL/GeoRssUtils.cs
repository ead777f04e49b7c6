/*
 * Finds GeoRSS content in ArcMap: the feature layers of the focused map whose feature dataset
 * reports the GeoRSS dataset type name, and catalog (Gx) objects whose class ID matches one of a
 * chosen set of GeoRSS object kinds. GetGeoRssLayers reads the active document through ArcGisUtils
 * and filters layers lazily, while IsGeoRssObject compares a Gx object's class ID string against
 * GxObjectTypesMap. The two methods share no state beyond the constant tables declared here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace SoldeVik.Utils.AL
{
    public static class GeoRssUtils
    {


        #region Dependencies

        public static class FeatureClassesNames
        {
            public const string Points = "Points";
            public const string Lines = "Lines";
            public const string Polygons = "Polygons";
            public const string Envelopes = "Envelopes";
        }

        /// <summary>
        /// FeatureDataset is the value GetGeoRssLayers compares with a dataset's BrowseName, so
        /// changing it changes which layers count as GeoRSS.
        /// </summary>
        public static class TypeNames
        {
            public const string FeatureDataset = "GeoRSS Feature Dataset";
            public const string FeatureClass = "GeoRSS Feature Class";
        }

        /// <summary>
        /// Each member is a key into GxObjectTypesMap and can be passed to IsGeoRssObject to narrow
        /// which kinds of object are accepted.
        /// </summary>
        public enum GxObjectType
        {
            ConnectionsFolder,
            AddNewConnection,
            Connection,
            FeatureClass
        }

        /// <summary>
        /// IsGeoRssObject drops enum members that have no entry here before looking them up, so a
        /// new GxObjectType member without an entry never matches any object.
        /// </summary>
        private static readonly Dictionary<GxObjectType, string> GxObjectTypesMap = new Dictionary<GxObjectType, string>
                                                                                        {
                                                                                            {
                                                                                                GxObjectType.ConnectionsFolder
                                                                                                , "{E8F7DB52-BCE1-4379-943F-FE7AAF67A4BE}"
                                                                                                },
                                                                                            {
                                                                                                GxObjectType.
                                                                                                    AddNewConnection
                                                                                                , "{720B6542-7356-41E1-93DB-F987FA8543E6}"
                                                                                                },
                                                                                            {
                                                                                                GxObjectType.Connection
                                                                                                , "{4A4C8E51-8C48-4AEC-8149-0D5E05DF4229}"
                                                                                                },
                                                                                            {
                                                                                                GxObjectType.
                                                                                                    FeatureClass
                                                                                                , "{4B4E3DBB-DDFB-4716-B029-8DDC17BE85F0}"
                                                                                                }
                                                                                        };


        /// <summary>
        /// These constants repeat the class ID strings held in GxObjectTypesMap, so when one table
        /// changes the other has to change with it.
        /// </summary>
        public static class ClassIds
        {
            public const string
                ConnectionsFolder = "{E8F7DB52-BCE1-4379-943F-FE7AAF67A4BE}",
                AddNewConnection = "{720B6542-7356-41E1-93DB-F987FA8543E6}",
                Connection = "{4A4C8E51-8C48-4AEC-8149-0D5E05DF4229}",
                FeatureClass = "{4B4E3DBB-DDFB-4716-B029-8DDC17BE85F0}";
        }


        /// <summary>
        /// Because this is an iterator, none of these checks run until enumeration starts; with no
        /// document or no focus map the sequence is empty. A null or empty dataSourceName returns
        /// every GeoRSS layer, otherwise only layers whose dataset Name equals it exactly.
        /// </summary>
        public static IEnumerable<IFeatureLayer> GetGeoRssLayers(string dataSourceName = null)
        {
            var mxDocument = ArcGisUtils.ArcMapDocument;
            if(mxDocument == null) yield break;
            var map = mxDocument.FocusMap;
            if(map == null) yield break;

            // The true argument asks IMap.Layers to recurse, so feature layers inside group layers
            // are visited as well.
            foreach (IFeatureLayer layer in map.GetLayers(UIDs.FeatureLayer, true))
            {
                var featureClass = layer.FeatureClass;
                if (featureClass == null) continue;
                var featureDataset = featureClass.FeatureDataset;

                // Layers without a feature dataset are skipped, e.g. a layer in dataset "Feeds"
                // with the GeoRSS browse name is returned for dataSourceName null or "Feeds", but
                // not for "Other".
                if (featureDataset != null
                    && featureDataset.BrowseName == TypeNames.FeatureDataset
                    && (string.IsNullOrEmpty(dataSourceName) || featureDataset.Name == dataSourceName))
                {
                    yield return layer;
                }
            }
        }


        /// <summary>
        /// Returns false for a null object, an object whose ClassID cannot be read, or one whose ID
        /// matches none of the requested kinds.
        /// </summary>
        public static bool IsGeoRssObject(IGxObject gxObject, params GxObjectType[] objectTypes)
        {
            if(gxObject == null) return false;

            string classId = null;

            // Any exception while reading ClassID leaves classId null, and the check below then
            // returns false instead of throwing.
            try
            {
                UID uid = gxObject.ClassID;
                if (uid != null)
                {
                    classId = Convert.ToString(uid.Value);
                }
            }
            catch
            {
            }

            if (string.IsNullOrWhiteSpace(classId)) return false;

            // Passing no types, or null, tests the object against every GxObjectType.
            var types = 
                objectTypes == null || !objectTypes.Any()
                ? Enum.GetValues(typeof (GxObjectType)).Cast<GxObjectType>()
                : objectTypes;

            // The comparison ignores case, so an ID written with lower-case hex digits still
            // matches the upper-case strings in the map.
            return types
                .Where(GxObjectTypesMap.ContainsKey)
                .Select(t => GxObjectTypesMap[t])
                .Contains(classId, StringComparer.InvariantCultureIgnoreCase);
        }

        #endregion
    }
}
