using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;
using SoldeVik.IxdaVan.Utilities;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.IxdaVan.Core.Utilities
{
    #pragma warning disable 1591
    public partial class XtGpUtilities
    {
        #region Field Management

        /// <summary>
        /// Adds one or more fields to the end of the specified set of fields
        /// </summary>
        /// <param name="xtFields"></param>
        /// <param name="xtFieldsToAdd"></param>
        /// <param name="skipExisting">If true, a field is not added when one with the same name already exists.</param>
        private static void AddMissingFields(IXtFields xtFields,
            IEnumerable<IXtField> xtFieldsToAdd, bool skipExisting = true)
        {
            if (xtFields == null)
                return;

            var xtFieldsToAdd1 = xtFieldsToAdd ?? Enumerable.Empty<IXtField>();

            foreach (var f in xtFieldsToAdd1)
            {
                try { 
                    var f0 = xtFields[f.Name];
                    if (f0 != null && skipExisting) continue;
                    xtFields.Add(f);
                } catch { /* In case field doesn't exist */ }
            }
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Returns true if input table param's source data is different than the output table param.
        /// Used to test for overwrite mistakes (which will crash ArcGIS).
        /// </summary>
        /// <param name="inTableParam"></param>
        /// <param name="outTableParam"></param>
        /// <returns></returns>
        public static bool ValidateInputNotOutput(IXtParameter inTableParam, IXtParameter outTableParam)
        {
            if (inTableParam == null ||
                inTableParam.IsEmpty ||
                outTableParam == null ||
                outTableParam.IsEmpty)
                return true;

            var inPath = inTableParam.DataSourceFullPath;
            var outPath = outTableParam.DataSourceFullPath;

            // ReSharper disable LoopCanBeConvertedToQuery
            if (outPath == null)
                return true;
            // true means "no collision" bcs output path doesn't exist

            if (inPath != null)
                return string.Compare(inPath.Trim(), outPath.Trim(), StringComparison.InvariantCultureIgnoreCase) != 0;

            if (inTableParam.GpParameter.GpValue as IGPMultiValue == null)
                return true;

            var mvUnkn = (IGPMultiValue) inTableParam.GpParameter.GpValue;
            int i = 0;
            for (; i < mvUnkn.Count; i++)
            {
                inPath = GetDataSourceFullPath(mvUnkn.get_Value(i));
                if (inPath != null && string.Compare(inPath.Trim(), outPath.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0)
                    return false;
            }

            return true;
            // ReSharper restore LoopCanBeConvertedToQuery
        }

        /// <summary>
        /// Returns the name of a table or feature class, stripping the file and folder extensions if any
        /// </summary>
        public static string GetTableOrFeatureClassName(string catalogPath, IXtParameter parameter = null)
        {
            string name;
            IWorkspace workspace;
            IFeatureDataset featureDataset;
            IDatasetName dsName = null;

            ParseTableOrFeatureClassPath(catalogPath, out name, out workspace, out featureDataset, dsName);

            if (string.IsNullOrEmpty(name) && parameter != null) {
                try
                {
                    var ds = GpUtilities.OpenDataset(parameter.GpParameter.GpValue);
                    if (ds != null)
                        ParseTableOrFeatureClassPath(catalogPath, out name, out workspace, out featureDataset, 
                            ds.FullName as IDatasetName);
                } catch { /* Give up */}
            }

            return name;
        }

        /// <summary>
        /// Returns true if the name of the table or feature class bases derived from the 
        /// specified catalog path is too long.
        /// </summary>
        public static bool IsTableOrFeatureClassNameTooLong(string catalogPath, out string outputName)
        {
            string name;
            IWorkspace workspace;
            IFeatureDataset featureDataset;
            IDatasetName dsName = null;

            ParseTableOrFeatureClassPath(catalogPath, out name, out workspace, out featureDataset, dsName);
            outputName = name;

            if (!string.IsNullOrEmpty(name) && workspace != null)
            {
                return name.Length > workspace.GetMaxFeatureClassNameLength();
            }

            return false;
        }

        /// <summary>
        /// Returns the full name of a table or a feature class, including database name and owner for 
        /// SDE databases. In this case the name is something akin to database.dbo.featureclassname
        /// </summary>
        public static string GetQualifiedTableOrFeatureClassName(string catalogPath)
        {
            string name;
            IWorkspace workspace;
            IFeatureDataset featureDataset;
            IDatasetName dsName = null;

            ParseTableOrFeatureClassPath(catalogPath, out name, out workspace, out featureDataset, dsName);

            if (workspace != null)
            {
                if (workspace.IsSdeWorkspace())
                    return workspace.GetQualifiedDatasetName(name);
            }

            return name;
        }

        /// <summary>
        /// Returns the folder of the current map document
        /// </summary>
        public static string GetMxdLocation()
        {
            var mapDocument = ArcGisUtils.ArcMapDocument as IMapDocument;

            IMapDocument m = mapDocument;
            if (m != null && !String.IsNullOrWhiteSpace(m.DocumentFilename))
                return System.IO.Path.GetDirectoryName(m.DocumentFilename);

            return String.Empty;
        }

        /// <summary>
        /// Returns an enumerable of strings, with the path of each folder and geodatabase being used as a workspace
        /// by currently loaded layers.
        /// </summary>
        public static IEnumerable<string> GetMxdWorkspaces()
        {
            var app = ArcGisUtils.Application;
            if (app == null)
                return Enumerable.Empty<string>();

            var docDatasets = app.Document as IDocumentDatasets;
            if (docDatasets == null)
                return Enumerable.Empty<string>();

            var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            IEnumDataset enumDataset = null;
            var list = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            
            enumDataset = docDatasets.Datasets;
            enumDataset.Reset();
            IDataset ds;
            while ((ds = enumDataset.Next()) != null)
            {
                IDatasetName dsName = null;
                try
                {
                    dsName = ds.FullName as IDatasetName;
                    if (dsName == null)
                        continue;
                } catch (Exception ex)
                {
                    Logger.Error(ex, "Cannot determine full name for dataset {0}. This must be a bug in ArcGIS for layers",
                        ds.Name);
                    continue;
                }

                var wsName = dsName.WorkspaceName;
                if (wsName == null)
                    continue;

                var pathName = wsName.GetPathName();
                if (set.Add(pathName) == false)
                    continue;

                var folderName = wsName.ToStringLikeFolder();

                if (dsName.IsExcelDataset())
                    folderName = Path.GetDirectoryName(folderName);

                if (string.IsNullOrWhiteSpace(folderName))
                    continue;

                if (folderName.Length > 0 && folderName[folderName.Length - 1] == Path.VolumeSeparatorChar)
                    folderName += Path.DirectorySeparatorChar;
                
                list.Add(folderName);
            }

            return list.OrderBy(p => p, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the path to the home geodatabase
        /// </summary>
        public static string GetHomeGdbPath()
        {
            var gxCatalog = (IGxCatalogDefaultDatabase)ArcGisUtils.Application;
            return gxCatalog.DefaultDatabaseName.PathName;
        }

        /// <summary>
        /// Tests if the path is a valid SDE database.
        /// </summary>
        public static bool IsSdePath(string path)
        {
            string name = string.Empty;
            IWorkspace workspace = null;
            try
            {
                IFeatureDataset featureDataset;
                ParseTableOrFeatureClassPath(path, out name, out workspace, out featureDataset, null);
            }
            catch
            {
            }
            
            if (workspace == null)
                return false;

            return workspace.IsSdeWorkspace();
        }

        #endregion
    }
}
