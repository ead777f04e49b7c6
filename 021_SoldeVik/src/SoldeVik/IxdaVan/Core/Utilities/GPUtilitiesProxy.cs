/*
 * Wraps the ArcGIS geoprocessing utilities COM object so that callers never hold it themselves.
 * Every property and method creates a short-lived GPUtilitiesHolder inside a using block, forwards
 * its arguments unchanged to the object the holder exposes, and returns the result before the
 * holder is disposed. The holder creates the COM object on first use and releases it through
 * Marshal.ReleaseComObject on dispose, so each call works on its own instance. The proxy keeps no
 * state between calls except a set of fixed resource strings, and its members need no particular
 * call order.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.IxdaVan.Core.Utilities
{
    /// <summary>
    /// Holds no COM reference of its own, so a proxy instance costs only its ResourceStrings object
    /// and can be created freely.
    /// </summary>
    public sealed class GPUtilitiesProxy
    {
        /// <summary>
        /// The proxy stores no copy of the workspace; the getter reports whatever a newly created
        /// utilities object gives, and the setter writes to a different new object.
        /// </summary>
        public string Workspace
        {
            get
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder())
                {
                    string workspace = tmp.GPUtilities.Workspace;
                    // The string is read while the holder is still alive; leaving the using block
                    // then releases the COM object.
                    return workspace;
                }
            }
            set
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.Workspace = value;
            }
        }

        /// <summary>
        /// Same per-call pattern as Workspace: the getter hands back the manager reference obtained
        /// before its holder is disposed, and the setter assigns to a separate new instance.
        /// </summary>
        public IGPVariableManager VariableManager
        {
            get
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder())
                {
                    IGPVariableManager VariableManager = tmp.GPUtilities.VariableManager;
                    return VariableManager;
                }
            }
            set
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.VariableManager = value;
            }
        }

        /// <summary>
        /// The field names, data type names and messages that the geoprocessing helpers use.
        /// </summary>
        public GPResourceStrings ResourceStrings { get; } = new GPResourceStrings();

        /// <summary>
        /// Each property is expression-bodied and returns the same literal on every read, with no
        /// lookup or localization step.
        /// </summary>
        public sealed class GPResourceStrings
        {
            public string TableFieldShape => "Shape";
            public string TableFieldFID => "FID";
            public string TableFieldOID => "OBJECTID";
            public string GpDataTypeMosaicDataset_0 => "DEMosaicDataset";
            public string Exception_gpValueDoesNotExistMessage => "The geoprocessing value does not exist.";
            public string Exception_FeatureClassIsNull => "The feature class is null.";
            public string Exception_NullSourceFieldMessage => "The source field is null.";
        }

        /// <summary>
        /// Whether a geometry type of a domain takes the given type: the same type, or any.
        /// </summary>
        public bool HasType(esriGeometryType domainType, esriGeometryType type)
        {
            // Example: a domain of esriGeometryAny with type esriGeometryPolygon gives true
            // through the second test, while a polyline domain with a polygon type gives false on
            // both tests.
            return domainType == type || domainType == esriGeometryType.esriGeometryAny;
        }

        #region Old Gp Msg Utils

        /// <summary>
        /// Forwards message type, error id, text, position and message list unchanged to the
        /// message manager side of the utilities object.
        /// </summary>
        public void SetMessageText(esriGPMessageType messageType, int errorId, string text, int position, IGPMessages messages)
        {
            {
                // The explicit cast queries the COM object for IGPMessageManager; if that
                // interface is not supported an InvalidCastException is thrown, and the using
                // block still disposes the holder.
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) ((IGPMessageManager)tmp.GPUtilities).SetMessageText(messageType, errorId, text, position, messages);
            }
        }

        /// <summary>
        /// Like SetMessageText, but hands a single argument string to the message manager instead
        /// of the full text.
        /// </summary>
        public void SetMessage1Args(esriGPMessageType messageType, int errorId, string arg1, int position, IGPMessages messages)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) ((IGPMessageManager)tmp.GPUtilities).SetMessage1Args(messageType, errorId, arg1, position, messages);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Each helper below follows one pattern: new holder, one forwarded call, and disposal as
        /// the using block ends, even when the call throws.
        /// </summary>
        public bool IsDatasetType(object unknown)
        {
            {
                // Returning from inside the using block computes the result first and disposes the
                // holder afterwards, so the value leaves before the COM object is released.
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.IsDatasetType(unknown);
            }
        }

        public IFeatureClass OpenFeatureClassFromString(string catalogPath)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.OpenFeatureClassFromString(catalogPath);
            }
        }

        public IName GetNameObjectFromLocation(string locationMoniker)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.GetNameObjectFromLocation(locationMoniker);
            }
        }

        public object GetGxObject(IDataElement dataElement)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.GetGxObject(dataElement);
            }
        }

        /// <summary>
        /// Pairs with PackGPValue and MakeGPValueFromObject; all three are separate calls, so each
        /// runs against its own utilities instance.
        /// </summary>
        public IGPValue UnpackGPValue(object input)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.UnpackGPValue(input);
            }
        }

        /// <summary>
        /// The returned dataset comes from the inner call; only the utilities object is released
        /// here, not the dataset.
        /// </summary>
        public IDataset OpenDataset(IGPValue gpValue)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.OpenDataset(gpValue);
            }
        }

        /// <summary>
        /// Returns the inner object's answer as it is, with no extra check in the proxy.
        /// </summary>
        public bool Exists(IGPValue gpValue)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.Exists(gpValue);
            }
        }

        public IName CreateRasterDatasetName(string catalogPath)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.CreateRasterDatasetName(catalogPath);
            }
        }

        /// <summary>
        /// Together with CanAddToMap and GetMap this lets callers test the hosting application
        /// before doing map work; each check is a separate instance.
        /// </summary>
        public bool InApplication()
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.InApplication();
            }
        }

        /// <summary>
        /// The name is passed straight through; any matching rules belong to the inner call.
        /// </summary>
        public ILayer FindMapLayer(string name)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.FindMapLayer(name);
            }
        }

        /// <summary>
        /// Return true if the application allows us to add to the map
        /// Note that there is no mapView when for example we're running in PythonWin
        /// </summary>
        public bool CanAddToMap()
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.CanAddToMap();
            }
        }

        public void RemoveInternalLayer(string name)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.RemoveInternalLayer(name);
            }
        }

        public void RemoveInternalLayerEx(ILayer layer)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.RemoveInternalLayerEx(layer);
            }
        }

        public IGPValue MakeGPValueFromObject(object unk)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.MakeGPValueFromObject(unk);
            }
        }

        /// <summary>
        /// The temporary flag and renderer object are forwarded untouched; the proxy does not
        /// interpret either.
        /// </summary>
        public void AddToMap(IGPValue gpValue, string name, bool temporary, object unkRenderer)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.AddToMap(gpValue, name, temporary, unkRenderer);
            }
        }

        public IName CreateFeatureClassName(string catalogPath)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.CreateFeatureClassName(catalogPath);
            }
        }

        /// <summary>
        /// Catalog path, data type and browse options reach the inner call exactly as given.
        /// </summary>
        public IDataElement MakeDataElement(string catalogPath, IGPDataType dataType, IDEBrowseOptions expandOptions)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.MakeDataElement(catalogPath, dataType, expandOptions);
            }
        }

        /// <summary>
        /// Remove a map's internal table by name
        /// You could get the name using Table.Name for example
        /// </summary>
        public void RemoveInternalTable(string name)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.RemoveInternalTable(name);
            }
        }

        public IMap GetMap()
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.GetMap();
            }
        }

        public object OpenFromString(string nameString)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.OpenFromString(nameString);
            }
        }

        public IRasterLayer OpenRasterLayerFromString(string catalogPath)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.OpenRasterLayerFromString(catalogPath);
            }
        }

        public IRasterDataset OpenRasterDatasetFromString(string catalogPath)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.OpenRasterDatasetFromString(catalogPath);
            }
        }

        /// <summary>
        /// The out parameter is assigned by the inner call while the holder is alive; if that call
        /// throws, the exception leaves after the holder is disposed.
        /// </summary>
        public void DecodeRasterLayer(IGPValue gpValue, out IRasterDataset rasterDataset)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.DecodeRasterLayer(gpValue, out rasterDataset);
            }
        }

        public IRaster DecodeRaster(IGPValue gpValue)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.DecodeRaster(gpValue);
            }
        }

        public ILayer DecodeLayer(IGPValue gpValue)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.DecodeLayer(gpValue);
            }
        }

        /// <summary>
        /// Both out values come from one inner call on one instance, so the feature class and query
        /// filter describe the same input value.
        /// </summary>
        public void DecodeFeatureLayer(IGPValue gpValue, out IFeatureClass featureClass, out IQueryFilter queryFilter)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.DecodeFeatureLayer(gpValue, out featureClass, out queryFilter);
            }
        }

        /// <summary>
        /// The extent type is reported through the out parameter alongside the returned envelope,
        /// both from the same inner call.
        /// </summary>
        public IEnvelope GetExtent(IGPValue gpValue, out esriGPExtentEnum extentType)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.GetExtent(gpValue, out extentType);
            }
        }

        /// <summary>
        /// Deletion is carried out entirely by the inner call; the proxy adds no existence check,
        /// so callers who need one call Exists first.
        /// </summary>
        public void Delete(IGPValue gpValue)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.Delete(gpValue);
            }
        }

        public IDETable DecodeDETable(IGPValue gpValue)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.DecodeDETable(gpValue);
            }
        }

        /*
         * Find a table named 'name' in the current map, and return it in 'table'
         * Note: Use the name as returned by ITable.Name (e.g. "streets", not "streets.shp")
         */

        public IGPTableView FindMapTable2(string name, out ITable table)
        {
            {
                // Both the returned table view and the out table come from the same inner call on
                // one instance.
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.FindMapTable2(name, out table);
            }
        }

        /// <summary>
        /// Returns the geoprocessing layer and also sets the out layer, both from one inner call.
        /// </summary>
        public IGPLayer FindMapLayer2(string name, out ILayer layer)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.FindMapLayer2(name, out layer);
            }
        }

        /// <summary>
        /// Writes into the supplied gpValue through the inner call; the proxy returns nothing of
        /// its own.
        /// </summary>
        public void PackGPValue(IGPValue gpValue, object input)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.PackGPValue(gpValue, input);
            }
        }

        /// <summary>
        /// Text, data type and direction are forwarded unchanged to build the parameter value.
        /// </summary>
        public IGPValue CreateParameterValue(string text, IGPDataType dataType, esriGPParameterDirection direction)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.CreateParameterValue(text, dataType, direction);
            }
        }

        public ITable FindMapTable(string name)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.FindMapTable(name);
            }
        }

        /// <summary>
        /// Table and query filter are both set by a single inner call, mirroring DecodeFeatureLayer
        /// for table views.
        /// </summary>
        public void DecodeTableView(IGPValue gpValue, out ITable table, out IQueryFilter queryFilter)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.DecodeTableView(gpValue, out table, out queryFilter);
            }
        }

        public ILayer MakeLayer(IGPValue gpValue, string name, object unkRenderer)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.MakeLayer(gpValue, name, unkRenderer);
            }
        }

        public IFields GetFields(IGPValue gpValue)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.GetFields(gpValue);
            }
        }

        public IName CreateParentFromCatalogPath(string catalogPath)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.CreateParentFromCatalogPath(catalogPath);
            }
        }

        public ILayer OpenLayerFromLocation(string catalogPath)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.OpenLayerFromLocation(catalogPath);
            }
        }

        public IGPLayer MakeGPLayerFromLayer(ILayer layer)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.MakeGPLayerFromLayer(layer);
            }
        }

        /// <summary>
        /// Takes both the map layer and its geoprocessing layer; MakeGPLayerFromLayer on this proxy
        /// can supply the second argument.
        /// </summary>
        public void AddInternalLayer2(ILayer layer, IGPLayer gpLayer)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.AddInternalLayer2(layer, gpLayer);
            }
        }

        public IName CreateTableName(string catalogPath)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.CreateTableName(catalogPath);
            }
        }

        public ITable OpenTableFromString(string catalogPath)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.OpenTableFromString(catalogPath);
            }
        }

        public IDataElement MakeDataElementFromNameObject(IName name)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.MakeDataElementFromNameObject(name);
            }
        }

        public IEnumLayer GetMapLayers()
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.GetMapLayers();
            }
        }

        /// <summary>
        /// Forwards to the inner object with no arguments; whatever it clears is decided by that
        /// call, not by this proxy.
        /// </summary>
        public void RemoveInternalValues()
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) tmp.GPUtilities.RemoveInternalValues();
            }
        }

        public IGPLayer MakeGPLayer(string catalogPath, IGPDataType dataType)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.MakeGPLayer(catalogPath, dataType);
            }
        }

        public IGPValue CreateFeatureLayer(string catalogPath)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.CreateFeatureLayer(catalogPath);
            }
        }

        /// <summary>
        /// All six arguments, including the base-name length limit, go to the inner call as given;
        /// the proxy applies no defaults.
        /// </summary>
        public IGPValue GenerateDefaultOutputValue(IGPEnvironmentManager gpEnvironmentManager, string functionName, IGPParameter outputParameter, IGPValue inputGpValue, string extension, int outputFileBaseLimit)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.GenerateDefaultOutputValue(gpEnvironmentManager, functionName, outputParameter, inputGpValue, extension, outputFileBaseLimit);
            }
        }

        public IField FindField(IGPValue gpValue, string name)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.FindField(gpValue, name);
            }
        }

        public IFeatureLayer OpenFeatureLayerFromString(string catalogPath)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.OpenFeatureLayerFromString(catalogPath);
            }
        }

        public IDataset OpenDatasetFromLocation(string catalogPath)
        {
            {
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.OpenDatasetFromLocation(catalogPath);
            }
        }

        /*
         * Determine if a field exists on a gpValue. This is mainly used to test
         * if a particular field name exists on a FeatureClass
         */

        public bool FieldExists(IGPValue gpValue, IField field)
        {
            {
                // The field object, not just a name, is passed to the inner check.
                using (GPUtilitiesHolder tmp = new GPUtilitiesHolder()) return tmp.GPUtilities.FieldExists(gpValue, field);
            }
        }

        #endregion

        #region Helper Classes

        /// <summary>
        /// Owns one utilities COM object for the lifetime of a single using block; it is private
        /// and never handed out, so only this proxy creates or disposes it.
        /// </summary>
        private sealed class GPUtilitiesHolder : IDisposable
        {
            /// <summary>
            /// Null until GPUtilities is first read, and set back to null by ReleaseUtilities and
            /// Dispose.
            /// </summary>
            private IGPUtilities3 PropGPUtilitiesClass;
            /// <summary>
            /// Set on the first Dispose so later calls do nothing.
            /// </summary>
            private bool PropDisposedValue;

            /// <summary>
            /// Creates nothing; a holder whose GPUtilities is never read allocates no COM object.
            /// </summary>
            public GPUtilitiesHolder()
            {
            }

            /// <summary>
            /// Lazy getter: the first read creates the object and later reads on the same holder
            /// return that same instance.
            /// </summary>
            public IGPUtilities3 GPUtilities
            {
                get
                {
                    IGPUtilities3 gpUtilitiesClass;
                    gpUtilitiesClass = PropGPUtilitiesClass;
                    if (gpUtilitiesClass == null)
                    {
                        // Creates the GPUtilities coclass and casts it to IGPUtilities3, the
                        // interface the forwarding methods call.
                        gpUtilitiesClass = (IGPUtilities3)new ESRI.ArcGIS.Geoprocessing.GPUtilities();
                        PropGPUtilitiesClass = gpUtilitiesClass;
                    }
                    return gpUtilitiesClass;
                }
            }

            /// <summary>
            /// Releases the current COM object and clears the field without setting the disposed
            /// flag, so a later GPUtilities read creates a fresh instance.
            /// </summary>
            public void ReleaseUtilities()
            {
                // Marshal.ReleaseComObject throws ArgumentException for an object that is not a
                // COM wrapper, so the IsComObject test comes first.
                if (PropGPUtilitiesClass != null && Marshal.IsComObject(PropGPUtilitiesClass))
                {
                    Marshal.ReleaseComObject(PropGPUtilitiesClass);
                }
                // Cleared whether or not a release happened, so the next read cannot reuse a
                // released wrapper.
                PropGPUtilitiesClass = null;
            }

            /// <summary>
            /// The disposing flag controls only the COM release; the field is cleared and the
            /// object marked disposed in both cases.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (!PropDisposedValue)
                {
                    // Only the public Dispose calls this method, always with true, so the release
                    // branch runs each time the holder is disposed.
                    if (disposing)
                    {
                        if (PropGPUtilitiesClass != null && Marshal.IsComObject(PropGPUtilitiesClass))
                        {
                            Marshal.ReleaseComObject(PropGPUtilitiesClass);
                        }
                    }
                    // After this the getter would create a new COM object if read again, since it
                    // tests only the field.
                    PropGPUtilitiesClass = null;
                    PropDisposedValue = true;
                }
            }

            /// <summary>
            /// Called by every using block in the proxy; there is no finalizer, so nothing else
            /// releases the object.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
            }
        }

        #endregion
    }
}
