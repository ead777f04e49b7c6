namespace IxdaVan
{
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.DataSourcesRaster;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.Framework;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using SoldeVik.Common;
    using SoldeVik.IxdaVan.Logging;
    using BriteTra.ExtractMap;
    using BriteTra.Resources;
    using Localization2 = SoldeVik.Utils.AL;
    using ExtractionAreaType = SoldeVik.Utils.Configurator.Configs.ExtractionAreaType;

    /// <summary>
    /// Provides the data generalization capabilities for building an extract map from a reference map (MXD) datasets.
    /// </summary>
    internal class ExtractionLayerBuilder : LayerExtractBase
    {
        /// <summary>
        /// Initializes a new instance of the ExtractionLayerBuilder class.
        /// </summary>
        /// <param name="layer">An ESRI layer, which specifies the mosaic layer that will provide the source data to extract a map and generalize it.</param>
        /// <param name="model">A <see cref="ExtractMapModel">ExtractMapModel</see> class, which represents the extract map model used to extract a map and generalize it.</param>
        /// <param name="application">An ESRI application object, which defines the current application object that will be used to extract a map and generalize it.</param>
        /// <param name="workspace">An ESRI workspace object, which defines the current workspace that will store the extracted map datasets.</param>
        /// <param name="trackCancel">An ESRI interface that contains track cancel properties used to extract a map and generalize it.</param>
        public ExtractionLayerBuilder(ILayer layer, ExtractMapModel model, IApplication application, IWorkspace workspace, ITrackCancel trackCancel)
            : base(layer, model, application, workspace, trackCancel)
        {
        }

        /// <summary>
        /// Extracts the raster dataset of the current reference layer into the output workspace using the provided information and specified parameters.
        /// </summary>
        /// <param name="pName">A string, which specifies the name of the extracted raster dataset.</param>
        /// <param name="pWorkspace">An ESRI workspace object, which specifies the workspace that will store the extracted raster dataset.</param>
        /// <returns>An ESRI mosaic layer object that was extracted from the current reference layer.</returns>
        public override ILayer ResolveOutputTarget(out string pName, out IWorkspace pWorkspace)
        {
            pName = string.Empty;

            pWorkspace = null;

            // Check the input workspace, this extraction method only works with geodatabase workspaces.
            if (!Localization2.WorkspaceExtensions.IsGdbWorkspace(Workspace) && !Localization2.WorkspaceExtensions.IsSdeWorkspace(Workspace))
                return null;

            IDataset s_idataset = sourceLayer as IDataset;

            // Get the mosaic dataset's name to use it as the default output name.
            string s_name = Path.GetFileNameWithoutExtension((sourceLayer as IMosaicLayer).FilePath);

            // Get the workspace that will store the extracted raster dataset.
            IWorkspace pRasterWorkspace = GetRasterWorkspace(s_name);

            // Get the raster dataset of the source layer.
            IRasterDataset pRasterDataset = ((IDataLayer2)sourceLayer).DataSourceName.Open() as IRasterDataset;

            // Determine if the source raster dataset has any valid spatial reference.
            if (!Localization2.Rasters.IsRasterCSValid((pRasterDataset as IGeoDataset).SpatialReference))
                return null;

            ILayer result;

            try
            {
                IRasterDataset output_raster = null;
                ISaveAs pSaveAs = (ISaveAs)pRasterDataset;

                // Combine the dataset name with the name of its source workspace.
                string sourceWorkspaceName = Path.GetFileNameWithoutExtension(((IDataset)((IDataset)pRasterDataset).Workspace).Name);
                s_name = string.Format(StringLookup.Decrypt("", 59734), s_name, sourceWorkspaceName);

                // Make the dataset name valid and unique in the output workspace.
                s_name = Localization2.DatasetUtils.CorrectDatasetName(pRasterWorkspace, s_name, true);

                // Delete any mosaic dataset with the same name that could be already present.
                DeleteMosaicDS(s_name, pRasterWorkspace);

                // Update the map name with the dataset's name to avoid any dataset name conflicts.
                pName = s_name;

                // Return the current raster workspace to use it as the output workspace.
                pWorkspace = pRasterWorkspace;

                string format = pRasterDataset.Format;

                if (Workspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
                {
                    output_raster = SaveAsDefaultFormat(pSaveAs, pRasterWorkspace, s_name);
                }
                else
                {
                    try
                    {
                        if (Localization2.WorkspaceExtensions.IsFileGdbWorkspace(pRasterWorkspace))
                            SetAutoCalcStatistics(pSaveAs);

                        output_raster = (IRasterDataset)pSaveAs.SaveAs(s_name, pRasterWorkspace, format);
                    }
                    catch
                    {
                        // Fall back to the default raster format.
                        output_raster = SaveAsDefaultFormat(pSaveAs, pRasterWorkspace, s_name);
                    }
                }

                // Create the output layer from the extracted mosaic dataset.
                IMosaicLayer output_layer = new MosaicLayerClass();
                output_layer.CreateFromMosaicDataset(output_raster as IMosaicDataset);

                // Determine if the source layer has a definition expression, if so correct its field names for the output workspace.
                ITableDefinition pTable;
                if ((pTable = sourceLayer as ITableDefinition) != null)
                {
                    if (string.IsNullOrEmpty(pTable.DefinitionExpression) == false)
                    {
                        ISQLSyntax pSQ = s_idataset.Workspace as ISQLSyntax;
                        ISQLSyntax pSQL2 = (ISQLSyntax)Workspace;

                        // correct the source layer definition expression
                        List<FieldCorrection> lstFldCorrect = new List<FieldCorrection>();
                        (output_layer as ITableDefinition).DefinitionExpression = FieldExtensions.ApplyFieldCorrections(pSQ,
                                                        pSQL2, pTable.DefinitionExpression, lstFldCorrect, true);
                    }
                }

                IMosaicLayer mosaic_layer = sourceLayer as IMosaicLayer;

                (output_layer as ITableDefinition).DefinitionExpression = (sourceLayer as ITableDefinition).DefinitionExpression;

                // Copy the layer properties of the source layer to the output layer.
                SetMosaicLayerTableDefinitionSettings(sourceLayer, output_layer as ILayer);

                // Copy the time settings of the source layer to the output layer.
                SetMosaicTimeTableDefinitionSettings(sourceLayer as ITimeTableDefinition, output_layer as ITimeTableDefinition);

                // Copy the settings of the Boundary layer.
                SetMosaicAssembliedTable(mosaic_layer.BoundaryLayer, output_layer.BoundaryLayer);
                output_layer.BoundaryLayer.DisplayField = mosaic_layer.BoundaryLayer.DisplayField;

                // Copy the settings of the Footprint layer.
                SetMosaicAssembliedTable(mosaic_layer.FootprintLayer, output_layer.FootprintLayer);
                output_layer.FootprintLayer.DisplayField = mosaic_layer.FootprintLayer.DisplayField;

                // Copy the settings of the Seamline layer.
                SetMosaicAssembliedTable((sourceLayer as IMosaicLayer).SeamlineLayer, output_layer.SeamlineLayer);

                // Determine if the source mosaic layer has any preview layer, this is an optional layer.
                IImageServerLayer previewLayer = (sourceLayer as IMosaicLayer).PreviewLayer;
                if (previewLayer != null)
                {
                    // Overwrite the default preview layer properties with the one used in the source layer.
                    SetMosaicLayerTableDefinitionSettings((ILayer)previewLayer, (ILayer)output_layer.PreviewLayer);
                    output_layer.PreviewLayer.Compression = previewLayer.Compression;
                    output_layer.PreviewLayer.CompressionQuality = previewLayer.CompressionQuality;
                }

                // Clipping and clean up
                if (Model.ExtractionArea != ExtractionAreaType.MinimumBoundingRectangle)
                {
                    // Project the extraction selection boundary to the source layer coordinate system.
                    IGeometry geomtry = Localization2.GeometryUtils.CloneAndProject<IGeometry>(Model.BoundaryGeometry, ((IGeoDataset)sourceLayer).SpatialReference);
                    // Clip mosaic dataset to extraction selection boundary.
                    ClipExtractedMosaicDatasetByGeometry(output_raster, geomtry);
                }

                // Copy the metadata information from the source dataset to the output dataset.
                Utilities2.CopyMetadata((IMetadata)s_idataset.FullName, ((IDataset)output_raster).FullName as IMetadata);

                // Set the source layer name to the extracted layer.
                (output_layer as ILayer).Name = sourceLayer.Name;

                result = output_layer as ILayer;
            }
            catch (System.Exception)
            {
                result = null;
            }

            return result;
        }

        private static IRasterDataset SaveAsDefaultFormat(ISaveAs pSaveAs, IWorkspace pRasterWorkspace, string s_name)
        {
            string format = StringLookup.Decrypt("", 62358);

            if (!pSaveAs.CanSaveAs(format))
                return null;

            // Delete any raster dataset with the same name and format type that could be already present.
            Localization2.Rasters.DeleteRasterDatasetIfExist(pRasterWorkspace, s_name, format);

            if (pRasterWorkspace.Type == esriWorkspaceType.esriFileSystemWorkspace && !Path.HasExtension(s_name))
                s_name += Localization2.Rasters.mapFormatToExt[format];

            return (IRasterDataset)pSaveAs.SaveAs(s_name, pRasterWorkspace, format);
        }

        private static void SetMosaicTimeTableDefinitionSettings(ITimeTableDefinition pMnd, ITimeTableDefinition  helper)
        {
            // validate source value required to process.
            if (pMnd != null && helper != null)
            {
                try
                {
                    // Assign the source time values to the helper object.
                    helper.CustomTimeExtent = pMnd.CustomTimeExtent;
                    helper.EndTimeFieldName = pMnd.EndTimeFieldName;
                    helper.StartTimeFieldName = pMnd.StartTimeFieldName;
                    helper.TimeReference = pMnd.TimeReference;
                    helper.TimeValueFormat = pMnd.TimeValueFormat;
                    helper.TrackIDFieldName = pMnd.TrackIDFieldName;

                    ITimeDataDisplay setting = pMnd as ITimeDataDisplay;
                    
                    // Assign the time display settings to the helper object.
                    (helper as ITimeDataDisplay).TimeDataCumulative = setting.TimeDataCumulative;
                    (helper as ITimeDataDisplay).TimeInterval = setting.TimeInterval;
                    (helper as ITimeDataDisplay).TimeIntervalUnits = setting.TimeIntervalUnits;
                    (helper as ITimeDataDisplay).TimeOffset = setting.TimeOffset;
                    (helper as ITimeDataDisplay).TimeOffsetUnits = setting.TimeOffsetUnits;

                    (helper as ITimeData).UseTime = (pMnd as ITimeData).UseTime;
                }
                catch { }
            }
        }

        private static void SetMosaicAssembliedTable(IFeatureLayer pAssTable, IFeatureLayer helper)
        {
            // validate source value required to process.
            if (pAssTable != null && helper != null)
            {
                try
                {
                    LayerPropertyRegistry registry = LayerPropertyRegistry.Instance;

                    // capture all the layer properties of the source table.
                    registry.CopyAllLayerProperties(pAssTable);

                    HandlerCollection handlers = LayerPropertyRegistry.Instance.ClipboardContent;

                    // verify that the captured properties are available to use
                    if (handlers != null && handlers.Count > 0)
                    {
                        // update the target table using the captured properties.
                        ApplyLayerProperties(helper, handlers);
                    }

                }
                catch { }
            }
        }

        private static void ApplyLayerProperties(ILayer layer, HandlerCollection handlers)
        {
            foreach (LayerPropertiesTool tool in handlers)
            {
                try
                {
                    if (tool.IsLayerSupported(layer as IDisplayTable))
                        tool.Apply(layer as IDisplayTable);
                }
                catch { }
            }
        }

        private static void SetMosaicLayerTableDefinitionSettings(ILayer source, ILayer helper)
        {
            // verify that all the layers are valid
            if (source == null || helper == null)
                return;

            try
            { 
                // find the property tools that can read the current layer.
                List<LayerPropertiesTool> tools = new List<LayerPropertiesTool>(LayerPropertyRegistry.LayerProperties.Where(tool => tool.CanRead(source as IDisplayTable)));

                // capture the layer properties of the source layer.
                LayerPropertyRegistry.Instance.CopyLayerPropertyList(tools, source as IDisplayTable);

                HandlerCollection handlers = LayerPropertyRegistry.Instance.ClipboardContent;

                // apply the captured properties to the target layer.
                if (handlers != null && handlers.Count > 0)
                    ApplyLayerProperties(helper, handlers);
            }
            catch { }
        }

        #region Footprint & Raster clipping

        private static void ClipExtractedMosaicDatasetByGeometry(IRasterDataset pRasterDataset, IGeometry clipGeom)
        {
            // Startup and default properties for current method
            IMosaicDataset pMosaicDataset = pRasterDataset as IMosaicDataset;
            IFeatureClass pBoundaryFeatureClass = pMosaicDataset.Boundary;
            IFeatureCursor pFootprintCls = null;
            IFeatureCursor pFeatureCursor = null;
            IFeatureCursor pBoundaryInsertFeatureCursor = null;
            IPolygon geomPoly = null;

            try
            { 
                geomPoly = RasterCatalogHelpers.EnvelopeToPolygon(clipGeom);

                // Delete all feature boundaries within the boundary feature class.
                pFeatureCursor = pBoundaryFeatureClass.Update(null, false);
            
                if (pFeatureCursor != null)
                {
                    while (pFeatureCursor.NextFeature() != null)
                        pFeatureCursor.DeleteFeature();
                }

                // Add a new feature boundary from the clip geometry which is now the boundary geometry.
                pBoundaryInsertFeatureCursor = pBoundaryFeatureClass.Insert(false);
                IFeatureBuffer pBoundaryFeatureBuffer = pBoundaryFeatureClass.CreateFeatureBuffer();
                pBoundaryFeatureBuffer.Shape = geomPoly;
                pBoundaryInsertFeatureCursor.InsertFeature(pBoundaryFeatureBuffer);

                // Get the feature class manager for the boundary.
                IFeatureClassManage pFCManage = pBoundaryFeatureClass as IFeatureClassManage;
            
                // Update the boundary feature class extent if necessary.
                if (pFCManage != null)
                    pFCManage.UpdateExtent();

                // Refreshing the mosaic dataset notifies all interested parties of the update, including the mosaic viewer and any raster functions.
                (pMosaicDataset as IRasterDataset3).Refresh();
            }
            catch (System.Exception) { /* Ignore any boundary clipping */ }
            finally
            {
                // Release any COM reference
                if (pFeatureCursor != null) Marshal.ReleaseComObject(pFeatureCursor);
                if (pBoundaryInsertFeatureCursor != null) Marshal.ReleaseComObject(pBoundaryInsertFeatureCursor);
            }

            // Startup the target layer opeations
            try
            { 
                MosaicLayerClass layerMosaic = new MosaicLayerClass();
                (layerMosaic as IMosaicLayer).CreateFromMosaicDataset(pMosaicDataset);

                // Get the footprint cursor from the resultant layer.
                pFootprintCls = (layerMosaic as IMosaicLayer).FootprintLayer.FeatureClass.Update(null, false);

                // Clip all the footprint features to the selected clip polygon.
                if (pFootprintCls != null)
                { 
                    IFeature pFootprintFeature;
            
                    while ((pFootprintFeature = pFootprintCls.NextFeature()) != null)
                    {
                        ITopologicalOperator topoFootprint = pFootprintFeature.Shape as ITopologicalOperator;
                        IGeometry pIntersectedGeom = topoFootprint.Intersect(geomPoly, esriGeometryDimension.esriGeometry2Dimension);

                        // Update the footprint shape and then the Footprint feature class.
                        pFootprintFeature.Shape = pIntersectedGeom;
                        pFootprintCls.UpdateFeature(pFootprintFeature);
                    }
                }                
            }
            catch (System.Exception) { /* Ignore any footprint clipping */ }
            finally
            {
                // Release any COM reference.
                if (pFootprintCls != null) Marshal.ReleaseComObject(pFootprintCls);
            }
        }

        private static void SetAutoCalcStatistics(ISaveAs target_dataset)
        {
            // Recalculate the statistics of all the raster bands of the dataset.
            try
            {
                IRasterBandCollection pBandCol = (IRasterBandCollection)target_dataset;

                for (int count = 0, totcount = pBandCol.Count; count < totcount; count++)
                    pBandCol.Item(count).Statistics.Recalculate();
            }
            catch { }
        }

        #endregion

        private static void DeleteMosaicDS(string mdsname, IWorkspace workspace)
        {
            // Try to get the input mosaic dataset
            IDataset inputMd = ArcGisExtensions.FindDataset(workspace, mdsname, esriDatasetType.esriDTMosaicDataset);

            try
            {
                // Verify that the current dataset is valid to process.
                if (inputMd != null)
                {
                    IMosaicDataset pmds = inputMd as IMosaicDataset;

                    // Startup all the required values
                    IMosaicDatasetOperation2 pMDOperation = pmds as IMosaicDatasetOperation2;
                    IDeleteMosaicDatasetParameters pParams = new DeleteMosaicDatasetParametersClass();
                    pParams.DeleteOverviewImages = true;
                    pParams.DeleteItemCache = true;

                    // Execute the delete operation
                    pMDOperation.DeleteMosaicDataset(pParams, null);

                    // Refreshing the mosaic dataset notifies all interested parties of the update, including the mosaic viewer and any raster functions.
                    (pmds as IRasterDataset3).Refresh();
                }
            }
            catch { /* Ignore any mosaic dataset delete */ }
            finally
            {
                // Release any COM object
                if (inputMd != null) Marshal.ReleaseComObject(inputMd);
            }
        }

        private IWorkspace GetRasterWorkspace(string mdsname)
        {
            IWorkspace workspace = Workspace;

            // A file system workspace is replaced by a new raster workspace.
            if (workspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
                workspace = (IWorkspace)GetRasterWorkspace(GetOutputPath(string.Empty), ArcGisExtensions.GetFileName(mdsname, false));

            return workspace;
        }

        private IRasterWorkspace2 GetRasterWorkspace(string parentPath, string fgdbPath)
        {
            // Create the raster workspace in the parent folder.
            IName workspaceName = Localization2.WorkspaceExtensions.GetRasterWorkspaceFactory().Create(parentPath, fgdbPath, null, (Application != null) ? Application.hWnd : 0) as IName;

            if (workspaceName == null)
                return null;

            // Return the current workspace even if the workspace have been just open.
            return (IRasterWorkspace2)workspaceName.Open();
        }

        private string GetOutputPath(string name)
        {
            string baseName = name;
            string outputName = name;

            // Shorten long names for the output format that limits the table name length.
            if (Model.OutputFormat == Localization2.GxTableType.PersonalGeodatabase && baseName.Length > 45)
                outputName = baseName = baseName.Substring(0, 41);

            // Add a numeric suffix until the name is unique in the output workspace.
            int index = 0;
            while (ArcGisExtensions.FindDatasetName(Workspace, outputName, esriDatasetType.esriDTAny) != null)
            {
                if (Model.OutputFormat == Localization2.GxTableType.PersonalGeodatabase && baseName.Length > 41)
                    baseName = baseName.Substring(0, 41);

                outputName = string.Concat(baseName, StringLookup.Decrypt("", 59748), index.ToString(CultureInfo.InvariantCulture));
                index++;
            }

            if (Model.OutputFormat != Localization2.GxTableType.Shapefile)
            {
                string correctedName;
                esriTableNameErrorType errorType;

                // Validate the output table name and ask the user to accept the corrected one.
                if (!Localization2.TableUtils.CheckOutputTableName(outputName, Workspace, out correctedName, out errorType))
                {
                    string message = string.Format(Resource.ExtrMapInvalidOutputTableName, outputName, TableNameErrorMessages.GetTableNameErrorMessage(errorType), correctedName);
                    Logger.Info(StringLookup.Decrypt("", 59972), new object[] { outputName, correctedName });

                    if (!Model.SilentExtraction && MessageBox.Show(string.Concat(message, Environment.NewLine, Environment.NewLine, Resource.AcceptChanges), Resource.IxdaVanName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        throw new UserCancelException();

                    outputName = correctedName;
                }
            }

            string path = Workspace.PathName;

            if (string.IsNullOrEmpty(path) || path[path.Length - 1] != Path.DirectorySeparatorChar)
                path = string.Concat(path, Path.DirectorySeparatorChar.ToString());

            return string.Concat(path, outputName);
        }
    }
}
