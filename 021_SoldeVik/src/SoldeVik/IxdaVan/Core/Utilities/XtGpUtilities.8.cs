/*
 * Helpers that wrap geoprocessing calls on IGPValue inputs so that most failures come back as
 * false or null instead of exceptions. One group answers questions about a value: its raster band,
 * whether its dataset exists, its fields, whether it is a feature layer or table view. Another
 * checks for an existing output and deletes it before overwrite, first through geoprocessing and
 * then through the dataset itself. A third splits catalog paths into workspace, name and feature
 * dataset, or walks a path upward to find its workspace. The rest read a skip list from a
 * geoprocessing environment and adjust an output parameter's schema geometry.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.Core.Utilities
{
    /// <summary>
    /// Static methods for Geoprocessing.
    /// </summary>
    public partial class XtGpUtilities
    {
        #region Methods

        public static IRasterBand ExtractRasterBand(IGPValue gpValue)
        {
            // A raster that exposes analysis properties supplies its dataset directly; otherwise
            // the value is resolved as a raster dataset.
            var raProp = ExtractRaster(gpValue) as IRasterAnalysisProps;
            var raset = raProp?.RasterDataset ?? ExtractRasterDataset(gpValue);

            var rasterDataset = raset;
            if (rasterDataset == null)
                return null;

            // A dataset that is already a band is returned as is; otherwise the first band of its
            // band collection is used.
            var band = rasterDataset as IRasterBand;
            if (band == null)
            {
                var bands = (IRasterBandCollection)rasterDataset;
                try
                {
                    return bands.Item(0);
                }
                catch {}

                // Reached only when Item(0) threw, so band is still null here and the caller gets
                // null.
                return band;
            }

            return band;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool DatasetExist(IGPValue datasetGpValue)
        {
            // Null or empty values count as not existing, so no geoprocessing call is made for
            // them.
            if (datasetGpValue == null || !(!datasetGpValue.IsEmpty())) 
                return false;

            // The current workspace is saved so the finally block can restore it whatever path the
            // method takes, including a swallowed exception.
            var workspace = GpUtilities.Workspace;
            try
            {
                // prevent the Exists method checking against the workspace.
                GpUtilities.Workspace = string.Empty;

                if (GpUtilities.Exists(datasetGpValue))
                {
                    return true;
                }

                // Fallback when Exists says no: the value's text is opened as a location, and any
                // opened dataset is released at once because only its presence matters.
                var dataset = GpUtilities.OpenDatasetFromLocation(datasetGpValue.GetAsText());

                if (dataset != null)
                {
                    if (Marshal.IsComObject(dataset))
                        Marshal.ReleaseComObject(dataset);

                    return true;
                }
            }
            catch 
            {
                // Any failure while checking is treated as not existing, so the method returns
                // false below.
                ;
            }
            finally
            {
                GpUtilities.Workspace = workspace;
            }

            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool TryDeleteValue(IGPValue datasetGpValue)
        {
            try
            {
                GpUtilities.Delete(datasetGpValue);
                return true;
            }
            catch (COMException comex)
            {
                // These three COM error codes, along with a clean delete, are reported as success;
                // any other COM error gives false, and exceptions of other types are not caught
                // here.
                if (comex.ErrorCode == unchecked((int)0x80040351))
                    return true;

                if (comex.ErrorCode == unchecked((int)0x80040401))
                    return true;

                if (comex.ErrorCode == unchecked((int)0x80040301))
                    return true;
            }

            return false;
        }

        private static bool TryOpenDataset(IGPValue datasetGpValue, out IDataset dataset)
        {
            dataset = null;
            try
            {
                // The value is opened first as a dataset and then, if that returns null, from its
                // text; the result may still be null while the method reports true.
                dataset = GpUtilities.OpenDataset(datasetGpValue) ?? GpUtilities.OpenDatasetFromLocation(datasetGpValue.GetAsText());
                return true;
            }
            catch {}

            return false;
        }

        private static bool TryDeleteDataset(IDataset dataset)
        {
            try
            {
                // First attempt deletes by name through the workspace when it supports
                // feature-workspace management; if it does not, nothing is deleted and true is
                // still returned.
                var fws = dataset.Workspace as IFeatureWorkspaceManage;

                fws?.DeleteByName((IDatasetName)dataset.FullName);

                if (Marshal.IsComObject(dataset))
                    Marshal.FinalReleaseComObject(dataset);

                return true;
            }
            catch {}

            // Second attempt, used only when the first threw: the dataset deletes itself. A null
            // dataset makes both attempts throw, so the method returns false.
            try
            {
                dataset.Delete();

                if (Marshal.IsComObject(dataset))
                    Marshal.FinalReleaseComObject(dataset);

                return true;
            }
            catch {}

            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool OverwriteDataset(IGPValue datasetGpValue, bool allowOverwrite)
        {
            // Nothing to overwrite counts as success, so callers can proceed to create the output.
            if (!DatasetExist(datasetGpValue))
                return true;

            if (!allowOverwrite)
                return false;

            // Deletion is tried in order: geoprocessing delete, then opening the dataset and
            // deleting it directly; when the dataset cannot be opened at all the method returns
            // true.
            if (TryDeleteValue(datasetGpValue))
                return true;

            IDataset dataset;
            if (!TryOpenDataset(datasetGpValue, out dataset))
                return true;

            return TryDeleteDataset(dataset);
        }

        [DebuggerHidden]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool DecodeFeatureLayer(
            IGPValue gpValue,
            out IFeatureClass featureClass,
            out IQueryFilter filter)
        {
            bool isFeatureLayer;

            try
            {
                // Only COM exceptions are mapped to false with both outputs set to null; other
                // exception types propagate to the caller.
                GpUtilities.DecodeFeatureLayer(gpValue, out featureClass, out filter);
                isFeatureLayer = true;
            }
            catch (COMException)
            {
                featureClass = null;
                filter = null;
                isFeatureLayer = false;
            }

            return isFeatureLayer;
        }

        [DebuggerHidden]
        public static bool OpenFeatureClassFromString(string text, out IFeatureClass featureClass)
        {
            try
            {
                // Same pattern as DecodeFeatureLayer: a COM exception yields false and a null
                // feature class.
                featureClass = GpUtilities.OpenFeatureClassFromString(text);
            }
            catch (COMException)
            {
                featureClass = null;
                return false;
            }
            return true;
        }

        [DebuggerHidden]
        public static bool DecodeTableView(IGPValue gpValue, out ITable table, out IQueryFilter filter)
        {
            bool isTableView;

            try
            {
                // A value that cannot be decoded as a table view surfaces as a COM exception,
                // which becomes false with null outputs.
                GpUtilities.DecodeTableView(gpValue, out table, out filter);
                isTableView = true;
            }
            catch (COMException)
            {
                table = null;
                filter = null;
                isTableView = false;
            }
            return isTableView;
        }

        public static bool IsShapePath(string path)
        {
            try
            {
                // Any exception while building or inspecting the name gives false, as does a path
                // that does not yield a dataset name.
                var name = GpUtilities.CreateFeatureClassName(path) as IDatasetName;

                if (name == null)
                    return false;

                var isShape = TableUtils.IsShapefileDataset(name);
                return isShape;
            }
            catch {}

            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void ParseTableOrFeatureClassPath(
            string catalogPath,
            out string name,
            out IWorkspace workspace,
            out IFeatureDataset featureDataset,
            IDatasetName datasetName = null)
        {
            // Outputs are cleared first so a blank path or an early failure leaves them null; a
            // failure after the workspace opens can leave workspace set while name stays null.
            name = null;
            workspace = null;
            featureDataset = null;

            if (string.IsNullOrWhiteSpace(catalogPath))
                return;

            try
            {
                // A dataset name supplied by the caller is used as is; only when none is given is
                // one built from the catalog path.
                datasetName = datasetName ?? GpUtilities.CreateFeatureClassName(catalogPath) as IDatasetName;

                if (datasetName != null)
                {
                    // Create or open workspace
                    IWorkspaceName wsName = datasetName.WorkspaceName;
                    // A plain folder workspace for a non-shapefile dataset is replaced by a
                    // shapefile workspace name: an existing shapefile workspace is looked up,
                    // otherwise one is created at that folder path.
                    if (wsName.Type == esriWorkspaceType.esriFileSystemWorkspace && !TableUtils.IsShapefileDataset(datasetName))
                    {
                        var shapefileFactory = WorkspaceExtensions.GetShapefileWorkspaceFactory();
                        if (shapefileFactory.IsWorkspace(wsName.PathName))
                        {
                            var fileNames = new FileNamesClass();
                            fileNames.LoadFromPath(wsName.PathName);
                            wsName = shapefileFactory.GetWorkspaceName(wsName.PathName, fileNames);
                        }
                        else
                        {
                            wsName = shapefileFactory.Create(null, wsName.PathName, null, 0);
                        }
                    }

                    // Open workspace
                    workspace = (IWorkspace)((IName)wsName).Open();

                    // Get the name of the table.  This will potentially be unqualified
                    if (TableUtils.IsSDEDataset(datasetName))
                    {
                        // Names in SDE datasets are reduced to their unqualified form against the
                        // opened workspace.
                        name = DatasetUtils.GetUnqualifiedDatasetName(workspace, datasetName.Name);
                    }
                    else
                    {
                        name = datasetName.Name;
                        if (WorkspaceExtensions.IsShapefileWorkspace(workspace))
                        {
                            // In a shapefile workspace a ".shp" or ".sde" extension is dropped, so
                            // "roads.shp" becomes "roads".
                            var ext = Path.GetExtension(name);
                            if (FileExtensions.Equals(ext, ".shp") || FileExtensions.Equals(ext, ".sde"))
                            {
                                name = Path.GetFileNameWithoutExtension(name);
                            }
                        }
                    }
                }

                // The feature dataset is opened only for feature class names that belong to one;
                // table names leave it null.
                var dsName = datasetName as IFeatureClassName;
                if (dsName != null)
                {
                    var fdsName = dsName.FeatureDatasetName;
                    if (fdsName != null)
                    {
                        featureDataset = (IFeatureDataset)((IName)fdsName).Open();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the path and not rethrown, so callers see only the null
                // outputs.
                Logger.Error(ex, "XtGpUtilities.ParseTableOrFeatureClassPath: {0}", catalogPath);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static string GetWorkspacePathFromTableFcPath(string path)
        {
            string tableName;
            IWorkspace ws = null;

            try
            {
                IFeatureDataset fd;
                // Returns the parsed workspace's path, or null when parsing left no workspace.
                ParseTableOrFeatureClassPath(path, out tableName, out ws, out fd);
            }
            catch {}

            return ws?.PathName;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static string GetWorkspaceLocation(string wsPath)
        {
            // Walks the path upward one directory at a time, so for "C:\data\my.gdb\roads" the
            // tries are "C:\data\my.gdb\roads", then "C:\data\my.gdb", then "C:\data" and so on
            // until the parent becomes empty.
            var location = wsPath;

            while (!string.IsNullOrEmpty(location))
            {
                // File geodatabase, shapefile and SDE factories are tried in that order at each
                // level.
                var types = new[]
                {
                    GxTableType.GxFGDBTableType,
                    GxTableType.GxShapefileTableType,
                    GxTableType.GxSDETableType
                };

                for (var i = 0; i < types.Length; i++)
                {
                    var wsFactory = WorkspaceExtensions.GetWorkspaceFactory(types[i]);

                    try
                    {
                        // A location that opens as a workspace returns the workspace's own path
                        // name rather than the input text.
                        var workspace = wsFactory.OpenFromFile(location, ArcGisUtils.Application.hWnd);

                        if (workspace != null)
                            return workspace.PathName;
                    }
                    catch (Exception) { }

                    IWorkspaceName name = null;
                    try
                    {
                        // When opening fails, a workspace is created at the location as a probe;
                        // if creation succeeds the location itself is returned.
                        name = wsFactory.Create(Path.GetDirectoryName(location), Path.GetFileName(location), null, 0);

                        if (name != null)
                            return location;
                    }
                    catch (Exception) { }
                    finally
                    {
                        // Whatever the probe created is removed again: a single file when the
                        // factory ProgID mentions Access, otherwise the whole directory
                        // recursively.
                        if (!string.IsNullOrEmpty(name?.PathName))
                        {
                            if (name.WorkspaceFactoryProgID.Contains("Access"))
                                File.Delete(name.PathName);
                            else
                                Directory.Delete(name.PathName, true);
                        }
                    }
                }

                location = Path.GetDirectoryName(location);
            }

            IWorkspace tempWs = null;
            try
            {
                // When no level matched, the original path is opened through geoprocessing as a
                // last attempt; failure gives null.
                tempWs = GpUtilities.OpenFromString(wsPath) as IWorkspace;
            }
            catch (Exception) {}

            return tempWs?.PathName;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static IFields GetFields(IGPValue gpValue)
        {
            // Null or empty values give null without calling geoprocessing.
            return gpValue == null || gpValue.IsEmpty() ? null : GpUtilities.GetFields(gpValue);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool GetEnvironmentSkipStatus(
            XtGpEnvManager gpEnvManager,
            string envVariableName,
            string skipParamName)
        {
            bool ret;
            try
            {
                // A null manager, a missing environment or a null value each lead to false through
                // the null-conditional chain.
                var envMgr = (IGPEnvironmentManager)gpEnvManager?.AoRef;
                var env = envMgr?.FindEnvironment(envVariableName);
                var v = env?.Value;
                if (v != null)
                    v = GpUtilities.UnpackGPValue(v);
                // The environment's text is split on commas, spaces and semicolons and matched
                // case-insensitively, so "Foo; bar" with skipParamName "BAR" gives true; any
                // exception gives false.
                ret = v != null && v.GetAsText()
                    .Split(new[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Any(skip => string.Equals(skipParamName, skip, StringComparison.OrdinalIgnoreCase));
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        public static void UpdateSchemaGeometryType(IXtParameter outTableParam, XtGeometryType geometryType)
        {
            // The null check sits outside the try, so it is the one error this method reports; all
            // later failures are swallowed.
            if (outTableParam == null)
                throw new ArgumentNullException(nameof(outTableParam));

            try
            {
                var param = (IGPParameter3)outTableParam.GpParameter.GpParameter;
                var paramEdit = param as IGPParameterEdit3;

                var paramSchema = param.Schema;
                // A parameter without a schema gets a new feature schema with CloneDependency set
                // and the requested geometry as specified.
                if (paramSchema == null)
                {
                    paramEdit.Schema = new GPFeatureSchemaClass()
                    {
                        CloneDependency = true,
                        GeometryType = geometryType.ToEsriGeometryType(),
                        GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified
                    };
                }
                else
                {
                    // An existing feature schema is changed in place and then assigned back
                    // through the edit interface.
                    var featSchema = paramSchema as IGPFeatureSchema;
                    if (featSchema != null)
                    {
                        featSchema.GeometryType = geometryType.ToEsriGeometryType();
                        featSchema.GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified;
                    }
                    paramEdit.Schema = (IGPSchema)featSchema;
                }
            }
            catch (Exception) {}
        }

        public static bool FieldExists(IXtParameter parameter, IXtField field)
        {
            var g = parameter.GpParameter.GpValue;
            // False for a null or empty parameter value or a null field, before any geoprocessing
            // call.
            if (g == null || g.IsEmpty() || field == null)
                return false;

            // The field's underlying object is cast to IField and checked against the parameter's
            // value through geoprocessing.
            var inFld = (IField)field.OriginalObject;
            return inFld != null && GpUtilities.FieldExists(g, inFld);
        }

        #endregion
    }
}
