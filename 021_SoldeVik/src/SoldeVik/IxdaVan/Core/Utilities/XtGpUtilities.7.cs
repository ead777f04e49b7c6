/*
 * Helpers for geoprocessing parameters and values. One adds extra output fields to an output
 * parameter's schema, and one adjusts an output path's file extension to suit its workspace and
 * data type. The rest turn an IGPValue into a map layer, standalone table, feature class, TIN
 * layer, raster or raster dataset. Most of them first look the value's text up among the map's
 * layers or tables, then open it as a data source, then decode it from the value. Most errors are
 * caught and end in a null result.
 */
using System;
using System.Linq;
using System.IO;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Utils.AL;

using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core.Utilities
{
    public partial class XtGpUtilities
    {
        #region Public static members

        /// <summary>
        /// Clears the output schema's additional fields, then rebuilds them from the string
        /// parameters. Each non-empty XtStringValueParameter whose text does not name a field of
        /// the input table adds one field with that name. Any exception is swallowed, so the schema
        /// may be left with its additional fields cleared.
        /// </summary>
        public static void SetupSchemaAdditionalFields(IXtParameter inTableParam,
            IXtParameter outTableParam,
            params IXtParameter[] extraFieldsParams)
        {
            try
            {
                IGPSchema gpSchema = (outTableParam.GpParameter.GpParameter as IGPParameter3).Schema;

                // The loop body runs at most once, since it ends in a break; the loop only gives
                // an early exit point.
                while (gpSchema != null)
                {
                    IGPFeatureSchema featureSchema = gpSchema as IGPFeatureSchema;
                    IGPTableSchema tableSchema = gpSchema as IGPTableSchema;

                    // A schema that is neither a feature nor a table schema cannot hold additional
                    // fields, so it is left untouched.
                    if (featureSchema == null && tableSchema == null)
                        break;

                    // Cleared first, so fields set by an earlier call do not remain when this call
                    // adds none.
                    if (featureSchema != null)
                        featureSchema.AdditionalFields = null;

                    if (tableSchema != null)
                        tableSchema.AdditionalFields = null;

                    IFieldsEdit fieldsEdit = new FieldsClass();

                    IXtParameter param;
                    for (int i = 0; i < extraFieldsParams.Length; i++)
                    {
                        param = extraFieldsParams[i];

                        // Empty parameters and parameters of other kinds add nothing.
                        if (param.IsEmpty || !(param is XtStringValueParameter))
                            continue;

                        string stringValue = param.ValueAsText;

                        IField inTableField = null;
                        // With no input table, or an empty one, no field is found, so every
                        // remaining parameter adds a field.
                        if (inTableParam != null)
                        {
                            if (false == inTableParam.IsEmpty)
                            {
                                inTableField = XtGpUtilities.GpUtilities.FindField(inTableParam.GpParameter.GpValue, stringValue);
                            }
                        }

                        // The input table already has a field with this name, so adding it would
                        // duplicate it in the output.
                        if (inTableField != null)
                            continue;

                        IFieldEdit newFieldEdit = null;
                        if ((param as XtStringValueParameter).FieldDescriptor != null)
                        {
                            // The descriptor's own field object is renamed and added, so it keeps
                            // its type and other settings but its name and alias become the
                            // parameter text.
                            newFieldEdit = (param as XtStringValueParameter).FieldDescriptor.OriginalObject as IFieldEdit;
                            newFieldEdit.Name = stringValue;
                            newFieldEdit.AliasName = stringValue;
                        }
                        else
                        {
                            // Without a descriptor, the field defaults to a nullable, editable
                            // integer field.
                            newFieldEdit = new FieldClass()
                            {
                                Name = stringValue,
                                Type = esriFieldType.esriFieldTypeInteger,
                                IsNullable = true,
                                Required = false,
                                Editable = true
                            };
                        }
                        fieldsEdit.AddField(newFieldEdit);
                    }

                    // When no field was built, the additional fields stay null from the clearing
                    // above.
                    if (fieldsEdit.FieldCount > 0)
                    {
                        if (featureSchema != null)
                            featureSchema.AdditionalFields = fieldsEdit;

                        if (tableSchema != null)
                            tableSchema.AdditionalFields = fieldsEdit;
                    }
                    break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Changes the extension of an altered output parameter's path to the one its data type and
        /// workspace expect. It works out an expected extension per data type, and if it differs
        /// from the current one, it replaces the value and raises change notifications for the
        /// value text and display value.
        /// </summary>
        public static void UpdateOutputFileExtension(IXtParameter outParam, XtDatasetType? outputDatasetType = null)
        {
            if (outParam.Direction != XtParameterDirection.Output)
                return;

            SoldeVikGPParameterBase gpParam = outParam.GpParameter;
            if (!gpParam.Altered)
                return;

            IGPValue value = gpParam.GpValue;
            if (value == null || value.IsEmpty())
                return;

            IDataElement dataElement = value as IDataElement;
            string path = null;
            // A catalog path equal to the element's name is a bare name with no folder, so there
            // is no location to judge an extension by.
            if (dataElement == null || (path = dataElement.CatalogPath) == dataElement.Name)
                return;

            // The first path segment is compared case-insensitively with the localized connection
            // prefix; paths under that prefix are left unchanged.
            if (string.Compare(path.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar}, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(), WorkspaceUtils.GetLocalizedConnectionPrefix(), true) == 0)
                return;

            string currExt = dataElement.GetExtension();
            string expExt = null;

            IGPDataType dataType = gpParam.DataType;

            try
            {
                if (dataType is IDEFeatureClassType)
                {
                    IName gpName = XtGpUtilities.GpUtilities.CreateFeatureClassName(path);
                    // A feature class outside a file system workspace, such as in a geodatabase,
                    // takes no extension.
                    if (gpName != null && ((IDatasetName)gpName).WorkspaceName.Type != esriWorkspaceType.esriFileSystemWorkspace)
                        return;

                    expExt = FileExtensions.Shp;
                }
                else if (dataType is IDETableType)
                {
                    // Tables inside a feature dataset leave the expected extension null, so their
                    // path is not changed.
                    if (XtGpUtilities.GpUtilities.CreateParentFromCatalogPath(path) is IFeatureDatasetName == false)
                    {
                        IDatasetName gpName = CreateTableName(path);
                        if (gpName != null && gpName.WorkspaceName.Type != esriWorkspaceType.esriFileSystemWorkspace)
                            return;

                        expExt = FileExtensions.Dbf;
                    }
                }
                else if (dataType is IDEFileType)
                {
                    try
                    {
                        // When the data element reports no extension, the one taken from the path
                        // is used instead.
                        if (string.IsNullOrEmpty(currExt))
                            currExt = Path.GetExtension(path);
                    }
                    catch { }

                    IGPDomain domain = gpParam.Domain;
                    if (domain != null)
                    {
                        // A composite domain is searched for its first file domain, because the
                        // allowed file types are listed there.
                        IGPFileDomain fileDomain = domain as IGPFileDomain;
                        if (fileDomain == null)
                        {
                            IGPCompositeDomain compDomain = domain as IGPCompositeDomain;
                            if (compDomain != null)
                            {
                                for (int i = 0; i < compDomain.Count; i++)
                                {
                                    fileDomain = compDomain.get_Domain(i) as IGPFileDomain;
                                    if (fileDomain != null)
                                        break;
                                }
                            }
                        }

                        // If the current extension is one of the domain's types, nothing changes;
                        // otherwise the first listed type is expected. For example, with allowed
                        // types A then B, a current B returns early, while any other current
                        // extension leads to A.
                        if (fileDomain != null)
                        {
                            for (int i = 0; i < fileDomain.Count; i++)
                            {
                                string tmpExtension = fileDomain.get_Type(i);
                                if (currExt.Equals(tmpExtension))
                                    return;

                                if (string.IsNullOrEmpty(expExt))
                                    expExt = tmpExtension;
                            }
                        }
                    }
                }
                else if (outputDatasetType.HasValue && (outputDatasetType.Value == XtDatasetType.FeatureClass || outputDatasetType.Value == XtDatasetType.Table))
                {
                    string name;
                    IWorkspace workspace;
                    IFeatureDataset featureDataset;
                    // Splits the path into dataset name, workspace and feature dataset, so the
                    // workspace kind can decide the extension.
                    ParseTableOrFeatureClassPath(path, out name, out workspace, out featureDataset, null);

                    if (!string.IsNullOrEmpty(name) && workspace != null)
                    {
                        if (workspace.IsShapefileWorkspace())
                        {
                            string tmpExt = Path.GetExtension(path);
                            // A feature class path ending in .dbf becomes .shp, and a table path
                            // ending in .shp becomes .dbf. A path that already matches its type
                            // keeps the expected extension null. Any other extension, or none,
                            // gets .shp for a feature class or .dbf for a table.
                            if (FileExtensions.Equals(tmpExt, FileExtensions.Shp) ||
                                FileExtensions.Equals(tmpExt, FileExtensions.Dbf))
                            {
                                if (outputDatasetType.Value == XtDatasetType.FeatureClass && FileExtensions.Equals(tmpExt, FileExtensions.Dbf))
                                    expExt = FileExtensions.Shp;
                                else if (outputDatasetType.Value == XtDatasetType.Table && FileExtensions.Equals(tmpExt, FileExtensions.Shp))
                                    expExt = FileExtensions.Dbf;
                            }
                            else
                                expExt = outputDatasetType.Value == XtDatasetType.FeatureClass ? FileExtensions.Shp : FileExtensions.Dbf;
                        }
                    }
                }
            }
            catch { }

            if (!string.IsNullOrEmpty(expExt))
            {
                if (false == FileExtensions.Equals(currExt, expExt))
                {
                    try
                    {
                        Path.GetFileName(path);

                        // Builds a new value from the path with the extension swapped, keeping the
                        // data type and direction. It then forces both notifications, since the
                        // text and displayed value both change.
                        gpParam.GpValue = XtGpUtilities.GpUtilities.CreateParameterValue(Path.ChangeExtension(path, expExt), dataType, gpParam.Direction);
                        outParam.ForcePropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                        outParam.ForcePropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Returns true only when a map layer with this layer's name is found; any lookup error
        /// gives false.
        /// </summary>
        public static bool IsMapLayer(IXtLayer layer)
        {
            bool result = false;
            try
            {
                result = XtGpUtilities.GpUtilities.FindMapLayer(layer.Name) != null;
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Resolves a value to a feature layer. Null throws ArgumentNullException and an empty
        /// value gives null. A valid map layer with the value's text is returned as is.
        /// </summary>
        public static IFeatureLayer ExtractFeatureLayer(IGPValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value.IsEmpty())
                return null;

            string path = null;
            IFeatureLayer featureLayer = null;

            path = value.GetAsText();
            featureLayer = XtGpUtilities.GpUtilities.FindMapLayer(path) as IFeatureLayer;

            if (featureLayer != null)
            {
                if (featureLayer.IsLayerValid(true))
                    return featureLayer;

                // An invalid map layer is not returned; its feature class catalog path is decoded
                // instead, so the data is reopened from its source below.
                path = (XtGpUtilities.GpUtilities.DecodeDETable(value) as IDEFeatureClass as IDataElement).CatalogPath;
            }

            #region turn the string into a IFeatureClass and finally into a IFeatureLayer

            try
            {
                // If this call returns null without throwing, the method returns null and the
                // fallbacks below are not tried.
                featureLayer = XtGpUtilities.GpUtilities.OpenFeatureLayerFromString(path);
                if (featureLayer != null)
                {
                    return featureLayer;
                }
            }
            catch
            {
                try
                {
                    // Second try: opens the feature class and wraps it in a new feature layer.
                    featureLayer = XtGpUtilities.CreateFeatureLayer(XtGpUtilities.GpUtilities.OpenFeatureClassFromString(path));
                    return featureLayer;
                }
                catch
                {
                    try
                    {
                        // Last try: decodes a layer directly from the value, for values that the
                        // path-based opens cannot read.
                        featureLayer = XtGpUtilities.GpUtilities.DecodeLayer(value) as IFeatureLayer;
                        if (featureLayer != null)
                        {
                            return featureLayer;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            #endregion

            return null;
        }

        /// <summary>
        /// Resolves a value to a standalone table, in the same order as ExtractFeatureLayer: a
        /// valid map table first, otherwise the catalog path decoded from the value, then opening
        /// from that string.
        /// </summary>
        public static IStandaloneTable ExtractStandaloneTable(IGPValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value.IsEmpty())
                return null;

            string path = value.GetAsText();

            IStandaloneTable table = XtGpUtilities.GpUtilities.FindMapTable(path) as IStandaloneTable;
            if (table != null)
            {
                if (table.IsTableValid(true))
                    return table;

                // An invalid map table is replaced by reopening its data source from the decoded
                // catalog path.
                path = (XtGpUtilities.GpUtilities.DecodeDETable(value) as IDataElement).CatalogPath;
            }
            
            #region turn the string into a IStandaloneTable

            try
            {
                table = XtGpUtilities.GpUtilities.OpenFromString(path) as IStandaloneTable;
                if (table != null)
                {
                    return table;
                }
            }
            catch
            {
                try
                {
                    ITable t = XtGpUtilities.GpUtilities.OpenTableFromString(path);
                    // When opening as a standalone table throws, the table is opened on its own
                    // and wrapped in a new standalone table.
                    table = new StandaloneTableClass() { Table = t };

                    return table;
                }
                catch
                { 
                    return null;
                }
            }

            #endregion

            return null;
        }

        /// <summary>
        /// Opens the value's text as a feature class. If that throws, it decodes the value as a
        /// feature layer and keeps only its feature class, discarding the query filter. It gives
        /// null if both fail, and it has no empty-value check.
        /// </summary>
        public static IFeatureClass ExtractFeatureClass(IGPValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            IFeatureClass featureClass;
            try
            {
                featureClass = XtGpUtilities.GpUtilities.OpenFeatureClassFromString(value.GetAsText());
            }
            catch
            {
                try
                {
                    IQueryFilter dummy;
                    XtGpUtilities.GpUtilities.DecodeFeatureLayer(value, out featureClass, out dummy);
                }
                catch
                {
                    featureClass = null;
                }
            }

            return featureClass;
        }

        /// <summary>
        /// Delegates to GpUtils.CreateFeatureLayer.
        /// </summary>
        public static IFeatureLayer CreateFeatureLayer(IFeatureClass featureClass)
        {
            return GpUtils.CreateFeatureLayer(featureClass);
        }

        /// <summary>
        /// A TIN is only taken from the map: the value's text must name a TIN layer that is valid,
        /// otherwise null is returned, with no attempt to open it from disk.
        /// </summary>
        public static ITinLayer ExtractTinLayer(IGPValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value.IsEmpty())
                return null;

            string path = value.GetAsText();

            var tinLayer = XtGpUtilities.GpUtilities.FindMapLayer(path) as ITinLayer;
            if (tinLayer == null || false == tinLayer.IsLayerValid(true))
                return null;
            else
                return tinLayer;
        }

        /// <summary>
        /// Decodes the value as a raster and gives null on any exception; there is no empty-value
        /// check before decoding.
        /// </summary>
        public static IRaster ExtractRaster(IGPValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            IRaster raster = null;
            try
            {
                raster = XtGpUtilities.GpUtilities.DecodeRaster(value);
            }
            catch { }

            return raster;
        }

        /// <summary>
        /// Opens the value's text as a raster dataset. If that throws, it decodes the value as a
        /// raster layer to get the dataset, and gives null if both fail.
        /// </summary>
        public static IRasterDataset ExtractRasterDataset(IGPValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value.IsEmpty())
                return null;

            IRasterDataset rasterDataset = null;
            try
            {
                rasterDataset = XtGpUtilities.GpUtilities.OpenRasterDatasetFromString(value.GetAsText());
            }
            catch
            {
                try
                {
                    XtGpUtilities.GpUtilities.DecodeRasterLayer(value, out rasterDataset);
                }
                catch
                { 
                    rasterDataset = null;
                }
            }
            return rasterDataset;
        }

        #endregion
    }
}
