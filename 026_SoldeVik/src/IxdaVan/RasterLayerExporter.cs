/*
 * Exports a raster layer into the output workspace and returns a layer that points at the exported
 * copy. ResolveOutputTarget picks or creates the output workspace, then either reuses a dataset
 * already exported from the same source path through a static cache shared by every instance, or
 * calls ExportRaster. It then copies metadata, builds the output layer and computes statistics
 * when the target is a file geodatabase. ExportRaster derives a unique name, clips to the model's
 * boundary when asked, reprojects if configured, and saves in the input's format. If that fails it
 * falls back to another format, or uses a conversion operation when the input format cannot be
 * saved at all.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security;

using SoldeVik.IxdaVan.Core.Utilities;

using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
	#region Basic Classes

	internal class RasterLayerExporter : LayerExtractBase
	{
		/// <summary>
		/// Exposes the static cache, keyed by the source layer's full data source path, so a source
		/// exported once is reused by later exporters.
		/// </summary>
		public static IDictionary<string, IRasterDataset> CachedRasters {
			get {
				return rasterCache;
			}
		}

		// instance constructor
		public RasterLayerExporter(ESRI.ArcGIS.Carto.ILayer rasterLayer, BriteTra.ExtractMap.ExtractMapModel configs, ESRI.ArcGIS.Framework.IApplication application, ESRI.ArcGIS.Geodatabase.IWorkspace outputWorkspace, ESRI.ArcGIS.esriSystem.ITrackCancel cancel)
			: base(rasterLayer, configs, application, outputWorkspace, cancel)
		{
		}

		/// <summary>
		/// Returns null, with an empty name and null workspace, when the source is not a raster
		/// layer. On a cache hit extractedName stays empty, because only ExportRaster fills it.
		/// </summary>
		public override ESRI.ArcGIS.Carto.ILayer ResolveOutputTarget(out string extractedName, out ESRI.ArcGIS.Geodatabase.IWorkspace extractedWorkspace)
		{
			extractedName = String.Empty;
			extractedWorkspace = null;

			ESRI.ArcGIS.Carto.IRasterLayer rasterLayer = sourceLayer as ESRI.ArcGIS.Carto.IRasterLayer;
			if (rasterLayer == null)
				return null;

			ESRI.ArcGIS.Geodatabase.IDataset dataset = sourceLayer as ESRI.ArcGIS.Geodatabase.IDataset;

			ESRI.ArcGIS.Geodatabase.IRasterDataset extractedDataset;

			// The output workspace is resolved before the cache lookup, so it is created even when
			// the cached dataset is reused.
			extractedWorkspace = CreateOutputRasterWorkspace(dataset);

			var inputPath = XtGpUtilities.GetDataSourceFullPath(rasterLayer as ESRI.ArcGIS.Carto.IDataLayer);
			if (CachedRasters.ContainsKey(inputPath))
			{
				extractedDataset = CachedRasters[inputPath];
			}
			else
			{
				extractedDataset = ExportRaster(ref extractedName, rasterLayer, extractedWorkspace);
				CachedRasters[inputPath] = extractedDataset;
			}

            Utilities2.CopyMetadata((ESRI.ArcGIS.Geodatabase.IMetadata)dataset.FullName, ((ESRI.ArcGIS.Geodatabase.IDataset)extractedDataset).FullName as ESRI.ArcGIS.Geodatabase.IMetadata);

			ESRI.ArcGIS.Carto.IRasterLayer raster = null;
			// Image server layers get a new layer built from the exported dataset. Other layers
			// are cloned through their persist stream, so their properties carry over, and are
			// then pointed at the exported dataset under the source layer's name.
			if (sourceLayer is ESRI.ArcGIS.Carto.IImageServerLayer)
			{
				raster = new ESRI.ArcGIS.Carto.RasterLayerClass();
				raster.CreateFromDataset(extractedDataset);
			}
			else
			{
				raster = ArcGisExtensions.CopyPersistStream((ESRI.ArcGIS.esriSystem.IPersistStream)rasterLayer) as ESRI.ArcGIS.Carto.IRasterLayer;
				((ESRI.ArcGIS.Carto.IDataLayer2)raster).DataSourceName = ((ESRI.ArcGIS.Geodatabase.IDataset)extractedDataset).FullName;
				raster.Name = rasterLayer.Name;
			}

			// Statistics and histograms are only computed for file geodatabase output.
			if (SoldeVik.Utils.AL.WorkspaceExtensions.IsFileGdbWorkspace(extractedWorkspace))
				ComputeStatistics(extractedDataset as ESRI.ArcGIS.Geodatabase.ISaveAs);

			return raster;
		}

		/// <summary>
		/// Builds the output name, writes it back through extractedName, and returns the saved
		/// dataset. Returns null when the input's coordinate system fails IsRasterCSValid.
		/// </summary>
		ESRI.ArcGIS.Geodatabase.IRasterDataset ExportRaster(ref string extractedName, ESRI.ArcGIS.Carto.IRasterLayer layer, ESRI.ArcGIS.Geodatabase.IWorkspace workspace)
		{
			ESRI.ArcGIS.Geodatabase.IRasterDataset extractedDataset = null;
			var raster = (ESRI.ArcGIS.Geodatabase.IRaster)(layer.Raster);

			var dataSourceTable = ((ESRI.ArcGIS.Geodatabase.IDataset)layer).BrowseName;
			var sqlSyntax = ((((ESRI.ArcGIS.Geodatabase.IDataset)layer).Workspace as ESRI.ArcGIS.Geodatabase.ISQLSyntax));
			// In SQL-capable workspaces, ParseTableName splits a qualified name, and only the
			// table part is kept as the base name.
			if (sqlSyntax != null)
			{
				string uniqueOwnerName;
				string uniqueBaseFeatureClassName;
				string uniqueFeatureClassName;
				sqlSyntax.ParseTableName(dataSourceTable, out uniqueOwnerName, out uniqueBaseFeatureClassName, out uniqueFeatureClassName);

				dataSourceTable = uniqueFeatureClassName;
			}

			var inputDataset = ((ESRI.ArcGIS.Carto.IDataLayer2)layer).DataSourceName.Open() as ESRI.ArcGIS.Geodatabase.IRasterDataset;
			if (SoldeVik.Utils.AL.Rasters.IsRasterCSValid((inputDataset as ESRI.ArcGIS.Geodatabase.IGeoDataset).SpatialReference) == false)
				return null;

			// Only two-part names are rewritten. For example, images.gdb\dem becomes images\dem
			// because the parent folder's extension is dropped.
			if (dataSourceTable.Contains(System.IO.Path.DirectorySeparatorChar))
			{
				var splitData = dataSourceTable.Split(System.IO.Path.DirectorySeparatorChar);
				if (splitData.Length == 2)
				{
					var parentFolderName = splitData[0];
					if (System.IO.Path.HasExtension(parentFolderName) == true)
					{
						dataSourceTable = string.Join(System.IO.Path.DirectorySeparatorChar.ToString(), 
							System.IO.Path.GetFileNameWithoutExtension(parentFolderName), 
							splitData[1]);
					}
				}
			}

			// A file extension on the name itself is removed, so dem.tif becomes dem.
			if (System.IO.Path.HasExtension(dataSourceTable) == true)
			{
				dataSourceTable = System.IO.Path.GetFileNameWithoutExtension(dataSourceTable);
			}

			extractedName = dataSourceTable;

			// In workspaces other than plain folders, a name starting with a digit, such as
			// 1990dem, gets a fixed prefix in front.
			if (workspace.Type != esriWorkspaceType.esriFileSystemWorkspace)
			{
				if (Char.IsDigit(extractedName[0]) == true)
					extractedName = StringLookup.Decrypt("", 57473) + extractedName;
			}

			extractedName = SoldeVik.Utils.AL.Rasters.CorrectRasterDatasetName(workspace, extractedName);
			// The name is first adjusted to the workspace's raster naming rules and then made
			// unique through the base class.
			extractedName = this.MakeUniqueTableName(extractedName);

			var gpGeometry = Model.BoundaryGeometry;
			// The boundary is projected into the layer's spatial reference. With no boundary,
			// extent stays null and nothing below sets an extent.
			var extent = (gpGeometry == null) ? null : SoldeVik.Utils.AL.GeometryUtils.CloneAndProject(gpGeometry, ((ESRI.ArcGIS.Geodatabase.IGeoDataset)layer).SpatialReference);

			// For image server layers, the service raster is limited to the extent and saved into
			// a new scratch file geodatabase. That local copy replaces inputDataset for all later
			// steps.
			if (layer is ESRI.ArcGIS.Carto.IImageServerLayer)
			{
				var isLayer = layer as ESRI.ArcGIS.Carto.IImageServerLayer;
				var isRaster = isLayer.Raster;

				var rasterProps = (ESRI.ArcGIS.DataSourcesRaster.IRasterProps)isRaster;
				if (extent != null)
					rasterProps.Extent = extent.Envelope;
				rasterProps.Width = 0;
				rasterProps.Height = 0;
				var scratchFGDB = SoldeVik.Utils.AL.WorkspaceExtensions.GetFileGdbScratchWorkspaceFactory().CreateNewScratchWorkspace();
				inputDataset = (SoldeVik.Utils.AL.Rasters.Save((ESRI.ArcGIS.Geodatabase.ISaveAs)isRaster, extractedName, scratchFGDB, StringLookup.Decrypt("", 63029), true)) as ESRI.ArcGIS.Geodatabase.IRasterDataset;
			}

			var transformationOp = new ESRI.ArcGIS.GeoAnalyst.RasterTransformationOpClass();

			ESRI.ArcGIS.Geodatabase.IRaster transformedRaster;
			// A full-dataset extraction uses the whole raster, preferring CreateFullRaster when
			// IRasterDataset2 is available. Any other area is clipped to the extent, which is also
			// set on the clipped raster's properties.
			if (Model.ExtractionArea == SoldeVik.Utils.Configurator.Configs.ExtractionAreaType.FullDataset)
			{
				var rds = (inputDataset as ESRI.ArcGIS.Geodatabase.IRasterDataset2);
				if (rds != null)
					transformedRaster = rds.CreateFullRaster();
				else
					transformedRaster = inputDataset.CreateDefaultRaster();
			}
			else
			{
				transformedRaster = RasterCatalogHelpers.ClipRasterDataset(inputDataset, extent);

				var transformationProps = (ESRI.ArcGIS.DataSourcesRaster.IRasterProps)transformedRaster;
				if (extent != null)
					transformationProps.Extent = extent.Envelope;
			}

			var geoTransformedDataset = (ESRI.ArcGIS.Geodatabase.IGeoDataset)transformedRaster;
			var savedTransformedRaster = (ESRI.ArcGIS.Geodatabase.ISaveAs)transformedRaster;

			// When projection is on, the projected raster replaces the object that is saved below.
			if (Model.IsProjectOutputData == true)
			{
				savedTransformedRaster = RasterCatalogHelpers.ProjectRaster(geoTransformedDataset.SpatialReference, Model.OutputSpatialReference, transformedRaster);
			}

			var outputName = extractedName;
			var outputFormat = inputDataset.Format;
			// Any existing dataset with the same name and format is deleted first, so SaveAs does
			// not collide with it.
			SoldeVik.Utils.AL.Rasters.DeleteRasterDatasetIfExist(workspace, outputName, outputFormat);

			if (savedTransformedRaster.CanSaveAs(outputFormat))
			{
				try
				{
					// NoData comes from the layer's own raster. In folder workspaces, the format's
					// mapped extension is added when the name has none.
					CopyNoData(raster as ESRI.ArcGIS.DataSourcesRaster.IRasterProps, savedTransformedRaster as ESRI.ArcGIS.DataSourcesRaster.IRasterProps);
					if (workspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
					{
						if (SoldeVik.Utils.AL.Rasters.mapFormatToExt.Any(pair => pair.Key.Equals(outputFormat)))
						{
							if (System.IO.Path.HasExtension(outputName) == false)
								outputName += SoldeVik.Utils.AL.Rasters.mapFormatToExt[outputFormat];
						}
					}
					extractedDataset = (ESRI.ArcGIS.Geodatabase.IRasterDataset)savedTransformedRaster.SaveAs(outputName, workspace, outputFormat);
				}
				catch
				{
					// Any failure retries once in the fallback format, first deleting an existing
					// copy and adding that format's extension. If the fallback cannot be saved
					// either, extractedDataset stays null and null is returned.
					var fallbackFormat = StringLookup.Decrypt("", 62358);
					if (savedTransformedRaster.CanSaveAs(fallbackFormat))
					{
						SoldeVik.Utils.AL.Rasters.DeleteRasterDatasetIfExist(workspace, outputName, fallbackFormat);
						if (workspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
						{
							if (System.IO.Path.HasExtension(outputName) == false)
								outputName += SoldeVik.Utils.AL.Rasters.mapFormatToExt[fallbackFormat];
						}
						extractedDataset = (ESRI.ArcGIS.Geodatabase.IRasterDataset)savedTransformedRaster.SaveAs(outputName, workspace, fallbackFormat);
					}
				}

				return extractedDataset;
			}

			// This path is reached only when the transformed raster cannot be saved in the input
			// format. Folder workspaces get a direct conversion into the fallback format, local
			// databases go through an intermediate folder, and every other workspace type throws.
			var conversionOp = new ESRI.ArcGIS.GeoAnalyst.RasterConversionOpClass();
			var analysisEnvironment = conversionOp as ESRI.ArcGIS.GeoAnalyst.IRasterAnalysisEnvironment;
			var conversionFormat = StringLookup.Decrypt("", 62358);
			SoldeVik.Utils.AL.Rasters.DeleteRasterDatasetIfExist(workspace, outputName, conversionFormat);

			var workspaceType = workspace.Type;
			if (workspaceType == esriWorkspaceType.esriFileSystemWorkspace)
			{
				analysisEnvironment.OutWorkspace = workspace;
				return conversionOp.ToRasterDataset(geoTransformedDataset, conversionFormat, workspace, outputName);
			}

			if (workspaceType != esriWorkspaceType.esriLocalDatabaseWorkspace)
				throw new Exception(BriteTra.Resources.Resource.UnsupportedOutFormat);

			var parentFolder = ResolveOutputFolder(string.Empty);
			// If the resolved folder is C:\out\data.gdb\, dropping the last character and cutting
			// at the last separator gives C:\out\, the folder that contains the workspace.
			parentFolder = parentFolder.Substring(0, parentFolder.Length - 1);
			parentFolder = parentFolder.Substring(0, parentFolder.LastIndexOf(System.IO.Path.DirectorySeparatorChar)) + System.IO.Path.DirectorySeparatorChar.ToString();

			// The intermediate raster workspace is named after the input dataset and sits beside
			// the output workspace.
			var intermediateWorkspace = (ESRI.ArcGIS.Geodatabase.IWorkspace)CreateRasterWorkspace(parentFolder, ((ESRI.ArcGIS.Geodatabase.IDataset)inputDataset).Name);
			analysisEnvironment.OutWorkspace = intermediateWorkspace;
			var intermediateDataset = conversionOp.ToRasterDataset(geoTransformedDataset, conversionFormat, intermediateWorkspace, outputName);
			savedTransformedRaster = (ESRI.ArcGIS.Geodatabase.ISaveAs)intermediateDataset;

			// Projection of the intermediate dataset uses cubic resampling. Type.Missing leaves
			// the cell size and registration point unset.
			if (Model.IsProjectOutputData)
			{
				object cellSize = Type.Missing;
				object registrationPoint = Type.Missing;
				savedTransformedRaster = (ESRI.ArcGIS.Geodatabase.ISaveAs)transformationOp.Project(
					(ESRI.ArcGIS.Geodatabase.IGeoDataset)intermediateDataset,
					Model.OutputSpatialReference,
					ESRI.ArcGIS.GeoAnalyst.esriGeoAnalysisResampleEnum.esriGeoAnalysisResampleCubic,
					(ESRI.ArcGIS.DataSourcesRaster.esriRasterPrjMethodTypeEnum)2,
					(ESRI.ArcGIS.DataSourcesRaster.esriGeoTransTypeEnum)4,
					ref cellSize,
					ref registrationPoint);
			}

			// The final copy is written into the target workspace in the input dataset's original
			// format.
			return (ESRI.ArcGIS.Geodatabase.IRasterDataset)savedTransformedRaster.SaveAs(outputName, workspace, outputFormat);
		}

		/// <summary>
		/// Computes statistics and a histogram for each band in turn. A null argument is ignored,
		/// and any exception ends the loop silently, so bands already processed keep their
		/// statistics.
		/// </summary>
		static void ComputeStatistics(ESRI.ArcGIS.Geodatabase.ISaveAs saveAs)
		{
			if (saveAs == null)
				return;

			try
			{
				var bands = (ESRI.ArcGIS.DataSourcesRaster.IRasterBandCollection)saveAs;
				int count = bands.Count;
				for (int bandIndex = 0; bandIndex < count; bandIndex++)
				{
					var band = bands.Item(bandIndex);
					band.ComputeStatsAndHist();
				}

			}
			catch
			{
			}
		}

		/// <summary>
		/// Copies the source's NoData value onto the target. With no source, a single-band raster
		/// gets 0, and a multi-band raster gets one zero per band. The array is int for pixel types
		/// up to PT_LONG and double otherwise, so a 3-band float raster gets double[3]. Errors are
		/// ignored.
		/// </summary>
		static void CopyNoData(ESRI.ArcGIS.DataSourcesRaster.IRasterProps sourceProps, ESRI.ArcGIS.DataSourcesRaster.IRasterProps targetProps)
		{
			if (targetProps != null)
			{
				try
				{
					object noDataValue = null;
					if (sourceProps != null)
					{
						noDataValue = sourceProps.NoDataValue as object;
					}
					else
					{
						int count = (targetProps as ESRI.ArcGIS.DataSourcesRaster.IRasterBandCollection).Count;

						if (count <= 1)
							noDataValue = 0;
						else if (targetProps.PixelType <= rstPixelType.PT_LONG)
							noDataValue = new int[count];
						else
							noDataValue = new double[count];
					}

					targetProps.NoDataValue = noDataValue;
				}
				catch { }
			}
		}

        /// <summary>
        /// Local and remote database workspaces are returned unchanged. For other types, up to 20
        /// raster workspaces are tried in the output folder: the base name with the original
        /// extension, then with 1, 2 and so on inserted before the extension. The first attempt
        /// that does not throw wins, and the base Workspace is returned if all 20 throw.
        /// </summary>
        ESRI.ArcGIS.Geodatabase.IWorkspace CreateOutputRasterWorkspace(ESRI.ArcGIS.Geodatabase.IDataset dataset)
        {
			var datasetNameExt = dataset.BrowseName;
            var outWksp = Workspace;
            var datasetName = ArcGisExtensions.GetFileName(datasetNameExt, true);
            var ext = System.IO.Path.GetExtension(datasetNameExt);

            int numTests = 0;
            bool canUseFdbWksp = false;
			switch (outWksp.Type) {
				case ESRI.ArcGIS.Geodatabase.esriWorkspaceType.esriLocalDatabaseWorkspace:
				case ESRI.ArcGIS.Geodatabase.esriWorkspaceType.esriRemoteDatabaseWorkspace:
					break;
				default:
					while (numTests < 20)
					{
						if (canUseFdbWksp == true)
							break;
						else
						{
							var newWkspName = string.Concat(
								datasetName,
								numTests != 0 ? numTests.ToString() : string.Empty,
								ext);
							try
							{
								outWksp = (ESRI.ArcGIS.Geodatabase.IWorkspace)CreateRasterWorkspace(
									ResolveOutputFolder(string.Empty), newWkspName);
								canUseFdbWksp = true;
							}
							catch
							{
								canUseFdbWksp = false;
							}
						}
						numTests++;
					}
					break;
			}

            return outWksp;
        }

        /// <summary>
        /// Creates a raster workspace through the factory, passing the application's window handle,
        /// or 0 when there is no application. Returns null when the factory result is not an IName.
        /// </summary>
        ESRI.ArcGIS.Geodatabase.IRasterWorkspace2 CreateRasterWorkspace(
            string scratchFolderPath, string scratchWorkspaceName)
        {
            var ftp = SoldeVik.Utils.AL.WorkspaceExtensions.GetRasterWorkspaceFactory().Create(
                scratchFolderPath, scratchWorkspaceName, null, Application != null ? Application.hWnd : 0) as ESRI.ArcGIS.esriSystem.IName;
            if (ftp == null)
                return null;
            ESRI.ArcGIS.Geodatabase.IRasterWorkspace2 workspace = ftp.Open() as ESRI.ArcGIS.Geodatabase.IRasterWorkspace2;
            return workspace;
        }

		/// <summary>
		/// Returns the output workspace path with a trailing separator, followed by a uniquified
		/// form of the given name.
		/// </summary>
		protected string ResolveOutputFolder(string extNameIN)
		{
			var extName = this.MakeUniqueTableName(extNameIN);

			var newPathName = Workspace.PathName;
			string ext = extName;
			if (string.IsNullOrEmpty(newPathName) || newPathName[newPathName.Length - 1] != System.IO.Path.DirectorySeparatorChar)
			{
				newPathName = newPathName + System.IO.Path.DirectorySeparatorChar;
			}

			return newPathName + ext;
		}

		/// <summary>
		/// The cache is static, so it is shared by every exporter instance.
		/// </summary>
		private static readonly IDictionary<string, IRasterDataset> rasterCache = new Dictionary<string, IRasterDataset>();
    }

	#endregion
}
