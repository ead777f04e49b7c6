/*
 * Builds the ordered parameter list for the map extraction tool: a map document and its data
 * frames, the extraction source type and layers, an extraction boundary with its extent and
 * polygon-layer inputs, an output .3dd file and workspace, an optional coordinate system, boolean
 * options, and a text and a collection value. Parameters are tied together through AddDependency
 * calls. The sequence of parameters.Add calls fixes each parameter's position in the returned
 * list, which does not always match the order in which the objects are created. The clip and
 * drop-empty-layers defaults come from the extraction configuration.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;

// ReSharper disable once CheckNamespace

namespace SoldeVik.IxdaVan.Tools
{
    public sealed partial class XtExtractMapMainTool : XtBaseTool
    {
        #region Overridden members

        public override IXtParameters ConstructParameters()
        {
            // Config values are read once and supply only the initial values of the clip and
            // drop-empty-layers options further down.
            var configParams = ExtractMapConfigHelper.CreateConfigParams();
            var parameters = new XtParameters();

            var parGeneralMapDoc = new XtFileParameter(Name, Resources.xt_extract_Par_GeneralMapDocument_DE, XtParameterType.Optional, XtParameterDirection.Input);
            // The map document input is typed directly on its underlying GP parameter: the domain
            // is cleared, then the data type and an empty value are set to map document types.
            parGeneralMapDoc.GpParameter.Domain = null;
            parGeneralMapDoc.GpParameter.DataType = new DEMapDocumentTypeClass();
            parGeneralMapDoc.GpParameter.GpValue = new DEMapDocumentClass();
            var parGeneralDataFrames = new XtCollectionParameter(Name, Resources.xt_extract_Par_GeneralDataFrames_DE, XtParameterType.Required, XtParameterDirection.Input);
            parameters.Add(parGeneralMapDoc);
            parameters.Add(parGeneralDataFrames);

            var parExtractionSourceType = new XtEnumValueParameter<ExtractionSourceType>(Name, Resources.xt_extract_Par_ExtractionSourceType_DE, XtParameterType.Required, XtParameterDirection.Input, null);
            parameters.Add(parExtractionSourceType);
            // The layer selection depends on the map document, the data frames and the source
            // type, so it is linked to all three.
            var parGpMultiLayer = new XtMultiLayerParameter(Name, Resources.xt_extract_Par_MultiLayerParameter_DE, XtParameterType.Required, XtParameterDirection.Input);
            parGpMultiLayer.AddDependency(parGeneralMapDoc, false);
            parGpMultiLayer.AddDependency(parGeneralDataFrames, false);
            parGpMultiLayer.AddDependency(parExtractionSourceType, false);
            parGpMultiLayer.AddDependency(parExtractionSourceType, true);
            parameters.Add(parGpMultiLayer);

            var parExtractBoundary = new XtEnumValueParameter<ExtractionBoundaries>(Name, Resources.xt_extract_Par_ExtractBoundary_DE, XtParameterType.Required, XtParameterDirection.Input, null);
            // Copying the property into a local means the delegate uses the graphics availability
            // as it was when parameters were built, not a later value.
            var isGraphicsAvailable = IsGraphicsAvailable;
            // The predicate rejects only View, and only when graphics are unavailable; for
            // example, with isGraphicsAvailable false, View is filtered out while LayeredDataFrame
            // and every other value pass.
            parExtractBoundary.ReInitialize(delegate (ExtractionBoundaries type)
            {
                return type != ExtractionBoundaries.View || isGraphicsAvailable;
            }, ExtractionBoundaries.LayeredDataFrame);
            parameters.Add(parExtractBoundary);

            // The extent and the polygon feature layer both depend on the chosen boundary.
            var parExtent = new XtExtentParameter(Name, Resources.xt_extract_Par_Extent, XtParameterType.Required, XtParameterDirection.Input);
            parExtent.AddDependency(parExtractBoundary, true);
            parameters.Add(parExtent);
            // Only polygon feature layers are accepted as the extraction outline.
            var parFeatureLayer = new XtFeatureLayerParameter(Name, Resources.xt_extract_Par_ExtractFeatureExtent_DE, XtParameterType.Required, XtParameterDirection.Input)
                                      {
                                          SupportedGeometryTypes = XtGeometryType.Polygon
                                      };
            parFeatureLayer.AddDependency(parExtractBoundary, true);
            parameters.Add(parFeatureLayer);

            // The output file uses the .3dd extension, offered through a .3dd filter plus an
            // all-files filter.
            var parGeneralGlobeFolder = new XtFileParameter(Name, Resources.xt_extract_Par_GeneralGlobeFilesFolder_DE, XtParameterType.Required, XtParameterDirection.Output)
                                            {
                                                AppendAllFilesFilter = true,
                                                DesiredExtension = ".3dd"
                                            };
            parGeneralGlobeFolder.AddFilter(Resources.ResourceText27, ".3dd");
            parGeneralGlobeFolder.AddDependency(parGeneralMapDoc, true);
            // The output file is given the same map document domain, data type and value settings
            // as the input document.
            parGeneralGlobeFolder.GpParameter.Domain = null;
            parGeneralGlobeFolder.GpParameter.DataType = new DEMapDocumentTypeClass();
            parGeneralGlobeFolder.GpParameter.GpValue = new DEMapDocumentClass();
            parameters.Add(parGeneralGlobeFolder);
            // The output workspace depends on the output file.
            var parGeneralGlobeWorkspace = new XtWorkspaceParameter(Name, Resources.xt_extract_Par_GeneralGlobeWorkspace_DE, XtParameterType.Required, XtParameterDirection.Output, false, true);
            parGeneralGlobeWorkspace.AddDependency(parGeneralGlobeFolder, true);
            // The workspace's data type is replaced by a composite type holding only the workspace
            // type, and its value starts as an empty workspace object.
            var gpParameterEdit = parGeneralGlobeWorkspace.GpParameter.GpParameter as IGPParameterEdit3;
            var compositeDataType = new GPCompositeDataTypeClass();
            compositeDataType.AddDataType(new DEWorkspaceTypeClass());
            gpParameterEdit.DataType = compositeDataType;
            gpParameterEdit.Value = new DEWorkspaceClass();
            parameters.Add(parGeneralGlobeWorkspace);

            var parGeneralCs = new XtCoordinateSystemParameter(Name, Resources.xt_extract_Par_GeneralCoordinateSystem_DE, XtParameterType.Optional, XtParameterDirection.Input);
            parameters.Add(parGeneralCs);

            var parGeneralClip = new XtBooleanValueParameter(Name, Resources.xt_extract_Par_GeneralClipFeatures_DE,
                XtParameterType.Optional, XtParameterDirection.Input) { Value = configParams.IsClipFeatures };
            var parGeneralDropEmptyLayers = new XtBooleanValueParameter(Name, Resources.xt_extract_Par_GeneralDropEmptyLayers_DE, XtParameterType.Optional, XtParameterDirection.Input)
            {
                Value = configParams.IsDropEmptyLayers
            };
            // Include-tables and the three write options are created here with no explicit value;
            // the write options are added at the end of the list.
            var parGeneralIncludeTables = new XtBooleanValueParameter(Name, Resources.xt_extract_Par_GeneralIncludeTables_DE, XtParameterType.Optional, XtParameterDirection.Input);
            // Keep-lockfiles is created disabled with ForceValidate set.
            var parGeneralKeepLockfiles = new XtBooleanValueParameter(Name, Resources.xt_extract_Par_KeepLockFiles_DE, XtParameterType.Optional, XtParameterDirection.Input) { ForceValidate = true, Enabled = false };
            var parGeneralWriteExtractionInfo = new XtBooleanValueParameter(Name, Resources.xt_extract_Par_GeneralWriteExtractionInfo_DE, XtParameterType.Optional, XtParameterDirection.Input);
            var parGeneralWriteChangeLog = new XtBooleanValueParameter(Name, Resources.xt_extract_Par_GeneralWriteChangeLog_DE, XtParameterType.Optional, XtParameterDirection.Input);
            var parGeneralWriteIndexInformation = new XtBooleanValueParameter(Name, Resources.xt_extract_Par_GeneralWriteIndexInformation_DE, XtParameterType.Optional, XtParameterDirection.Input);
            parameters.Add(parGeneralClip);
            parameters.Add(parGeneralDropEmptyLayers);
            parameters.Add(parGeneralIncludeTables);
            // Because Enabled was set to false in the initializer just above, this branch runs
            // here and keeps-lockfiles starts as false.
            if (!parGeneralKeepLockfiles.Enabled)
            {
                parGeneralKeepLockfiles.Value = false;
            }
            parameters.Add(parGeneralKeepLockfiles);

            // The required text and collection parameters come before the three write options in
            // the returned list.
            var parGeneralText = new XtStringValueParameter(Name, Resources.xt_extract_Par_GeneralText_DE, XtParameterType.Required, XtParameterDirection.Input, null);
            parameters.Add(parGeneralText);
            var parGeneralCollection = new XtCollectionParameter(Name, Resources.xt_extract_Par_GeneralCollection_DE, XtParameterType.Required, XtParameterDirection.Input);
            parameters.Add(parGeneralCollection);
            parameters.Add(parGeneralWriteExtractionInfo);
            parameters.Add(parGeneralWriteChangeLog);
            parameters.Add(parGeneralWriteIndexInformation);
            return parameters;
        }

        #endregion Overridden members
    }
}
