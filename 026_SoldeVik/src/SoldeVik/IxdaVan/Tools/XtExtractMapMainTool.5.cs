/*
 * Validates one parameter of the map extraction tool, choosing checks by the parameter's name and
 * adding errors or warnings to the passed result, which it then returns. Checks read sibling
 * parameters by name from the parameters collection and use instance fields such as _mxDocument,
 * _mapDocument, _map, inMapDocParam and dataFrameParam. The map document, data frame, layer,
 * output and replica checks depend on other class members, mainly GetMap, GetInputLayers,
 * ValidateMxdPath, ValidateWorkspacePath, IsAbleToCreateReplica and
 * IsValidOutWorkspaceForCheckout. The validation changes the state of other parameters in one
 * case: validating the output workspace enables or clears the create-replica option.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesRaster;

using SoldeVik.Utils.AL;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;

using IxdaVan;
using BriteTra.Resources;

using CommonEnums = SoldeVik.IxdaVan.Core.Enums;

// ReSharper disable once CheckNamespace
namespace SoldeVik.IxdaVan.Tools
{
    public sealed partial class XtExtractMapMainTool : XtBaseTool
    {
        /// <summary>
        /// Every branch ends by returning the same result object it was given. Parameter names that
        /// match no case come back unchanged.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
            IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case XtExtractMapGPTool.MapDocument:
                    try
                    {
                        // A null data source path becomes an empty string, so the emptiness checks
                        // below treat a missing path and an empty one alike.
                        var mapDocument = ((XtFileParameter)param).DataSourceFullPath ?? string.Empty;
                        // When _mxDocument is set, this branch records nothing for the map
                        // document parameter.
                        if (_mxDocument == null)
                        {
                            // An error is raised only when no _mapDocument is loaded and no path
                            // was entered. The formatted argument is then the empty path.
                            if (_mapDocument == null)
                                if (string.IsNullOrEmpty(mapDocument))
                                {
                                    result.AddError(string.Format(Properties.Resources.LocalizedText378, mapDocument), XtErrorType.DataIssue);
                                    break;
                                }
                            if (_mapDocument != null)
                            {
                                if (!string.IsNullOrEmpty(mapDocument))
                                {
                                    // The warning needs the entered path to match the loaded
                                    // document's file name (ignoring case) and IsDirty to return
                                    // 0. For COM IPersistFile, 0 is S_OK, which means the object
                                    // has changed since it was last saved.
                                    var outputFileName = _mapDocument?.DocumentFilename ?? string.Empty;
                                    if (string.Equals(outputFileName, mapDocument, StringComparison.OrdinalIgnoreCase))
                                        if (_mapDocument is IPersistFile file && file.IsDirty() == 0)
                                            if (!string.IsNullOrEmpty(mapDocument))
                                                result.AddWarning(Properties.Resources.Text02, XtWarningType.DataIssue);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any exception in this branch becomes one data-issue error, including a
                        // failed cast of param to XtFileParameter.
                        result.AddError(Properties.Resources.LocalizedText448, XtErrorType.DataIssue);
                    }
                    break;
                case XtExtractMapGPTool.DataFrame:
                    // The data frame is reported invalid whenever GetMap cannot resolve a map from
                    // the current parameters.
                    if (GetMap(parameters) == null)
                        result.AddError(Properties.Resources.LocalizedText448, XtErrorType.DataIssue);
                    break;
                case XtExtractMapGPTool.LayersParameterName:
                case XtExtractMapGPTool.DataRangeParameterName:
                {
                    // Layer checks run only while the stored inMapDocParam and dataFrameParam
                    // still equal the current map document and data frame texts. Otherwise the
                    // branch records nothing.
                    if (inMapDocParam != parameters[XtExtractMapGPTool.MapDocument].ValueAsText ||
                        dataFrameParam != parameters[XtExtractMapGPTool.DataFrame].ValueAsText)
                        break;
                    // AreMapLayersValid runs only for the layers parameter. The TIN, raster and
                    // output-path checks below run for both layers and data range.
                    if (param.Name.Equals(XtExtractMapGPTool.LayersParameterName, StringComparison.Ordinal))
                        AreMapLayersValid(parameters, result);
                    // Check if there are TIN layers and warn the user, unless that's just what they want...

                    var inputLayers = GetInputLayers(parameters, null);

                    var outputWorkspace = ((XtWorkspaceParameter)parameters[XtExtractMapGPTool.OutputWorkspace]).ValueAsText;
                    var tinBoundariesParameter = (XtEnumValueParameter<CommonEnums.ExtractionBoundaries>)parameters[XtExtractMapGPTool.TINBoundaries];

                    // The flag only records whether any TIN layer exists. It is set on the first
                    // one, and the loop keeps going so that each layer still gets its raster and
                    // output checks.
                    var warnForTINLayer = false;
                    foreach (var inLayer in inputLayers.AllLayers)
                    {
                        if (!warnForTINLayer)
                            if (inLayer is ITinLayer)
                                warnForTINLayer = true;

                        if (inLayer is IRasterLayer)
                        {
                            // If the raster's data source cannot be opened, geoDataset stays null
                            // and that layer is skipped without a warning.
                            IGeoDataset geoDataset = null;
                            try
                            {
                                var dataLayer = (IDataLayer2)inLayer;
                                geoDataset = dataLayer.DataSourceName.Open() as IGeoDataset;
                            }
                            catch (Exception)
                            {
                                // ignored
                            }

                            if (geoDataset != null)
                            {
                                if (!geoDataset.SpatialReference.IsRasterCSValid())
                                {
                                    // A collection result attaches the warning to the entry keyed
                                    // by the layer's name, so it shows against that layer. Any
                                    // other result gets a general warning.
                                    if (result is IXtCollectionValidationResult<string> invalidationResult)
                                        invalidationResult[inLayer.Name].AddWarning(string.Format(Properties.Resources.Text19, inLayer.Name), XtWarningType.DataIssue);
                                    else
                                        result.AddWarning(string.Format(Properties.Resources.Text19, inLayer.Name), XtWarningType.DataIssue);
                                }
                            }
                        }

                        var attTable = inLayer as IAttributeTable;
                        if (attTable != null)
                        {
                            // The output workspace is compared to the table's source path with a
                            // plain, case-sensitive string equality. The break leaves only the
                            // foreach, so the TIN warning below is still evaluated.
                            if (!string.IsNullOrEmpty(outputWorkspace))
                                if (outputWorkspace == ArcGisExtensions.GetTableSourcePath(attTable, false))
                                {
                                    result.AddError(Resource.SourceAndOutNotDifferent, XtErrorType.InvalidData);
                                    break;
                                }
                        }
                    }

                    // Warns only when all three conditions hold: a TIN layer is present, TIN
                    // boundaries are not None, and 3D Analyst is not installed.
                    if (warnForTINLayer && tinBoundariesParameter.Value != CommonEnums.ExtractionBoundaries.None && (!Is3dAnalystInstalled))
                        result.AddWarning(Resource.TinLayerExtractError, XtWarningType.DataIssue);

                    break;
                }
                case XtExtractMapGPTool.OutputMapDocumentName:
                {
                    var value = param.ValueAsText;
                    // An empty output map name is accepted here without any message.
                    if (string.IsNullOrEmpty(value))
                        break;
                    if (!value.IsPathLengthValid())
                    {
                        // The length check runs before ValidateMxdPath, and a path that is too
                        // long stops this branch with a single error.
                        result.AddError(string.Format(Core.Properties.Resources.Warning_OutputDatasetNameIsTooLong, value), XtErrorType.DataTooLong);
                        break;
                    }

                    var outMapDoc = (XtFileParameter)parameters[XtExtractMapGPTool.MapDocument];
                    var fullName = (XtFileParameter)parameters[XtExtractMapGPTool.OutputMapDocumentName];
                    var workspaceParameter = (XtWorkspaceParameter)parameters[XtExtractMapGPTool.OutputWorkspace];
                    // ValidateMxdPath takes the overwrite setting from the GpToolRunner singleton
                    // and reports through two out strings. message is used on failure, and
                    // warningMessage may be set on success.
                    if (ValidateMxdPath(fullName, workspaceParameter, outMapDoc, value, out var message, out var warningMessage,
                        XtSingleton<GpToolRunner>.Instance.OverwriteOutput, invokedFromGpTool))
                    {
                        // On success, errors already present on result are removed. This cast
                        // requires result to be an XtSimpleValidationResult.
                        if (result.HasErrors)
                            ((XtSimpleValidationResult)result).RemoveErrors();

                        if (string.IsNullOrEmpty(warningMessage))
                            break;
                        result.AddWarning(warningMessage, XtWarningType.Unknown);
                        break;
                    }

                    // A failed path validation is reported with the message from ValidateMxdPath.
                    result.AddError(message, XtErrorType.WorkspaceWrongType);
                    break;
                }
                case XtExtractMapGPTool.OutputWorkspace:
                {
                    var value = param.ValueAsText;
                    // An empty workspace skips the path checks, but the create-replica handling
                    // below still runs.
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (!value.IsPathLengthValid())
                        {
                            result.AddError(string.Format(Core.Properties.Resources.Warning_OutputDatasetNameIsTooLong, value), XtErrorType.DataTooLong);
                            break;
                        }

                        var error = string.Empty;
                        var warning = string.Empty;
                        // ValidateWorkspacePath either fails with error, or succeeds and may still
                        // return a warning. At most one of the two is added.
                        if (!ValidateWorkspacePath(parameters, value, out error, out warning))
                            result.AddError(error, XtErrorType.WorkspaceWrongType);
                        else if (!string.IsNullOrEmpty(warning))
                            result.AddWarning(warning, XtWarningType.Unknown);

                        value = param.ValueAsText;
                        if (GetMap(parameters) != null)
                        {
                            // Each attribute-table layer's source path is compared to the chosen
                            // workspace. The break leaves the foreach after the first match, so at
                            // most one such error is added.
                            var inputLayers = GetInputLayers(parameters, _map);
                            foreach (var inLayer in inputLayers.AllLayers)
                            {
                                var attTable = inLayer as IAttributeTable;
                                if (attTable != null)
                                {
                                    if (value == ArcGisExtensions.GetTableSourcePath(attTable, false))
                                    {
                                        result.AddError(Resource.SourceAndOutNotDifferent, XtErrorType.InvalidData);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // The replica option is enabled according to IsAbleToCreateReplica. When it is
                    // disabled its value is forced to false, so a disabled option cannot stay
                    // checked.
                    var createReplicaParam = (XtBooleanValueParameter)parameters[XtExtractMapGPTool.CreateReplicaParameterName];
                    createReplicaParam.Enabled = IsAbleToCreateReplica(parameters);
                    if (!createReplicaParam.Enabled)
                    {
                        createReplicaParam.Value = false;
                    }
                    if (createReplicaParam.Value && !IsValidOutWorkspaceForCheckout(param))
                    {
                        // the condition helps to prevent "Analysis failed with the following warnings" appear in dialog if create replica is checked
                        createReplicaParam.GpParameter.HasBeenValidated = false;
                    }

                    break;
                }
                case XtExtractMapGPTool.LayersExtent:
                    // The null-conditional chain yields null when the extent parameter has no
                    // layer or the layer is not a feature layer. In that case nothing is checked.
                    IFeatureLayer featureLayer = ((XtFeatureLayerParameter)parameters[XtExtractMapGPTool.LayersExtent])?.Layer?.OriginalObject as IFeatureLayer;
                    if (featureLayer != null)
                    {
                        // An extent layer with zero features is an error, whatever its spatial
                        // extent.
                        if (featureLayer.GetFeatureCount() == 0)
                            result.AddError(Properties.Resources.LocalizedText487, XtErrorType.InvalidData);
                    }
                    break;
                case XtExtractMapGPTool.CreateReplicaParameterName:
                    // Requesting a replica requires IsValidOutWorkspaceForCheckout to accept the
                    // current output workspace parameter.
                    if (((XtBooleanValueParameter)parameters[XtExtractMapGPTool.CreateReplicaParameterName]).Value &&
                        !IsValidOutWorkspaceForCheckout(parameters[XtExtractMapGPTool.OutputWorkspace]))
                    {
                        result.AddError(Resource.ExtractMapOnly1CheckoutSupported, XtErrorType.DataIssue);
                        return result;
                    }
                    break;
                case XtExtractMapGPTool.ReplicaServiceName:
                    var replicaServiceName = ((XtStringValueParameter)parameters[XtExtractMapGPTool.ReplicaServiceName]).Value;
                    // A replica service name is required only while the create-replica option is
                    // checked. An empty or null name then fails.
                    if (((XtBooleanValueParameter)parameters[XtExtractMapGPTool.CreateReplicaParameterName]).Value)
                    {
                        if (string.IsNullOrEmpty(replicaServiceName))
                        {
                            result.AddError(Properties.Resources.Text10, XtErrorType.DataIssue);
                            return result;
                        }
                    }
                    break;
                case XtExtractMapGPTool.DataSources:
                    var rasterData = (XtCollectionParameter)parameters[XtExtractMapGPTool.DataSources];
                    // Data sources must be non-empty only while the create-replica option is
                    // checked.
                    if (((XtBooleanValueParameter)parameters[XtExtractMapGPTool.CreateReplicaParameterName]).Value)
                    {
                        if (string.IsNullOrEmpty(rasterData.ValueAsText))
                        {
                            result.AddError(Properties.Resources.Text21, XtErrorType.DataIssue);
                            return result;
                        }
                    }
                    break;
                case XtExtractMapGPTool.DataFrameCS:
                    {
                        var outputMapCS = (XtCoordinateSystemParameter)parameters[XtExtractMapGPTool.DataFrameCS];
                        // An empty coordinate-system parameter gives null, which skips both the
                        // unknown-type error and the raster check.
                        var coordinateSystem = outputMapCS.IsEmpty ? null : outputMapCS.CoordinateSystem;
                        if (coordinateSystem?.SpatialReferenceType == XtSpatialReferenceType.XtSpatialReferenceTypeUnknown)
                        {
                            result.AddError(Properties.Resources.LocalizedString212, XtErrorType.DataIssue);
                        }

                        if (coordinateSystem == null) break;
                        // Any stops at the first raster layer whose spatial reference fails
                        // IsRasterCSValid. At most one warning is added, whatever the number of
                        // such layers.
                        if (GetInputLayers(parameters, GetMap(parameters)).AllLayers.OfType<IRasterLayer>()
                            .Select(rasterLayer => ((IDataLayer2)rasterLayer).DataSourceName.Open() as IGeoDataset)
                            .Any(geoDataset => !geoDataset.SpatialReference.IsRasterCSValid()))
                        {
                            result.AddWarning(Properties.Resources.Text18, XtWarningType.DataIssue);
                        }

                        break;
                    }
            }
            // Cases that break out of the switch reach this point and return the result with
            // whatever messages they added.
            return result;
        }
    }
}
