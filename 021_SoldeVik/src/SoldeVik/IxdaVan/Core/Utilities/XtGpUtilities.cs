/*
 * Helpers for ArcGIS geoprocessing values: they rewrite a layer or table value to the name it has
 * in the running application, resolve a GP value, data layer or tool parameter to a catalog or
 * file path, test a parameter's domain against requested data source subtypes, and build a GP
 * value from a path. Most calls go through the GpUtilities property, which creates one
 * GPUtilitiesProxy per thread on first use. Most methods catch every exception and then return
 * null, an empty string or the unchanged value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesFile;

using IGPTableView = ESRI.ArcGIS.Geoprocessing.IGPTableView;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.Utils.AL;
using System.IO;

namespace SoldeVik.IxdaVan.Core.Utilities {
    public partial class XtGpUtilities {

        #region constants

        public const string SKIP_SELECTION_PARAMS = "soldevik_skipSelectionParams";
        public const string SKIP_ADD_FIELD_PARAMS = "soldevik_skipAddFieldParams";

        #endregion

        #region Private Members

        private const string RasterTypeEnvironmentVariable = "RasterTypeEnvironmentVariable";

        /// <summary>
        /// Because of ThreadStatic, each thread has its own copy of these fields, starting as null,
        /// so the properties at the end of the class fill them once per thread and need no locking.
        /// </summary>
        [ThreadStatic]
        private static GPUtilitiesProxy cachedGpUtilities;
        [ThreadStatic]
        private static IDEUtilities cachedDeUtilities;
        #endregion
        
        #region Static Methods

        /// <summary>
        /// Only a non-empty IGPLayer value is changed, and only when running inside the
        /// application. Its text becomes the layer's path through the map's group layers, or stays
        /// unchanged if the layer is not found or any call throws.
        /// </summary>
        public static void CorrectMapLayerGpValue(IGPValue gpValue, ILayer layer) {
            if (gpValue == null || gpValue.IsEmpty() || layer == null || !(gpValue is IGPLayer)) {
                return;
            }

            try {
                if (!GpUtilities.InApplication()) {
                    return;
                }

                var maplayers = GpUtilities.GetMapLayers();

                if (maplayers == null) {
                    return;
                }

                // For a layer "Roads" inside the group layer "Transport" this yields
                // "Transport\Roads" on Windows, because Path.Combine joins the names with the
                // directory separator.
                string layerPath = FindLayerCatalogName(maplayers.AsEnumerable(), layer);

                if (!string.IsNullOrEmpty(layerPath)) {
                    gpValue.SetAsText(layerPath);
                }
            } catch { 
                // do nothing
            }
        }

        /// <summary>
        /// Unlike the map layer case, no tree search is done: the value's text is simply set to the
        /// table's own name, and an empty name leaves it unchanged.
        /// </summary>
        public static void CorrectStandaloneTableGpValue(IGPValue gpValue, IStandaloneTable standaloneTable) {
            if (gpValue == null || gpValue.IsEmpty() || standaloneTable == null || !(gpValue is IGPTableView)) {
                return;
            }

            try {
                if (!GpUtilities.InApplication()) {
                    return;
                }

                if (!string.IsNullOrEmpty(standaloneTable.Name)) {
                    gpValue.SetAsText(standaloneTable.Name);
                }
            } catch {
                // do nothing
            }
        }

        /// <summary>
        /// The full path may have at most 259 characters and its directory part at most 247. For
        /// example, a 260-character path fails at once, while a bare file name such as "a.shp" has
        /// no directory part and passes after the first check.
        /// </summary>
        public static bool IsPathLengthValid(string path) {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            if (path.Length > 259)
                return false;

            var directoryPath = Path.GetDirectoryName(path);
            if (String.IsNullOrWhiteSpace(directoryPath)) {
                return true;
            }

            if (directoryPath.Length > 247)
                return false;

            return true;
        }

        /// <summary>
        /// Depth-first search of the layer tree that returns the first match, compared by
        /// reference. Composite layers other than annotation layers are searched but are never
        /// matched themselves, while annotation layers are compared like plain layers. An empty
        /// string means no match.
        /// </summary>
        private static string FindLayerCatalogName(IEnumerable<ILayer> layers, ILayer layer) {
            foreach (var child in layers) {
                ICompositeLayer compositeChild = child as ICompositeLayer;

                if (compositeChild != null && !(child is IAnnotationLayer)) {
                    var childPath = FindLayerCatalogName(LayerUtils.GetLayers(compositeChild), layer);
                    if (!string.IsNullOrEmpty(childPath)) {
                        return Path.Combine(child.Name, childPath);
                    }
                }
                else if (child == layer) {
                    return child.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Turns the layer's data source name into a data element and returns its catalog path.
        /// Returns null for a null layer, a missing name, a missing element or any exception.
        /// </summary>
        public static string GetDataSourceFullPath(IDataLayer dataLayer) {
            if (dataLayer == null) {
                return null;
            }

            try {
                var name = dataLayer.DataSourceName;
                if (name == null) {
                    return null;
                }

                var item = GpUtilities.MakeDataElementFromNameObject(name);

                if (item == null) {
                    return null;
                }

                return item.CatalogPath;
            } catch {
                // do nothing
            }
            return null;
        }

        public static string GetDataSourceFullPath(IGPValue gpValue) {
            if (gpValue == null || gpValue.IsEmpty()) {
                return null;
            }

            // The value is tried first as a data element, then as a layer's data element, then as
            // a table view's DETable. If none of these gives an element, the result is null.
            IDataElement dataElement = gpValue as IDataElement;
            if (dataElement == null) {
                var layer = gpValue as IGPLayer;
                if (layer != null) {
                    dataElement = layer.DataElement;
                }
                else {
                    var table = gpValue as IGPTableView;
                    if (table != null)
                        dataElement = table. DETable as IDataElement;
                }
            }

            if (dataElement == null) {
                return null;
            }

            return dataElement.CatalogPath;
        }

        public static string GetDataSourcePath(IXtParameter param) {
            string filePath = null;

            // A multiple-value parameter contributes only its first value (index 0). Any other
            // parameter contributes its single GpValue, and a null parameter or null GpParameter
            // gives null.
            var gpValue = param == null
                ? null
                : param.GpParameter is IXToolsGpMultipleValueParameter
                    ? ((IXToolsGpMultipleValueParameter)param.GpParameter).GetValue(0)
                    : param.GpParameter != null
                        ? param.GpParameter.GpValue
                        : null;

            if (gpValue != null) {
                var dataElement = GpUtilities.DecodeDETable(gpValue) as IDataElement;
                filePath = (dataElement == null) ? null : dataElement.GetPath();
            }

            // If no data element path was found, a file parameter falls back to its FullName.
            if (filePath == null) {
                filePath = (param is IXtFileParameter)
                    ? ((IXtFileParameter) param).FullName
                    : null;
            }

            // The result is never null: a parameter with no path gives an empty string.
            if (filePath == null) {
                filePath = string.Empty;
            }

            return filePath;
        }

        public static bool IsDataSourceInDomain(IGPParameter parameter, IDictionary<DataSourceSubtype, object> subtypes) {
            if (parameter == null) {
                return false;
            }

            return DomainMatchesSubtypes(parameter.Domain, subtypes);
        }

        /// <summary>
        /// Determines whether the specified domain contains specified subtype.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="subtypes">The parameter subtypes.</param>
        /// <returns></returns>
        private static bool DomainMatchesSubtypes(IGPDomain domain, IDictionary<DataSourceSubtype, object> subtypes) {
            // A null domain places no limit and matches. A composite domain matches if any of its
            // subdomains matches, while an empty composite domain falls through to the loop below.
            // Each subtype's Value must match its key's type (esriFeatureType, esriGeometryType or
            // string), otherwise the cast throws. subtypes must not be null once a non-composite
            // domain is reached.
            if (domain == null) {
                return true;
            }

            var compositeDomain = domain as IGPCompositeDomain;
            if (compositeDomain != null && compositeDomain.Count != 0) {
                return Enumerable.Range(0, compositeDomain.Count).Any(
                    i => DomainMatchesSubtypes(compositeDomain.get_Domain(i), subtypes));
            }

            // The first subtype that applies to this kind of domain and finds a non-empty list
            // decides the result, and any later subtypes are ignored. Subtypes that do not apply
            // are skipped, and if none apply the domain matches.
            foreach (var subtype in subtypes) {
                switch (subtype.Key) {
                    case DataSourceSubtype.FeatureType:
                        var featureClassDomain = domain as IGPFeatureClassDomain;
                        if (featureClassDomain != null && featureClassDomain.FeatureTypeCount > 0) {
                            var featureType = (esriFeatureType) subtype.Value;
                            return Enumerable.Range(0, featureClassDomain.FeatureTypeCount).Any(
                                i => featureClassDomain.get_FeatureType(i) == featureType);
                        }
                        break;
                    case DataSourceSubtype.GeometryType:
                        var geometryDomain = domain as IGPFeatureClassDomain;
                        if (geometryDomain != null && geometryDomain.Count > 0) {
                            var geometryType = (esriGeometryType) subtype.Value;
                            return Enumerable.Range(0, geometryDomain.Count).Any(
                                i => geometryDomain.get_Type(i) == geometryType);
                        }
                        break;
                    case DataSourceSubtype.FileType:
                        var fileDomain = domain as IGPFileDomain;
                        if (fileDomain != null && fileDomain.Count > 0) {
                            var fileType = (string) subtype.Value;
                            // The comparison is ordinal and case-sensitive, so for a file domain
                            // listing "shp", a FileType of "SHP" returns false.
                            return Enumerable.Range(0, fileDomain.Count).Any(i => fileDomain.get_Type(i) == fileType);
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the geoprocessing value by map layer name.
        /// </summary>
        /// <param name="catalogPath">Name of the map layer.</param>
        /// <param name="gpDataType">Type of the geoprocesing parameter's data</param>
        /// <returns></returns>
        public static IGPValue GetGpValueByCatalogPath(string catalogPath, IGPDataType gpDataType) {
            // An existing map layer at that path is preferred. Otherwise a new GP layer is built
            // from the path and the given data type. The result is null for a blank path or when
            // both attempts fail.
            IGPValue gpValue = null;
            try {
                if (!string.IsNullOrWhiteSpace(catalogPath)) {
                    var mapLayer = GpUtilities.FindMapLayer(catalogPath);
                    if (mapLayer != null) {
                        gpValue = GpUtilities.MakeGPLayerFromLayer(mapLayer) as IGPValue;
                        GpUtilities.RemoveInternalValues();
                        return gpValue;
                    }

                    // If MakeGPLayer throws, gpValue stays null and null is returned.
                    try {
                        gpValue = GpUtilities.MakeGPLayer(catalogPath, gpDataType) as IGPValue;
                        GpUtilities.RemoveInternalValues();
                    }
                    catch { }
                }
            }
            catch {
                // do nothing
            }
            return gpValue;
        }

        #endregion

        /// <summary>
        /// The proxy is created lazily on the first read on each thread and reused after that on
        /// the same thread.
        /// </summary>
        public static GPUtilitiesProxy GpUtilities {
            get {
                if (cachedGpUtilities == null) {
                    cachedGpUtilities = new GPUtilitiesProxy();
                }
                return cachedGpUtilities;
            }
        }

        /// <summary>
        /// Like GpUtilities, this creates one DEUtilitiesClass per thread on first read.
        /// </summary>
        public static IDEUtilities DeUtilities {
            get {
                if (cachedDeUtilities == null) {
                    cachedDeUtilities = new DEUtilitiesClass();
                }
                return cachedDeUtilities;
            }
        }
    }
}
