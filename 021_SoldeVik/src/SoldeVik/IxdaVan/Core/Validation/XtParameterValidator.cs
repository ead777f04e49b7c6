/*
 * Checks geoprocessing tool parameters before a tool runs. Problems with a value go into a
 * validation result as errors or warnings, while a null or mistyped argument throws. Validate
 * picks a checker by the parameter's exact runtime type and calls it. Each checker reads the
 * underlying GP value, treats a missing or empty value as success, and turns failed lookups and
 * exceptions from the geoprocessing helpers into typed errors; multi-value checkers record errors
 * per item, keyed by the item's text. Further public helpers, which callers invoke directly,
 * validate field mappings and output dataset names. Others add warnings or errors about empty
 * inputs, existing outputs and overlong names to a result the caller already holds, and several of
 * these skip their check once an InvalidDatasetPath error is present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Properties;
using SoldeVik.IxdaVan.Core.Utilities;
using static SoldeVik.IxdaVan.Utilities.FileExtensions;

namespace SoldeVik.IxdaVan.Core.Validation
{
    /// <summary>
    /// Holds no state apart from the read-only table that maps each handled parameter class to its
    /// checker. Lookup uses GetType, so a subclass of a mapped class finds no entry and passes
    /// unchecked. ValidateRasterDatasetParameter is not in that table; it must be called directly
    /// with a result to fill.
    /// </summary>
    public static class XtParameterValidator
    {
        #region Infrastructure

        /// <summary>
        /// Maps parameter types to methods that validate the parameters.
        /// </summary>
        private static readonly Dictionary<Type, Func<IXtParameter, IXtValidationResult>> paramTypeToValidationFunc = new Dictionary<Type, Func<IXtParameter, IXtValidationResult>>
        {
            { typeof(XtFeatureLayerParameter), ValidateFeatureLayerParameter },
            { typeof(XtTableViewParameter), ValidateTableViewParameter },
            { typeof(XtFeatureLayerAndRasterDatasetParameter), ValidateFeatureLayerAndRasterDatasetParameter },
            { typeof(XtFeatureClassParameter), ValidateFeatureClassParameter },
            { typeof(XtWorkspaceParameter), ValidateWorkspaceParameter },
            { typeof(XtFileParameter), ValidateFileParameter },
            { typeof(XtGeoDatasetParameter), ValidateGeoDatasetParameter },
            { typeof(XtFeatureLayersParameter), ValidateFeatureLayersParameter },
            { typeof(XtTableParameter), ValidateTableParameter },
            { typeof(XtMultipleRasterDatasetParameter), ValidateMultipleRasterDatasetParameter },
            { typeof(XtMultipleLayerParameter), ValidateMultipleLayerParameter },
        };

        /// <summary>
        /// Dispatches on the exact runtime type. Parameter types without a registered checker pass
        /// unconditionally and get a success tied to the parameter.
        /// </summary>
        public static IXtValidationResult Validate(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            Func<IXtParameter, IXtValidationResult> validationFunc;
            if (paramTypeToValidationFunc.TryGetValue(parameter.GetType(), out validationFunc))
            {
                return validationFunc(parameter);
            }

            return XtValidationResultUtils.Success(parameter);
        }

        #endregion Infrastructure

        #region Validation of specific parameter types

        public static IXtValidationResult ValidateTableParameter(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            XtTableParameter tableParameter = parameter as XtTableParameter;
            // Dispatch through Validate always passes the matching class, so this guard only trips
            // when the method is called directly with another parameter type.
            if ((parameter as XtTableParameter) == null)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.GetMessage("", 58117), "parameter");
            }

            IGPValue gpValue = tableParameter.GpParameter.GpParameter.Value;
            // A null or empty value is reported as success, so this method never flags a missing
            // value.
            if (gpValue != null)
            {
                if (gpValue.IsEmpty())
                {
                    return XtValidationResultUtils.Success();
                }
            }
            else
            {
                return XtValidationResultUtils.Success();
            }

            // The value's text is both the lookup key for map layers and tables and the name shown
            // in the failure message.
            string catalogPath = gpValue.GetAsText();
            try
            {
                // Lookups run in a fixed order: map layers, then standalone map tables, then
                // decoding the value itself. Anything found in the map is accepted before the
                // value is treated as a catalog path.
                ILayer layer = XtGpUtilities.GpUtilities.FindMapLayer(catalogPath);
                // A layer found by name only counts when it also exposes table behaviour through
                // ITable or IAttributeTable; any other layer falls through to the table lookups.
                if (layer != null && (layer is ITable || layer is IAttributeTable))
                {
                    return XtValidationResultUtils.Success();
                }

                if (XtGpUtilities.GpUtilities.FindMapTable(catalogPath) != null)
                {
                    return XtValidationResultUtils.Success();
                }

                // As a last resort the value is decoded as a data element table; null means the
                // text does not resolve to any table.
                if (XtGpUtilities.GpUtilities.DecodeDETable(gpValue) == null)
                {
                    return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, catalogPath), XtErrorType.InvalidDatasetPath);
                }
            }
            catch (Exception)
            {
                // An exception during any lookup gives the same InvalidDatasetPath failure as a
                // name that resolves to nothing.
                return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, catalogPath), XtErrorType.InvalidDatasetPath);
            }

            return XtValidationResultUtils.Success();
        }

        /// <summary>
        /// Checks each entry of a multi-value feature layer parameter against the parameter's
        /// feature class domain. Failures are recorded per entry, so one bad layer does not mark
        /// the others.
        /// </summary>
        public static IXtValidationResult ValidateFeatureLayersParameter(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            XtFeatureLayersParameter featureLayerParameter = parameter as XtFeatureLayersParameter;
            if ((parameter as XtFeatureLayersParameter) == null)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.GetMessage("", 57389), "parameter");
            }

            SoldeVikGPMultipleFeatureLayerParameter gpParameter = featureLayerParameter.GpParameter;
            IGPValue gpValue = gpParameter.GpValue;
            // An empty list passes, with the success bound to the parameter, as the collection
            // result below is.
            if (gpValue == null || gpValue.IsEmpty())
            {
                return XtValidationResultUtils.Success(parameter);
            }

            // The cast requires Success(parameter) to give a string-keyed collection result for
            // this parameter type. The cast sits outside the try, so a mismatch throws instead of
            // becoming a failure.
            var result = (IXtCollectionValidationResult<string>)XtValidationResultUtils.Success(parameter);

            try
            {
                // The value is cast to IGPMultiValue; a value of another kind throws, and the
                // catch below turns that into a single failure.
                IGPMultiValue multiValue = (IGPMultiValue)gpValue;
                int count = multiValue.Count;
                for (int index = 0; index < count; index++)
                {
                    IGPValue layerValue = multiValue.get_Value(index);
                    // Blank entries inside the list are skipped, not reported.
                    if (layerValue == null || layerValue.IsEmpty())
                    {
                        continue;
                    }

                    string message;
                    // The domain is passed through an as-cast, so a domain that is not an
                    // IGPFeatureClassDomain reaches the helper as null.
                    if (!GpUtils.ValidateFeatureLayerValue(layerValue, gpParameter.Domain as IGPFeatureClassDomain, out message))
                    {
                        // The failing entry's text is the key under which its message is stored,
                        // with UnknownError as the type.
                        result[layerValue.GetAsText()].AddError(message, XtErrorType.UnknownError);
                    }
                }

                return result;
            }
            catch (Exception)
            {
                // Any exception discards the per-entry errors gathered so far and returns one
                // failure that names the whole value's text.
                return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, gpValue.GetAsText()), XtErrorType.UnknownError);
            }
        }

        /// <summary>
        /// Uses the same per-entry scheme as the feature layers check. Here the value is a value
        /// table whose first column holds each raster dataset, and each entry is checked with the
        /// raster layer rule only.
        /// </summary>
        public static IXtValidationResult ValidateMultipleRasterDatasetParameter(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            XtMultipleRasterDatasetParameter rasterDatasetsParameter = parameter as XtMultipleRasterDatasetParameter;
            if ((parameter as XtMultipleRasterDatasetParameter) == null)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.GetMessage("", 58453), "parameter");
            }

            IGPValue gpValue = rasterDatasetsParameter.GpParameter.GpValue;
            // An empty value table passes with a success bound to the parameter, matching the
            // collection cast that follows.
            if (gpValue == null || gpValue.IsEmpty())
            {
                return XtValidationResultUtils.Success(parameter);
            }

            var result = (IXtCollectionValidationResult<string>)XtValidationResultUtils.Success(parameter);

            try
            {
                IGPValueTable valueTable = (IGPValueTable)gpValue;
                int count = valueTable.RecordCount;
                for (int index = 0; index < count; index++)
                {
                    // Column 0 of each row is the dataset; no other column is read.
                    IGPValue rasterDataset = valueTable.GetValue(index, 0);
                    if (rasterDataset == null || rasterDataset.IsEmpty())
                    {
                        continue;
                    }

                    string message;
                    if (!GpUtils.ValidateRasterLayerValue(rasterDataset, out message))
                    {
                        result[rasterDataset.GetAsText()].AddError(message, XtErrorType.UnknownError);
                    }
                }

                return result;
            }
            catch (Exception)
            {
                return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, gpValue.GetAsText()), XtErrorType.UnknownError);
            }
        }

        /// <summary>
        /// Requires the value to be a geodataset data element with a non-empty extent. A value of
        /// any other kind yields no envelope and fails with the same extent message as an empty
        /// extent.
        /// </summary>
        public static IXtValidationResult ValidateGeoDatasetParameter(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            XtGeoDatasetParameter geoDatasetParameter = parameter as XtGeoDatasetParameter;
            if ((parameter as XtGeoDatasetParameter) == null)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.GetMessage("", 58425), "parameter");
            }

            IGPValue gpValue = geoDatasetParameter.GpParameter.GpParameter.Value;
            if (gpValue == null || gpValue.IsEmpty())
            {
                return XtValidationResultUtils.Success();
            }

            try
            {
                IDEGeoDataset geoDataset = gpValue as IDEGeoDataset;
                ESRI.ArcGIS.Geometry.IEnvelope env = geoDataset != null ? geoDataset.Extent : null;
                if (env == null || env.IsEmpty)
                {
                    return XtValidationResultUtils.Fail(Resources.Common_Error_EmptyOrInvalidExtent, XtErrorType.UnknownError);
                }
            }
            catch
            {
                // Exceptions while reading the extent get the same extent message, so every
                // failure here has one wording and one error type.
                return XtValidationResultUtils.Fail(Resources.Common_Error_EmptyOrInvalidExtent, XtErrorType.UnknownError);
            }

            return XtValidationResultUtils.Success();
        }

        /// <summary>
        /// Validates a file path in stages, and the first failing stage returns. The path must not
        /// resolve to a workspace-type parent and must have both a directory part and a file part.
        /// For inputs the file must then exist and have an allowed extension; for outputs the
        /// directory must exist and the file name must be legal there.
        /// </summary>
        public static IXtValidationResult ValidateFileParameter(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            XtFileParameter fileParameter = parameter as XtFileParameter;
            if ((parameter as XtFileParameter) == null)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.GetMessage("", 58415), "parameter");
            }

            SoldeVikGPFileParameter gpParameter = fileParameter.GpParameter;
            // An empty value passes, as in the other checkers.
            if (gpParameter.HasEmptyValue)
            {
                return XtValidationResultUtils.Success();
            }

            IDataElement gpValue = gpParameter.GpValue as IDataElement;
            string catalogPath = gpValue.CatalogPath;
            try
            {
                // A parent that resolves to a workspace name means the path points into a
                // workspace instead of a plain folder, so it is rejected as an output location. An
                // exception here is reported the same way.
                if (XtGpUtilities.GpUtilities.CreateParentFromCatalogPath(catalogPath) is IWorkspaceName)
                {
                    return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidFileName_0, catalogPath), XtErrorType.InvalidOutputLocation);
                }
            }
            catch
            {
                return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidFileName_0, catalogPath), XtErrorType.InvalidOutputLocation);
            }

            // The directory and the file name are read separately from the data element. A blank
            // part fails with its own message before any file system access.
            string directory = gpValue.GetPath();
            if (string.IsNullOrWhiteSpace(directory))
            {
                return XtValidationResultUtils.Fail(Resources.Validate_DirectoryIsNotSpecified, XtErrorType.UnknownError);
            }

            string fileName = gpValue.GetFile();
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return XtValidationResultUtils.Fail(Resources.Validate_FileNameIsNotSpecified, XtErrorType.UnknownError);
            }

            // Input and output files part here: inputs are checked for existence and file type,
            // outputs for an existing folder and a legal name.
            if (parameter.Direction == XtParameterDirection.Input)
            {
                if (!System.IO.File.Exists(gpValue.CatalogPath))
                {
                    return XtValidationResultUtils.Fail(String.Format(Resources.Validate_FileDoesNotExist_0, gpValue.CatalogPath), XtErrorType.UnknownError);
                }

                IGPFileDomain domain = gpParameter.Domain as IGPFileDomain;
                // When there is no file domain, or the domain lists zero types, any extension is
                // allowed.
                if (domain != null && domain.Count > 0)
                {
                    string extension = gpValue.GetExtension();
                    // The extension must equal one of the domain's types under a case-insensitive
                    // comparison, so an extension written in upper case still matches a lower-case
                    // domain entry.
                    if (!Enumerable.Range(0, domain.Count).Any(index => String.Compare(domain.get_Type(index), extension, true) == 0))
                    {
                        return XtValidationResultUtils.Fail(Resources.Validate_InvalidFileExtension, XtErrorType.UnknownError);
                    }
                }

                return XtValidationResultUtils.Success();
            }

            // Output files need an existing target directory. Whether the file itself exists is
            // not checked here; NotifyIfDatasetExists covers that for file parameters.
            if (!System.IO.Directory.Exists(directory))
            {
                return XtValidationResultUtils.Fail(String.Format(Resources.Validate_DirectoryDoesNotExist_0, directory), XtErrorType.InvalidDatasetPath);
            }

            string message;
            // The name checker's own message is dropped; the failure names only the file name.
            if (!FileSystemNameChecker.ValidateFileName(directory, fileName, out message))
            {
                return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidFileName_0, fileName), XtErrorType.InvalidDatasetPath);
            }

            return XtValidationResultUtils.Success();
        }

        /// <summary>
        /// Only existing input workspaces are checked. Empty values, parameters not required to
        /// exist and non-input directions all pass. The value is accepted when the GP parameter
        /// resolved it to a workspace or, failing that, to a feature dataset.
        /// </summary>
        public static IXtValidationResult ValidateWorkspaceParameter(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            XtWorkspaceParameter workspaceParameter = parameter as XtWorkspaceParameter;
            if (workspaceParameter == null)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.GetMessage("", 63370), "parameter");
            }

            SoldeVikGPWorkspaceParameter gpParameter = workspaceParameter.GpParameter;
            IGPValue gpValue = gpParameter.GpValue;
            if (gpValue == null || gpValue.IsEmpty())
            {
                return XtValidationResultUtils.Success();
            }

            // When ShouldExist is false, a workspace that does not exist yet is acceptable, so
            // nothing further is checked.
            if (!workspaceParameter.ShouldExist)
            {
                return XtValidationResultUtils.Success();
            }

            // The direction is read from the GP parameter's own esri direction here, not from the
            // wrapper's Direction that the other checkers use.
            if (gpParameter.Direction != esriGPParameterDirection.esriGPParameterDirectionInput)
            {
                return XtValidationResultUtils.Success();
            }

            if (gpParameter.Workspace != null)
            {
                return XtValidationResultUtils.Success();
            }

            // Reached only when no workspace was resolved; a resolved feature dataset still counts
            // as a valid container.
            if (gpParameter.FeatureDataset == null)
            {
                return XtValidationResultUtils.Fail(String.Format(Resources.SoldeVikGPWorkspaceParameter_ValidateError, gpValue.GetAsText()), XtErrorType.UnknownError);
            }

            return XtValidationResultUtils.Success();
        }

        /// <summary>
        /// An input must be a valid feature layer or a valid raster layer. An output must parse as
        /// a feature class name or, failing that, as a raster dataset name.
        /// </summary>
        public static IXtValidationResult ValidateFeatureLayerAndRasterDatasetParameter(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            XtFeatureLayerAndRasterDatasetParameter featureLayerOrRasterParameter = parameter as XtFeatureLayerAndRasterDatasetParameter;
            if ((parameter as XtFeatureLayerAndRasterDatasetParameter) == null)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.GetMessage("", 61260), "parameter");
            }

            SoldeVikGPParameterBase gpParameter = parameter.GpParameter;
            IGPValue gpValue = gpParameter.GpParameter.Value;
            if (gpValue == null || gpValue.IsEmpty())
            {
                return XtValidationResultUtils.Success();
            }

            if (parameter.Direction != XtParameterDirection.Output)
            {
                try
                {
                    string message;
                    // The raster check runs only after the feature check fails, and it overwrites
                    // message. A value rejected by both checks therefore reports the raster
                    // check's message.
                    if (!GpUtils.ValidateFeatureLayerValue(gpValue, gpParameter.Domain as IGPFeatureClassDomain, out message) && !GpUtils.ValidateRasterLayerValue(gpValue, out message))
                    {
                        return XtValidationResultUtils.Fail(message, XtErrorType.UnknownError);
                    }

                    return XtValidationResultUtils.Success();
                }
                catch (Exception)
                {
                    return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, gpValue.GetAsText()), XtErrorType.UnknownError);
                }
            }

            // For outputs no dataset needs to exist; only the name is parsed.
            string asText = gpValue.GetAsText();
            try
            {
                XtGpUtilities.GpUtilities.CreateFeatureClassName(asText);
            }
            catch
            {
                // Parsing as a raster name is reached only when the feature class name parse
                // throws. The parameter fails only when both parses throw.
                try
                {
                    XtGpUtilities.GpUtilities.CreateRasterDatasetName(asText);
                }
                catch
                {
                    return XtValidationResultUtils.Fail(String.Format(Resources.GpExport2KmlFunction_InvalidInputLayer, asText), XtErrorType.UnknownError);
                }
            }

            return XtValidationResultUtils.Success();
        }

        /// <summary>
        /// Runs the per-entry check over the first column of a value table. An entry passes if it
        /// is either a valid feature layer or a valid raster layer; as in the single-value variant,
        /// an entry rejected by both carries the raster check's message.
        /// </summary>
        public static IXtValidationResult ValidateMultipleLayerParameter(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            XtMultipleLayerParameter multipleLayerParameter = parameter as XtMultipleLayerParameter;
            if ((parameter as XtMultipleLayerParameter) == null)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.GetMessage("", 63576), "parameter");
            }

            SoldeVikGPMultipleLayerParameter gpParameter = multipleLayerParameter.GpParameter;
            IGPValue gpValue = gpParameter.GpValue;
            if (gpValue == null || gpValue.IsEmpty())
            {
                return XtValidationResultUtils.Success(parameter);
            }

            var result = (IXtCollectionValidationResult<string>)XtValidationResultUtils.Success(parameter);

            try
            {
                IGPValueTable valueTable = (IGPValueTable)gpValue;
                int count = valueTable.RecordCount;
                for (int index = 0; index < count; index++)
                {
                    IGPValue layerValue = valueTable.GetValue(index, 0);
                    if (layerValue == null || layerValue.IsEmpty())
                    {
                        continue;
                    }

                    string message;
                    if (!GpUtils.ValidateFeatureLayerValue(layerValue, gpParameter.Domain as IGPFeatureClassDomain, out message) && !GpUtils.ValidateRasterLayerValue(layerValue, out message))
                    {
                        result[layerValue.GetAsText()].AddError(message, XtErrorType.UnknownError);
                    }
                }

                return result;
            }
            catch (Exception)
            {
                return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, gpValue.GetAsText()), XtErrorType.UnknownError);
            }
        }

        /// <summary>
        /// Accepts table-like inputs but excludes raster content. A map layer found by name fails
        /// if it is a raster layer or a feature layer over raster catalog items, and any other
        /// layer that is an attribute table passes. After that, standalone map tables pass;
        /// otherwise the value must decode to a table view that has a table.
        /// </summary>
        public static IXtValidationResult ValidateTableViewParameter(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            XtTableViewParameter tableViewParameter = parameter as XtTableViewParameter;
            if ((parameter as XtTableViewParameter) == null)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.GetMessage("", 61349), "parameter");
            }

            IGPValue gpValue = parameter.GpParameter.GpParameter.Value;
            if (gpValue != null)
            {
                if (gpValue.IsEmpty())
                {
                    return XtValidationResultUtils.Success();
                }
            }
            else
            {
                return XtValidationResultUtils.Success();
            }

            try
            {
                string firstSelectedString = gpValue.GetAsText();
                // A found layer that is not an IAttributeTable becomes null here and is treated as
                // no layer, so the search moves on to map tables.
                IAttributeTable attributeTable = XtGpUtilities.GpUtilities.FindMapLayer(firstSelectedString) as IAttributeTable;
                if (attributeTable != null && attributeTable is IFeatureLayer)
                {
                    IFeatureClass featureClass = ((IFeatureLayer)attributeTable).FeatureClass;
                    // Feature layers whose class holds raster catalog items are rejected even
                    // though they expose attributes.
                    if (featureClass != null && featureClass.FeatureType == esriFeatureType.esriFTRasterCatalogItem)
                    {
                        return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, gpValue.GetAsText()), XtErrorType.InvalidDatasetPath);
                    }
                }

                if (attributeTable != null && attributeTable is IRasterLayer)
                {
                    return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, gpValue.GetAsText()), XtErrorType.InvalidDatasetPath);
                }

                if (attributeTable != null)
                {
                    return XtValidationResultUtils.Success();
                }

                attributeTable = XtGpUtilities.GpUtilities.FindMapTable(firstSelectedString) as IAttributeTable;
                if (attributeTable != null)
                {
                    return XtValidationResultUtils.Success();
                }

                ITable table;
                IQueryFilter queryFilter;
                // Only the decoded table decides the result; the query filter returned alongside
                // it is not inspected.
                XtGpUtilities.GpUtilities.DecodeTableView(gpValue, out table, out queryFilter);
                if (table == null)
                {
                    return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, gpValue.GetAsText()), XtErrorType.InvalidDatasetPath);
                }
            }
            catch (Exception)
            {
                return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, gpValue.GetAsText()), XtErrorType.InvalidDatasetPath);
            }

            return XtValidationResultUtils.Success();
        }

        /// <summary>
        /// Validates Feature layer parameter.
        /// </summary>
        /// <param name="parameter">parameter to check</param>
        /// <returns>IXtValidationResult with errors if there are any</returns>
        public static IXtValidationResult ValidateFeatureLayerParameter(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            XtFeatureLayerParameter featureLayerParameter = parameter as XtFeatureLayerParameter;
            if ((parameter as XtFeatureLayerParameter) == null)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.GetMessage("", 63181), "parameter");
            }

            SoldeVikGPParameterBase gpParameter = parameter.GpParameter;
            IGPValue gpValue = gpParameter.GpParameter.Value;
            if (gpValue == null || gpValue.IsEmpty())
            {
                return XtValidationResultUtils.Success();
            }

            try
            {
                string message;
                // A failure from this helper is typed InvalidDatasetPath here, while the
                // multi-layer checkers report UnknownError for the same helper.
                if (!GpUtils.ValidateFeatureLayerValue(gpValue, gpParameter.Domain as IGPFeatureClassDomain, out message))
                {
                    return XtValidationResultUtils.Fail(message, XtErrorType.InvalidDatasetPath);
                }
            }
            catch (Exception)
            {
                return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, gpValue.GetAsText()), XtErrorType.InvalidDatasetPath);
            }

            return XtValidationResultUtils.Success();
        }

        /// <summary>
        /// Only output feature classes are checked; inputs pass at once. The name must parse as a
        /// feature class name and must also pass CheckFeatureClassName, and either failure gives
        /// the same InvalidDatasetPath message.
        /// </summary>
        public static IXtValidationResult ValidateFeatureClassParameter(IXtParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            XtFeatureClassParameter featureClassParameter = parameter as XtFeatureClassParameter;
            if ((parameter as XtFeatureClassParameter) == null)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.GetMessage("", 60526), "parameter");
            }

            if (parameter.Direction != XtParameterDirection.Output)
            {
                return XtValidationResultUtils.Success();
            }

            IGPValue gpValue = parameter.GpParameter.GpParameter.Value;
            if (gpValue == null || gpValue.IsEmpty())
            {
                return XtValidationResultUtils.Success();
            }

            string asText = gpValue.GetAsText();
            try
            {
                XtGpUtilities.GpUtilities.CreateFeatureClassName(asText);
            }
            catch
            {
                return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, asText), XtErrorType.InvalidDatasetPath);
            }

            // This second check runs only after the name has parsed without an exception.
            if (!XtGpUtilities.CheckFeatureClassName(parameter))
            {
                return XtValidationResultUtils.Fail(String.Format(Resources.Validate_InvalidDatasetName_0, asText), XtErrorType.InvalidDatasetPath);
            }

            return XtValidationResultUtils.Success();
        }

        /// <summary>
        /// Checks an output raster dataset name and adds at most one error to the supplied result.
        /// Checks run from the general to the specific, and each failure returns at once; input
        /// parameters are left untouched.
        /// </summary>
        public static void ValidateRasterDatasetParameter(IXtParameter parameter, IXtValidationResult result)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            XtRasterDatasetParameter rasterDatasetParameter = parameter as XtRasterDatasetParameter;
            if (rasterDatasetParameter == null)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.GetMessage("", 63622), "parameter");
            }

            if (parameter.Direction != XtParameterDirection.Output)
            {
                return;
            }

            // First gate: the GP parameter must pass CheckRasterDatasetName before its path is
            // parsed.
            if (!XtGpUtilities.CheckRasterDatasetName(rasterDatasetParameter.GpParameter))
            {
                result.AddError(String.Format(Resources.Validate_InvalidDatasetName_0, parameter.ValueAsText), XtErrorType.InvalidDatasetPath);
                return;
            }

            string valueAsText = parameter.ValueAsText;
            string name;
            IWorkspace workspace;
            IFeatureDataset featureDataset;
            // Splits the path into name, workspace and feature dataset. If no workspace can be
            // resolved, the remaining checks are skipped and no error is added.
            XtGpUtilities.ParseTableOrFeatureClassPath(valueAsText, out name, out workspace, out featureDataset, null);
            if (workspace == null)
            {
                return;
            }

            // A raster may not be placed inside a feature dataset.
            if (featureDataset != null)
            {
                result.AddError(Resources.Validate_RasterDatasetInFeatureDataset, XtErrorType.InvalidOutputLocation);
                return;
            }

            // The kind of workspace must be able to store rasters.
            if (!Rasters.CanWorkspaceStoreRasters(workspace))
            {
                result.AddError(Resources.Validate_WorkspaceTypeNotSupported, XtErrorType.InvalidOutputLocation);
                return;
            }

            IDataElement dataElement = rasterDatasetParameter.GpParameter.GpValue as IDataElement;
            if (dataElement == null)
            {
                return;
            }

            var path = dataElement.GetPath();
            var extension = dataElement.GetExtension();

            // Three looked-up extensions plus empty and null are allowed, so a name without an
            // extension passes here and is then handled by the rules below.
            var supportedExtensions = new[]
            {
                global::IxdaVan.StringLookup.GetMessage("", 60707),
                global::IxdaVan.StringLookup.GetMessage("", 63310),
                global::IxdaVan.StringLookup.GetMessage("", 60210),
                string.Empty,
                null
            };
            // Matching uses FileExtensionEqualityComparer instead of plain string equality.
            if (!supportedExtensions.Contains(extension, new FileExtensionEqualityComparer()))
            {
                result.AddError(String.Format(Resources.Validate_FileTypeNotSupported, extension), XtErrorType.InvalidDatasetPath);
                return;
            }

            // Names without an extension, in a workspace that is neither a geodatabase nor in
            // memory, must also meet the length and naming rules below.
            if (string.IsNullOrEmpty(extension) && !WorkspaceExtensions.IsGdbWorkspace(workspace) && !WorkspaceExtensions.IsInMemoryWorkspace(workspace))
            {
                // The name may have at most 13 characters, and directory plus name at most 128. A
                // 14-character name fails even in a short folder. A 10-character name also fails
                // under a 119-character folder, because 119 plus a separator plus 10 gives 130.
                if (name.Length > 13 || System.IO.Path.Combine(path, name).Length > 128)
                {
                    result.AddError(String.Format(Resources.Warning_OutputDatasetNameIsTooLong, valueAsText), XtErrorType.DatasetNameIsTooLong);
                    return;
                }

                if (!Rasters.ValidateEsriGridName(path, name))
                {
                    result.AddError(String.Format(Resources.Validate_InvalidDatasetName_0, name), XtErrorType.InvalidDatasetPath);
                    return;
                }
            }

            // Final check: the name the workspace would correct it to must match it, ignoring
            // case. If CorrectRasterDatasetName changes any character, the given name is treated
            // as invalid.
            if (!String.Equals(Rasters.CorrectRasterDatasetName(workspace, name), name, StringComparison.InvariantCultureIgnoreCase))
            {
                result.AddError(String.Format(Resources.Validate_InvalidDatasetName_0, parameter.ValueAsText), XtErrorType.InvalidDatasetPath);
            }
        }

        #endregion Validation of specific parameter types

        /// <summary>
        /// Validates the field names selected for a parameter-to-field mapping. It appends them as
        /// new fields after the target's existing or template fields, runs the fields validator
        /// over the whole list, then turns each selected key's field result into errors or a
        /// warning. A table or a workspace must be given; a table takes precedence and supplies its
        /// own workspace.
        /// </summary>
        public static IXtCollectionValidationResult<TParam> ValidateParametersParameter<TParam>(
            IXtParametersParameter<TParam> parameter,
            IXtTable table,
            IXtWorkspace workspace,
            IEnumerable<IXtField> fields,
            ValidationDatasetType validationDataset,
            IXtFieldsCustomValidator customValidator = null,
            bool ignoreWarnings = false
            )
            where TParam : struct
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            if (table == null && workspace == null)
            {
                throw new InvalidOperationException(global::IxdaVan.StringLookup.GetMessage("", 61355));
            }

            var result = new XtCollectionValidationResult<TParam>();
            IDictionary<TParam, XtParameterDescription> descriptions = parameter.Descriptions;
            IXtFields validatedFields;
            if (table != null)
            {
                // The fields are cloned so that adding the selected names does not change the
                // table's own field set.
                validatedFields = table.Fields.Clone();
                workspace = table.Workspace;
            }
            else if (validationDataset == ValidationDatasetType.Table)
            {
                // Without a table, a template field set for a new table or feature class stands in
                // for the existing fields; any other dataset kind throws.
                validatedFields = XtAoFactory.Instance.ConstructTableXtFields();
            }
            else if (validationDataset == ValidationDatasetType.FeatureClass)
            {
                validatedFields = XtAoFactory.Instance.ConstructFeatureClassXtFields();
            }
            else
            {
                throw new NotImplementedException(String.Format(global::IxdaVan.StringLookup.GetMessage("", 61282), validationDataset));
            }

            IEnumerable<IXtField> additionalFields = fields;
            if (additionalFields != null)
            {
                // If the base set already has an OID or geometry field, that kind of field is
                // removed from the caller's extra fields so it does not appear twice.
                if (validatedFields.Any<IXtField>(f => f.Type == XtFieldType.OID))
                {
                    additionalFields = additionalFields.Where(f => !(f.Type == XtFieldType.OID));
                }

                if (validatedFields.Any<IXtField>(f => f.Type == XtFieldType.Geometry))
                {
                    additionalFields = additionalFields.Where(f => !(f.Type == XtFieldType.Geometry));
                }

                validatedFields.Add(additionalFields);
            }

            // count marks where the base fields end; every field appended after this index comes
            // from a selected parameter, in the order of keys.
            int count = validatedFields.Count;
            List<TParam> keys = new List<TParam>();
            IDictionary<TParam, string> selectedParameters = parameter.SelectedParameters;
            var availableKeys = new HashSet<TParam>(parameter.AvailableKeys);
            foreach (var selectedParameter in selectedParameters)
            {
                var parameterDescription = descriptions[selectedParameter.Key];
                // A key the parameter does not offer gets an error and is not added as a field.
                // This keeps keys and appended fields aligned index for index.
                if (!availableKeys.Contains(selectedParameter.Key))
                {
                    result[selectedParameter.Key].AddError(Resources.SoldeVikGPFieldsParameter_InvalidParameter, XtErrorType.UnknownError);
                }
                else
                {
                    validatedFields.Add(XtAoFactory.Instance.ConstructXtField(selectedParameter.Value, parameterDescription.FieldType));
                    keys.Add(selectedParameter.Key);
                }
            }

            // Names the parameter lists as reserved are passed on so the validator can flag them.
            var options = new XtFieldsValidator.Options {
                ReservedFieldNames = parameter.ReservedFieldNames
            };

            // The validator returns one result per field, and Skip(count) drops the base ones so
            // that fieldResults[i] belongs to keys[i]. With 5 base fields and keys A and B,
            // results 5 and 6 become fieldResults 0 and 1.
            List<XtFieldValidationResult> fieldResults = validatedFields.Validate(workspace, workspace, count, customValidator, options).Skip(count).ToList();
            for (int index = 0; index < keys.Count; index++)
            {
                IXtValidationResult keyResult = result[keys[index]];
                XtFieldValidationResult fieldResult = fieldResults[index];
                XtParameterDescription description = descriptions[keys[index]];
                // A key with a null description gets no field checks at all.
                if (description == null)
                {
                    continue;
                }

                bool isExistingFieldAllowed = description.EditingTypes.HasFlag(XtParameterEditingType.Existing);
                // Error cases are a duplicate name, a reserved word, a new field, existing fields
                // not allowed for this key, an incompatible existing type, or an inexact type when
                // the type is hard specified. A new field enters this branch but only gets an
                // error if GetErrorMessage returns text, and it never gets the existing-field
                // warning.
                if (fieldResult.SpecifiedMultipleTimes
                    || fieldResult.IsReservedWord
                    || fieldResult.IsFieldNew
                    || !isExistingFieldAllowed
                    || !fieldResult.IsExistingFieldTypeCompatible
                    || (description.IsFieldTypeHardSpecified && !fieldResult.IsExistingFieldTypeExact))
                {
                    var errorMessage = fieldResult.GetErrorMessage(isExistingFieldAllowed);
                    if (!String.IsNullOrWhiteSpace(errorMessage))
                    {
                        keyResult.AddError(errorMessage, XtErrorType.UnknownError);
                    }

                    continue;
                }

                // Only keys that passed every error condition reach this point, so all these tests
                // already hold and ignoreWarnings alone decides the warning. The warning marks
                // that the selected name matches an existing, compatible field.
                if (!ignoreWarnings
                    && !fieldResult.IsFieldNew
                    && isExistingFieldAllowed
                    && fieldResult.IsExistingFieldTypeCompatible
                    && (!description.IsFieldTypeHardSpecified || fieldResult.IsExistingFieldTypeExact))
                {
                    keyResult.AddWarning(Resources.Warning_ExistingTargetField, XtWarningType.UnknownWarning);
                }
            }

            return result;
        }

        /// <summary>
        /// Validates each selected output dataset name against the other selected names and against
        /// the target workspace, and records errors or warnings per key. Three cases apply: no
        /// opened workspace, where only path-based length rules run; a shapefile workspace, where
        /// file-level checks run; and any other workspace, where name length, name correction and
        /// existence are checked.
        /// </summary>
        public static IXtCollectionValidationResult<TParam> ValidateDatasetNames<TParam>(
            IXtParametersParameter<TParam> parameter,
            IXtWorkspace xtWorkspace,
            string workspacePath,
            bool overwriteExisting
            )
            where TParam : struct
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            var result = new XtCollectionValidationResult<TParam>();
            var genericWorkspace = xtWorkspace;
            // bridge is the ArcObjects workspace behind the wrapper, or null when no wrapper is
            // given or the wrapped object is not an IWorkspace. Null selects the path-only checks.
            var bridge = genericWorkspace == null ? null : xtWorkspace.Bridge.Workspace as IWorkspace;
            var selectedParameters = parameter.SelectedParameters;
            // Names are grouped in lower case so that duplicates differing only in case are
            // caught; "Roads" and "roads" both get the duplicate error.
            var datasetGroups = from name in selectedParameters.Values
                                group name by name.ToLower();
            foreach (var key in selectedParameters.Keys)
            {
                IXtValidationResult keyResult = result[key];
                string datasetName = selectedParameters[key];
                IGrouping<string, string> duplicates = datasetGroups.FirstOrDefault(grouping => grouping.Key == datasetName.ToLower());
                // A group with more than one member marks every key that uses the name, and such
                // keys skip all further checks.
                if (duplicates != null && duplicates.Skip(1).Any())
                {
                    keyResult.AddError(Resources.XtDatasetNameValidationErrorType_DuplicatedInTheDialog, XtErrorType.UnknownError);
                    continue;
                }

                if (bridge == null)
                {
                    // The check starts with no known limit. Only a path ending with one of two
                    // recognised suffixes supplies a geodatabase-specific maximum table name
                    // length.
                    DbInfo dbInfo = DbInfo.Empty;
                    if (!String.IsNullOrWhiteSpace(workspacePath))
                    {
                        if (workspacePath.EndsWith(global::IxdaVan.StringLookup.GetMessage("", 60267), StringComparison.OrdinalIgnoreCase))
                        {
                            dbInfo = WorkspaceExtensions.FileGdbInfo;
                        }
                        else if (workspacePath.EndsWith(global::IxdaVan.StringLookup.GetMessage("", 61736), StringComparison.OrdinalIgnoreCase))
                        {
                            dbInfo = WorkspaceExtensions.PersonalGdbInfo;
                        }
                        else if (!XtGpUtilities.IsPathLengthValid(System.IO.Path.Combine(workspacePath, datasetName + global::IxdaVan.StringLookup.GetMessage("", 60140))))
                        {
                            // For any other non-blank path, the folder combined with the name and
                            // an appended suffix must pass the path length check.
                            keyResult.AddError(String.Format(Resources.Warning_OutputDatasetNameIsTooLong, datasetName), XtErrorType.DatasetNameIsTooLong);
                        }
                    }

                    // When no maximum is known, so HasValue is false, the name length is not
                    // checked.
                    int? maxNameLength = dbInfo.MaxTableNameLength;
                    if (maxNameLength.HasValue && datasetName.Length > maxNameLength.Value)
                    {
                        keyResult.AddError(String.Format(Resources.Warning_OutputDatasetNameIsTooLong, datasetName), XtErrorType.DatasetNameIsTooLong);
                    }
                }
                else if (WorkspaceExtensions.IsShapefileWorkspace(bridge))
                {
                    // Shapefile outputs are checked as files, with the looked-up suffix appended
                    // to form the file name. The name must be legal in the folder and fit the path
                    // length limit. If the file already exists, that gives a warning when
                    // overwriting and an error otherwise.
                    string fileName = datasetName + global::IxdaVan.StringLookup.GetMessage("", 60140);
                    string filePath = System.IO.Path.Combine(workspacePath, fileName);
                    string message;
                    if (!FileSystemNameChecker.ValidateFileName(workspacePath, fileName, out message))
                    {
                        keyResult.AddError(String.Format(Resources.Validate_InvalidDatasetName_0, fileName), XtErrorType.InvalidDatasetPath);
                    }
                    else if (!XtGpUtilities.IsPathLengthValid(filePath))
                    {
                        keyResult.AddError(String.Format(Resources.Warning_OutputDatasetNameIsTooLong, datasetName), XtErrorType.DatasetNameIsTooLong);
                    }
                    else if (System.IO.File.Exists(filePath))
                    {
                        if (overwriteExisting)
                        {
                            keyResult.AddWarning(Resources.Warning_OutputDatasetExists, XtWarningType.OutputDatasetExists);
                        }
                        else
                        {
                            keyResult.AddError(Resources.Error_OutputDatasetExists, XtErrorType.OutputDatasetExists);
                        }
                    }
                }
                else
                {
                    string datasetPath = System.IO.Path.Combine(workspacePath, datasetName);
                    // In other workspaces the name is compared with the workspace's maximum
                    // feature class name length; a name even one character over fails and skips
                    // the remaining checks.
                    int maxNameLength = WorkspaceExtensions.GetMaxFeatureClassNameLength(bridge);
                    if (datasetName.Length > maxNameLength)
                    {
                        keyResult.AddError(String.Format(Resources.Warning_OutputDatasetNameIsTooLong, datasetName), XtErrorType.DatasetNameIsTooLong);
                        continue;
                    }

                    string correctedPath;
                    // The path must pass CheckFeatureClass and come back unchanged apart from
                    // case; any correction means the given name is not valid as it stands.
                    if (!XtGpUtilities.CheckFeatureClass(datasetPath, out correctedPath) || String.Compare(datasetPath, correctedPath, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        keyResult.AddError(String.Format(Resources.Validate_InvalidDatasetName_0, datasetPath), XtErrorType.InvalidDatasetPath);
                        continue;
                    }

                    // An existing dataset of any type with this name counts as a clash.
                    if (WorkspaceExtensions.FindDatasetName(bridge, datasetName, esriDatasetType.esriDTAny) != null)
                    {
                        if (overwriteExisting)
                        {
                            keyResult.AddWarning(Resources.Warning_OutputDatasetExists, XtWarningType.OutputDatasetExists);
                        }
                        else
                        {
                            keyResult.AddError(Resources.Error_OutputDatasetExists, XtErrorType.OutputDatasetExists);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks a mapping from output keys to input field names against the input dataset's
        /// fields. Each key must be offered, its source field must exist, and the source type must
        /// be compatible with the key's expected type. If the list of available keys is null or
        /// empty, an empty result is returned and nothing is checked.
        /// </summary>
        public static IXtCollectionValidationResult<TParam> ValidateInputMapping<TParam>(IXtParametersParameter<TParam> parameter, IXtFields inputFields, IXtFieldsCustomValidator customValidator = null)
            where TParam : struct
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            if (inputFields == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 61958));
            }

            var result = new XtCollectionValidationResult<TParam>();
            var availableKeys = parameter.AvailableKeys;
            if (availableKeys == null || !availableKeys.Any())
            {
                return result;
            }

            var selectedParameters = parameter.SelectedParameters;
            var descriptions = parameter.Descriptions;
            var itemsToBePresented = new HashSet<TParam>(availableKeys);
            foreach (var selectedParameter in selectedParameters)
            {
                TParam outputFieldName = selectedParameter.Key;
                string inputFieldName = selectedParameter.Value;
                IXtValidationResult keyResult = result[outputFieldName];
                if (!itemsToBePresented.Contains(outputFieldName))
                {
                    keyResult.AddError(Resources.SoldeVikGPFieldsParameter_InvalidParameter, XtErrorType.UnknownError);
                    continue;
                }

                var fieldIndex = inputFields.Find(inputFieldName);
                // Find reports a missing name with a negative index.
                if (fieldIndex < 0)
                {
                    keyResult.AddError(String.Format(Resources.Validate_NoSuchField_0, inputFieldName), XtErrorType.UnknownError);
                    continue;
                }

                var parameterDescription = descriptions[outputFieldName];
                var inputField = inputFields[fieldIndex];
                var expectedFieldType = parameterDescription.FieldType;
                var actualFieldType = inputField.Type;
                // A type is compatible when the expected type is a supertype of the actual one,
                // and it must match exactly if the description hard-specifies it. Every other case
                // falls through to the incompatibility error.
                if (FieldTypeUtils.IsSuperTypeFor(expectedFieldType, actualFieldType))
                {
                    if (!parameterDescription.IsFieldTypeHardSpecified || expectedFieldType == actualFieldType)
                    {
                        continue;
                    }
                }

                keyResult.AddError(Resources.XtFieldValidationErrorType_IncompatibleSourceFieldType, XtErrorType.UnknownError);
            }

            return result;
        }

        /// <summary>
        /// Adds a no-records warning for an input data source whose total object count is zero or
        /// less. Outputs are ignored, as are layer parameters with no layer or with a layer that is
        /// neither a feature layer nor an annotation layer; data sources that are not layers are
        /// always counted.
        /// </summary>
        public static void WarnIfNoRecords(IXtValidationResult result, IXtDataSourceParameter dataSourceParameter)
        {
            if (result == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 60315));
            }

            if (dataSourceParameter == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 61582));
            }

            if (dataSourceParameter.Direction != XtParameterDirection.Input)
            {
                return;
            }

            var xtLayerParameter = dataSourceParameter as IXtLayerParameter;
            if (xtLayerParameter != null)
            {
                var layer = xtLayerParameter.Layer;
                if (layer == null)
                {
                    return;
                }

                if (layer.LayerType != XtLayerType.FeatureLayer && layer.LayerType != XtLayerType.AnnotationLayer)
                {
                    return;
                }
            }

            if (dataSourceParameter.TotalObjectsCount <= 0)
            {
                result.AddWarning(Resources.Warning_NoRecordsInInputDataset, XtWarningType.NoRecords);
            }
        }

        /// <summary>
        /// Per-source variant: each input source with no objects gets its own warning under its
        /// data source path.
        /// </summary>
        public static void WarnIfNoRecords(IXtValidationResult result, IXtMultipleDataSourceParameter multipleDataSourceParameter)
        {
            if (result == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 60315));
            }

            if (multipleDataSourceParameter == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 61338));
            }

            if (multipleDataSourceParameter.Direction != XtParameterDirection.Input)
            {
                return;
            }

            // The result must be a string-keyed collection result; for any other kind the as-cast
            // gives null.
            var collectionResult = result as IXtCollectionValidationResult<string>;
            var featureLayersParameter = multipleDataSourceParameter as IXtLayersParameter;
            if (featureLayersParameter != null)
            {
                featureLayersParameter.Layers.ToList<IXtLayer>();
            }

            for (int index = 0; index < multipleDataSourceParameter.DataSourcesCount; index++)
            {
                // For layer collections, sources that are not layers, or are layers other than
                // feature or annotation layers, are skipped. Other parameter kinds check every
                // source.
                if (featureLayersParameter != null)
                {
                    var layer = multipleDataSourceParameter[index].DataElement as IXtLayer;
                    if (layer == null)
                    {
                        continue;
                    }

                    if (layer.LayerType != XtLayerType.FeatureLayer && layer.LayerType != XtLayerType.AnnotationLayer)
                    {
                        continue;
                    }
                }

                IXtSingleDataSource dataSource = multipleDataSourceParameter[index];
                if (dataSource.TotalObjectsCount <= 0)
                {
                    // The warning is stored under the source's path, which is the key for that
                    // source in the collection result.
                    collectionResult[dataSource.DataSourcePath].AddWarning(Resources.Warning_NoRecordsInInputDataset, XtWarningType.NoRecords);
                }
            }
        }

        /// <summary>
        /// Flags an output that already exists. The check is skipped for inputs, when the data
        /// source does not exist, or when the result already holds an InvalidDatasetPath error, so
        /// an invalid path is not also reported as existing. treatAsWarning chooses between a
        /// warning and an error.
        /// </summary>
        public static void NotifyIfDatasetExists(IXtValidationResult result, IXtDataSourceParameter dataSourceParameter, bool treatAsWarning)
        {
            if (result == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 60315));
            }

            if (dataSourceParameter == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 61582));
            }

            if (dataSourceParameter.Direction == XtParameterDirection.Input)
            {
                return;
            }

            if (!dataSourceParameter.DataSourceExists)
            {
                return;
            }

            if (result.HasError(XtErrorType.InvalidDatasetPath))
            {
                return;
            }

            if (treatAsWarning)
            {
                result.AddWarning(Resources.Warning_OutputDatasetExists, XtWarningType.OutputDatasetExists);
                return;
            }

            result.AddError(Resources.Error_OutputDatasetExists, XtErrorType.OutputDatasetExists);
        }

        /// <summary>
        /// File variant: existence is tested with File.Exists on the full name, and a blank full
        /// name ends the check.
        /// </summary>
        public static void NotifyIfDatasetExists(IXtValidationResult result, IXtFileParameter fileParameter, bool treatAsWarning)
        {
            if (result == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 60315));
            }

            if (fileParameter == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 63560));
            }

            if (fileParameter.Direction == XtParameterDirection.Input)
            {
                return;
            }

            var fullName = fileParameter.FullName;
            if (String.IsNullOrWhiteSpace(fullName))
            {
                return;
            }

            if (result.HasError(XtErrorType.InvalidDatasetPath))
            {
                return;
            }

            if (!System.IO.File.Exists(fullName))
            {
                return;
            }

            if (treatAsWarning)
            {
                result.AddWarning(Resources.Warning_OutputDatasetExists, XtWarningType.OutputDatasetExists);
                return;
            }

            result.AddError(Resources.Error_OutputDatasetExists, XtErrorType.OutputDatasetExists);
        }

        /// <summary>
        /// Adds a too-long error for an output data source when the table or feature class name
        /// check reports its path as too long. Inputs, and results already holding an
        /// InvalidDatasetPath error, are skipped.
        /// </summary>
        public static void ErrorIfDatasetNameIsTooLong(IXtValidationResult result, IXtDataSourceParameter dataSourceParameter)
        {
            if (result == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 60315));
            }

            if (dataSourceParameter == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 61582));
            }

            if (dataSourceParameter.Direction == XtParameterDirection.Input)
            {
                return;
            }

            if (result.HasError(XtErrorType.InvalidDatasetPath))
            {
                return;
            }

            string empty = string.Empty;
            if (XtGpUtilities.IsTableOrFeatureClassNameTooLong(dataSourceParameter.DataSourcePath, out empty))
            {
                result.AddError(String.Format(Resources.Warning_OutputDatasetNameIsTooLong, dataSourceParameter.DataSourcePath), XtErrorType.DatasetNameIsTooLong);
            }
        }

        /// <summary>
        /// File variant: the whole full name is checked with the path length rule instead of a
        /// dataset name rule.
        /// </summary>
        public static void ErrorIfDatasetNameIsTooLong(IXtValidationResult result, IXtFileParameter fileParameter)
        {
            if (result == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 60315));
            }

            if (fileParameter == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.GetMessage("", 63560));
            }

            if (fileParameter.Direction == XtParameterDirection.Input)
            {
                return;
            }

            var fullName = fileParameter.FullName;
            if (String.IsNullOrWhiteSpace(fullName))
            {
                return;
            }

            if (result.HasError(XtErrorType.InvalidDatasetPath))
            {
                return;
            }

            if (!XtGpUtilities.IsPathLengthValid(fullName))
            {
                result.AddError(String.Format(Resources.Warning_OutputDatasetNameIsTooLong, fullName), XtErrorType.DatasetNameIsTooLong);
            }
        }
    }
}
