/*
 * Exports the layers chosen in an extraction model from an ArcMap map into an output workspace and
 * writes either a new map document or a layer file that points at the exported data. Execute
 * checks the license and totals the features with CheckFeatureCount, which walks the layer tree
 * through ExportFeatureCount. It then either hands off to ExportGl or optionally creates a
 * replica, exports each tree node through the recursive ExportLayers, copies graphics, layout and
 * transformations, saves, and optionally packages the map. The domain and feature dataset caches,
 * the static extractor caches and the progress tracker are shared across these calls, and finally
 * blocks release COM objects and force collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.GeoDatabaseDistributed;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Common;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;


namespace BriteTra.ExtractMap
{
	public sealed class MapExporter
	{
		/// <summary>
		/// Version choices for map packaging; when "Automatic" or "1.1" appears among the model's
		/// selected versions, Execute handles it specially, and compares every other entry as a
		/// string against the running ArcGIS version.
		/// </summary>
		public static string[] AllMapPackageVersions = new string[] {
            "Automatic", "1.1", 
			"1.2.2", "1.2.3", "1.2.4", "1.2.5", "1.2.6", "1.2.7", 
			"1.2.8", "1.2.9", "1.2.9.1", "1.2.9.2"
		};

		#region Private Fields

		private readonly ESRI.ArcGIS.Framework.IApplication application;
		private readonly ExtractMapModel extractModel;
		private readonly ESRI.ArcGIS.Geometry.ISpatialReference spatialReference;
		private readonly ESRI.ArcGIS.Carto.IMapDocument sourceDocument;
		private readonly ESRI.ArcGIS.Carto.IMap sourceMap;
		private readonly string outputPath;
		/// <summary>
		/// Cache keyed by domain and workspace, handed to the annotation and feature extractors
		/// that ExportLayers creates, so they share one set of entries for the whole export.
		/// </summary>
		private IDictionary<DomainWorkspaceKey, ESRI.ArcGIS.Geodatabase.IDomain> domains;
		/// <summary>
		/// Feature dataset cache keyed by dataset and workspace, shared with the same extractors as
		/// the domain cache.
		/// </summary>
		private IDictionary<DatasetWorkspaceKey, ESRI.ArcGIS.Geodatabase.IFeatureDataset> featureDatasets;
		/// <summary>
		/// Total from CheckFeatureCount, set by Execute before any layer is exported and passed to
		/// the extractors as a batch size or target id.
		/// </summary>
		private int totalFeatureCount;
		/// <summary>
		/// Path of the output document: the GL file name when the model's document format is GL,
		/// otherwise the MXD file name.
		/// </summary>
		private string documentPath;
        private IGroupLayer resultLayer;
        /// <summary>
        /// Running sum of the feature counts returned by the annotation and feature extractors in
        /// ExportLayers.
        /// </summary>
        private int exportedFeatureCount;
		#endregion Private Fields

        #region Construstor

		/// <summary>
		/// Either a map, a document, or an application whose document is an MXD document must be
		/// supplied; if none resolves, sourceDocument is null and get_Map(0) throws. The optional
		/// arguments take priority over the application's current document.
		/// </summary>
		public MapExporter(
			ExtractMapModel model, 
			ESRI.ArcGIS.Framework.IApplication app,
			ESRI.ArcGIS.Carto.IMapDocument mapDocument = null,
			ESRI.ArcGIS.Carto.IMap map = null)
		{
			this.domains = new Dictionary<DomainWorkspaceKey, ESRI.ArcGIS.Geodatabase.IDomain>();
			this.featureDatasets = new Dictionary<DatasetWorkspaceKey, ESRI.ArcGIS.Geodatabase.IFeatureDataset>();
			this.application = app;
			this.extractModel = model;
			// The chained as-casts give null when there is no application or its document is not
			// an MXD document, rather than throwing.
			this.sourceDocument = mapDocument ?? (this.application?.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument as 
				ESRI.ArcGIS.Carto.IMapDocument);
			// Without an explicit map, the first map of the document is used.
			this.sourceMap = map ?? this.sourceDocument.get_Map(0);
			this.spatialReference = this.sourceMap?.SpatialReference;
			// For example, a model with the GL document format and GLFileName set writes a layer
			// file to that name, and ExportGl later saves there instead of creating an MXD.
			this.DocumentPath = model.DocumentFormat == 
				GxDocumentType.GxGLDocumentType ? model.GLFileName : model.MxdFileName;
			// File-table output writes into a folder; any other output format writes into the
			// geodatabase named by GeodataBaseFileName.
			this.outputPath = this.extractModel.OutputFormat == GxTableType.gxFileTable ? this.extractModel.FeatureClassFolderName : 
				this.extractModel.GeodataBaseFileName;
            // The extractor's path cache is static, so it is cleared here to stop entries from an
            // earlier exporter instance carrying into this run.
            FeatureLayerExtractor2.ExtractionCacheByPath.Clear();
		}
		#endregion Constructor


		#region Public Properties

		/// <summary>
		/// Set only in the constructor; Execute and ExportGl both write the output there.
		/// </summary>
		public string DocumentPath
		{
			get { return this.documentPath; }
			private set { this.documentPath = value; }
		}

        /// <summary>
        /// Reference to resulting GL layer if export to GL.
        /// </summary>
        public IGroupLayer ResultLayer
        {
            // Stays null unless Execute took the GL path; ExportGl assigns it and leaves it
            // unreleased for the caller.
            get { return this.resultLayer; }
            private set { this.resultLayer = value; }
        }
		#endregion Public Properties


		#region Public Methods

		/// <summary>
		/// Re-calculates feature count for progress bar use.
		/// </summary>
		public int CheckFeatureCount(ESRI.ArcGIS.esriSystem.ITrackCancel cancelTracker = null)
		{
			//init cancel tracker
			var totalLayerCount = this.extractModel.ExtractionLayersTree.NodeCount;
			// A caller-supplied tracker is used as is, but it is still hidden in the finally
			// block; otherwise a new tracker and dialog are made, sized to every node in the tree.
			var tracker = cancelTracker ?? 
			              this.CreateCancelTracker(totalLayerCount, 
				              string.Format(Resources.Resource.ExportingLayersProgress, totalLayerCount));
			// Position starts at 1 and ExportFeatureCount advances it once per visited node,
			// groups included, so it ends at NodeCount + 1 after a full walk.
			try
			{
				var pro = new ProgressState { TrackCancel = tracker, Total = totalLayerCount, Position = 1 };

				// Only top-level nodes are summed here; ExportFeatureCount recurses into groups
				// itself.
				return this.extractModel.ExtractionLayersTree.RootNode.Children
                    .Sum(parent =>
				{
					// Cancellation is checked between top-level nodes, so a long group finishes
					// counting before the cancel takes effect.
					if (!tracker.Continue()) throw new SoldeVik.Common.UserCancelException();

					return this.ExportFeatureCount(parent, pro);
				});
			}
			finally
			{
				// Runs on success, failure or cancel, so the dialog does not stay open after an
				// exception.
				HideProgressor(tracker);

				try
				{
					// Collect, wait for finalizers, collect again, so that runtime callable
					// wrappers left by the counting extractors can be finalized before the export
					// begins; any failure here is ignored.
					GC.Collect();
					GC.WaitForPendingFinalizers();
					GC.Collect();
				}
				catch
				{
				}
			}
		}


		/// <summary>
		/// Runs the whole export. Errors from document creation go into errors and end the call;
		/// per-layer problems go into warnings, one entry per top-level node. Cancellation surfaces
		/// as UserCancelException.
		/// </summary>
		public void Execute(
			ESRI.ArcGIS.esriSystem.ITrackCancel cancelTracker = null, 
			List<string> warnings = null, 
			List<string> errors = null)
		{
            // When the license demands a host id, a missing id or one that differs from this
            // machine's code stops the export with NotSupportedException.
            if (License.TimeLimitedLicense.Lic.NeedHostID && (License.TimeLimitedLicense.Lic.HostID == null || License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode))
            { throw new NotSupportedException(); }

            // Perpetual and trial licenses are checked against a date window, subscriptions
            // against remaining days; None and unknown usage types always throw.
            switch (License.TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    // set defaults if missing
                    DateTime protectionDate = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                    // The window starts fully open; the steps below raise the start to the latest
                    // of the protection, creation and activation dates and lower the end to the
                    // earliest applicable limit.
                    DateTime startDate = DateTime.MinValue;
                    DateTime expirationDate = DateTime.MaxValue;
                        
                       
                    // getting the start date
                    if (startDate < protectionDate)
                    {
                        startDate = protectionDate;
                    }
                    if (License.TimeLimitedLicense.Lic.CreationDate != null)
                    {
                        if (startDate < License.TimeLimitedLicense.Lic.CreationDate)
                        {
                            startDate = (DateTime)License.TimeLimitedLicense.Lic.CreationDate;
                        }
                    }
                        
                    // getting the maximum extension date
                    if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (startDate < License.TimeLimitedLicense.Lic.ActivationDate)
                        {
                            startDate = (DateTime)License.TimeLimitedLicense.Lic.ActivationDate;
                        }
                        if (License.TimeLimitedLicense.Lic.ActivationLimit != null && License.TimeLimitedLicense.Lic.ActivationLimit > 0)
                        {
                            // For example, activation on day 100 with ActivationLimit 30 caps the
                            // expiration at day 130 unless an earlier limit applies.
                            if (expirationDate > ((DateTime)License.TimeLimitedLicense.Lic.ActivationDate).AddDays((int)License.TimeLimitedLicense.Lic.ActivationLimit))
                            {
                                expirationDate = ((DateTime)License.TimeLimitedLicense.Lic.ActivationDate).AddDays((int)License.TimeLimitedLicense.Lic.ActivationLimit);
                            }
                        }
                    }
                        
                    // getting a real expiration date
                    if (License.TimeLimitedLicense.Lic.ExpirationDate != null)
                    {
                        // A stored expiration date counts only when UseExpirationDate is set.
                        if (License.TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (expirationDate > License.TimeLimitedLicense.Lic.ExpirationDate)
                            {
                                expirationDate = (DateTime)License.TimeLimitedLicense.Lic.ExpirationDate;
                            }
                        }
                    }

                    if (License.TimeLimitedLicense.Lic.DayLimit != null && License.TimeLimitedLicense.Lic.DayLimit > 0)
                    {
                        // The day limit is counted from the protection date, so protection on day
                        // 50 with DayLimit 90 ends the window at day 140 at the latest.
                        if (expirationDate > protectionDate.AddDays((int)License.TimeLimitedLicense.Lic.DayLimit))
                        {
                            expirationDate = protectionDate.AddDays((int)License.TimeLimitedLicense.Lic.DayLimit);
                        }
                    }

                    // Get tolerance for any time differences (i.e. day light saving, different time zones etc)
                    TimeSpan span = new TimeSpan(1, 0, 0, 0);
                    // Now is taken in UTC, and the start may lie up to one day ahead of it, so a
                    // start one day later than now still passes while one two days later throws.
                    DateTime res = DateTime.Now.ToUniversalTime();

                    if (startDate > res.Add(span) || res > expirationDate)
                    {
                        throw new SystemException();
                    }
                        
                    // check for using of false license
                    if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                    {
                        throw new OutOfMemoryException();
                    }
                    break;

                case LicenseUsageType.Subscription:
                    // The check fails only when the remaining days are known and have run out and
                    // the extra days are missing or have also run out; unknown remaining days
                    // pass.
                    if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null && License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0)
                    {
                        if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null || License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
                        {
                            throw new LicenseExpiredException4();
                        }
                    }
                    break;

                case LicenseUsageType.None:
                    throw new Exception();

                default:
                    throw new MemberAccessException();

            }

            // The total is needed in both branches, because ExportLayers hands it to the
            // extractors; the GL branch returns before any replica, map document or map package is
            // made.
            this.totalFeatureCount = CheckFeatureCount(cancelTracker);
            if (this.extractModel.DocumentFormat == GxDocumentType.GxGLDocumentType)
            {
                this.ExportGl();
                return;
            }
			//create replica(s)
			try
			{
				// A replica failure does not stop the export: the replica layers are cleared, the
				// error is logged, and a warning box appears only when running inside the
				// application.
				if (this.extractModel.CreateReplica) CreateReplica();
			}
			catch (Exception ex)
			{
				//failed to create replica, clear replica layers
				this.extractModel.LayersForReplicate = null;

				//update exception description
				var desc = string.IsNullOrEmpty(ex.Message) ?
					Resources.Resource.UnknownException :
					ex.Message;
				Logger.Warning(ex, "Failed to create replica for data publication. {0}", desc);

				//show message to user
				if (this.application != null)
					MessageBox.Show(Resources.Resource.ExtractMapFailedToCreateReplica + desc,
						Resources.Resource.IxdaVanName, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Warning);
			}

			//export data
			var outputWorkspace = ArcGisExtensions.OpenOrCreateWorkspace(
				this.extractModel.OutputFormat,
				this.outputPath, 
				this.application?.hWnd);

			// Both are declared outside the try so that the finally block at the end can release
			// them.
			IMapDocument outputDoc = null;
            IMap outputMap = null;
			try
			{
				outputDoc = new ESRI.ArcGIS.Carto.MapDocumentClass();
				// New creates the document file at DocumentPath; if that fails, the message goes
				// into errors and the method returns without exporting any layer, though the
				// output workspace has already been opened.
				outputDoc.New(this.DocumentPath);
			}
			catch (Exception e)
			{
				//update exceptions
				var warning = Resources.Resource.ExtractMap_FailedToCreateMxd + "[" + this.DocumentPath;
				if (e is COMException)
				{
					// For a COM exception the text comes from the message built for its HRESULT,
					// appended after the path.
					var f = Marshal.GetExceptionForHR(((COMException)e).HResult);
					warning += Environment.NewLine + f.Message;
				}
				else
					warning += Environment.NewLine + e.Message;

				if (errors != null)
					errors.Add(warning);
				return;
			}
			// The output map takes the source map's name, reference scale and, when the source has
			// one, its spatial reference.
			outputMap = outputDoc.get_Map(0);
			if (this.spatialReference != null)
				outputMap.SpatialReference = this.spatialReference;
			outputMap.Name = this.sourceMap.Name;
			outputMap.ReferenceScale = this.sourceMap.ReferenceScale;

			this.extractModel.DocInfo.CopyToEsriDocumentInfo(outputDoc);

			// Projection with no chosen spatial reference writes an unknown coordinate system into
			// the caller's model, which later extractors then see.
			if (this.extractModel.IsProjectOutputData && this.extractModel.OutputSpatialReference == null)
				this.extractModel.OutputSpatialReference = new ESRI.ArcGIS.Geometry.UnknownCoordinateSystem();

			var totalLayerCount = this.extractModel.ExtractionLayersTree.NodeCount;
			// A separate tracker from the one used by CheckFeatureCount, whose own tracker was
			// hidden when counting ended.
			var tracker = cancelTracker ?? this.CreateCancelTracker(totalLayerCount, 
				string.Format(Resources.Resource.ExportingLayersProgress, totalLayerCount));

            // geoLayerss keeps the exported top-level layers in tree order; dicDatasetToWorkspace
            // maps each source layer to its exported counterpart at every depth, because
            // ExportLayers fills it recursively, and is later used to re-link graphics layers.
            var geoLayerss = new List<ILayer>();
            var dicDatasetToWorkspace = new Dictionary<ILayer, ILayer>();
			try
			{
				var pro = new ProgressState { TrackCancel = tracker, Total = totalLayerCount, Position = 1 };

				// Each top-level node builds its own warning text: a not-exported line when the
				// result is null, followed by the messages ExportLayers collected for that node
				// and its children.
				var warinfo = string.Empty;
				var warningMessages = new List<string>();
				foreach (var parent in this.extractModel.ExtractionLayersTree.RootNode.Children)
				{
					if (!tracker.Continue()) 
						throw new SoldeVik.Common.UserCancelException();
					warningMessages.Clear();
					warinfo = string.Empty;
					var geoLayer = this.ExportLayers(parent, outputWorkspace, pro, dicDatasetToWorkspace, out _, out _,
                        warningMessages);
					if (geoLayer == null)
					{
						warinfo = string.Format(LayerProperties.LayerPropertiesResources.ResourceText032, parent.Value.Name) + Environment.NewLine;
					}
					else
					{
						geoLayerss.Add(geoLayer);
						if (parent.Value != null)
                        {					
						    // Also recorded here, though ExportLayers records the same key itself
						    // when it returns a layer.
						    dicDatasetToWorkspace[parent.Value] = geoLayer;
                        }
					}
					if (warnings != null && warningMessages.Count > 0)
					{
						foreach (var msg in warningMessages)
						{
							warinfo += (msg + Environment.NewLine);
						}
					}
					// When the caller passes no warnings list, the collected messages are
					// discarded.
					if (warnings != null && !string.IsNullOrEmpty(warinfo))
						warnings.Add(warinfo.Trim());
				}			
				// Runs after the loop, when no further extractor is called, so the cached feature
				// classes and rasters can be released.
				RemoveUselessManualDataset();
				// Adding from the last layer to the first leaves the first tree node at the top,
				// because AddLayer places each new layer above those already in the map.
				for (var x = geoLayerss.Count - 1; x >= 0; x--)
				{
					outputMap.AddLayer(geoLayerss[x]);
				}
				// Graphics copying is best effort: any exception in this block is swallowed, and
				// the rest of the graphics are skipped while the export continues.
				try {
                    ICompositeGraphicsLayer compositeLayer;
					if ((compositeLayer = outputMap.BasicGraphicsLayer as ICompositeGraphicsLayer) != null) {
                        IGeometry boundary = this.extractModel.BoundaryGeometry;

                        // A null boundary stays null; otherwise a copy is passed, so the
                        // containers are filtered against a geometry separate from the model's own
                        // object.
                        IGeometry geoBoundary = boundary == null ? null : GeometryUtils.Clone<IGeometry>(boundary);
						// The map's own graphics are copied first, then each annotation sublayer
						// of the basic graphics layer is copied into a new sublayer of the same
						// name.
						ExportGraphicContainer((IGraphicsContainer)sourceMap, (IGraphicsContainer)outputMap, geoBoundary, extractModel.IsClipFeatures, extractModel.ExtractionArea == ExtractionAreaType.Database);
                        var sourceComposite = (ICompositeLayer)sourceMap.BasicGraphicsLayer;
						int compositeCount = sourceComposite.Count;
                        ILayer parentLayer;
                        ILayer associateLayer;
						for (int i = 0; i < compositeCount; i++) {
							parentLayer = sourceComposite.get_Layer(i);
							IGraphicsLayer newGraphicsLayer = compositeLayer.AddLayer(parentLayer.Name, null);
                            IGraphicsLayer graphicLayer;
							if ((graphicLayer = parentLayer as IGraphicsLayer) != null) {
								if (graphicLayer.AssociatedLayer != null){
									// The association is restored only when the associated source
									// layer was exported, looked up through the source-to-output
									// mapping; otherwise the new sublayer stays unassociated.
									if (dicDatasetToWorkspace.TryGetValue(graphicLayer.AssociatedLayer, out associateLayer)){
										newGraphicsLayer.AssociatedLayer  = associateLayer;
										newGraphicsLayer.UseAssociatedLayerVisibility = graphicLayer.UseAssociatedLayerVisibility;
                                        IGraphicsLayerScale graphicScale;
										if ((graphicScale = graphicLayer as IGraphicsLayerScale) != null) {
											((IGraphicsLayerScale)newGraphicsLayer).ReferenceScale = graphicScale.ReferenceScale;
                                        }
                                    }
                                }
								((ILayer)newGraphicsLayer).MinimumScale = parentLayer.MinimumScale;
								((ILayer)newGraphicsLayer).MaximumScale = parentLayer.MaximumScale;
                            }
                            ExportGraphicContainer((IGraphicsContainer)parentLayer, (IGraphicsContainer)newGraphicsLayer, geoBoundary, extractModel.IsClipFeatures, extractModel.ExtractionArea == ExtractionAreaType.Database);
                        }
                    }
                } catch {
                }
				
				// Units are copied after the layers have been added.
				outputMap.MapUnits = this.sourceMap.MapUnits;
				outputMap.DistanceUnits = this.sourceMap.DistanceUnits;

				((IMapAdmin4) outputMap).SimulateLayerEffectsInLegends = 
					((IMapAdmin4) this.sourceMap).SimulateLayerEffectsInLegends;

				// Page layout elements are copied only when the model asks to keep the layout.
				if (this.extractModel.KeepLayout)
				{
					ArcGisExtensions.CopyPageLayoutElements(sourceDocument, sourceMap, outputDoc.PageLayout, outputMap);
				}

                // The output opens in the same kind of view, layout or data, that the source
                // document had active.
                if (sourceDocument.ActiveView is IPageLayout)
					outputDoc.SetActiveView((IActiveView) outputDoc.PageLayout);
				else
					outputDoc.SetActiveView((IActiveView) outputMap);

				//ensure all layers in tmp mxd are using the designated geographic transformations(if any)
				try
				{
					// Reset is required before Next so the enumeration starts from the first
					// transformation; if anything fails, an error is logged and the document is
					// still saved without the copied transformations.
					var fromTrans = ((IMapGeographicTransformations) this.sourceMap).GeographicTransformations;
					var toTrans = ((IMapGeographicTransformations) outputMap).GeographicTransformations;
					fromTrans.Reset();

					for (int i = 0, count = fromTrans.Count; i < count; i++)
					{
						fromTrans.Next(out var dir, out var geoTrans);
                        toTrans.Set(dir, geoTrans);
                    }
                } catch (Exception ex) {
                    Logger.Error(ex, "No geograhpic transformations.");
                }

                // FullExtent is set before Extent so that the visible extent is applied against
                // the copied full extent.
                outputDoc.ActiveView.FullExtent = this.sourceDocument.ActiveView.FullExtent;
                outputDoc.ActiveView.Extent = this.sourceDocument.ActiveView.Extent;


                // Whether paths are stored relative is taken from the model's document info.
                outputDoc.Save(this.extractModel.DocInfo.RelativePaths, false);

                
                try
                {
                    // A failed Close is ignored, since the document has already been saved.
                    outputDoc.Close();
                }
                catch
                {
                }

                if (extractModel.CreateMapPackage)
                {
                    bool extensioRuntime = Convert.ToBoolean(XtSingleton<Geoprocessor>.Instance.GetEnvironmentValue(SoldeVikEnvironments.RunFromUIEnvironment));
                    // A fresh geoprocessor that overwrites existing output and neither adds
                    // results to the map nor logs history.
                    var geo = new Geoprocessor
                    {
                        AddOutputsToMap = false,
                        LogHistory = false,
                        OverwriteOutput = true
                    };


                    try
                    {
                        string selectedMapPackageVersions = string.Empty;
                        // "Automatic" anywhere in the selection overrides every other choice.
                        if (extractModel.MapPackageVersions.Contains("Automatic"))
                        {
                            selectedMapPackageVersions = "Automatic";
                        }
                        else
                        {
                            // Version current ArcGIS such as "10.4"
                            var version = ArcGisUtils.ArcGisVersion.ToString(2);
                            // Versions are compared as culture-aware strings, not numbers. For
                            // example, with only "1.1" selected on version "10.4", this list
                            // starts empty, "10.4" is added below, it passes the comparison since
                            // it equals the current version, and the argument becomes "10.4".
                            var allSupportedVersions = extractModel.MapPackageVersions.Where(x => x != "Automatic" && x != "1.1").ToList();

                            if (extractModel.MapPackageVersions.Contains("1.1"))
                            {
                                if (!allSupportedVersions.Contains(version))
                                {
                                    // For 1.1 dataset
                                    allSupportedVersions.Add(version);
                                }
                            }

                            //  For 1.2.2+ dataset
                            var returnVersions = allSupportedVersions.Where(x => x != "Automatic" &&
                                                                                 x != "1.1" &&
                                                                                 string.Compare(x, version, StringComparison.InvariantCulture) <= 0)
                                .OrderBy(x => x)
                                .ToArray();
                            // The package tool receives the kept versions as one space-separated
                            // string.
                            selectedMapPackageVersions = string.Join(" ", returnVersions);
                        }
                        // Packages the document that was just saved at DocumentPath and converts
                        // all of its data into the package file.
                        var package = new PackageMap
                        {
                            in_map = DocumentPath,
                            output_file = extractModel.MapPackageFileName,
                            convert_data = "ALL",
                            version = selectedMapPackageVersions
                        };

                        // Execute runs the tool synchronously, with no tracker.
                        geo.Execute(package, null);
                    }
                    catch (Exception ex)
                    {
                        // A packaging failure is logged and, inside the application, shown along
                        // with the geoprocessor's error-severity messages (severity 2); the
                        // exported document itself is kept.
                        Logger.Error(ex, "Failed to create map package.");
                        if (this.application != null)
                        {
                            string errorMessages = string.Empty;
                            if (geo != null)
                            {
                                object severity = 2;
                                errorMessages = geo.GetMessages(ref severity);
                            }

                            MessageBox.Show(Resources.Resource.PackageMapGpToolFailed + Environment.NewLine + errorMessages,
                                Resources.Resource.IxdaVanName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                        }
                    }

                }
			}
			finally
			{
                // Cleanup runs whether the export succeeds, fails or is cancelled; the mapping is
                // cleared before the layers it references are released.
                dicDatasetToWorkspace.Clear();
                for (var x = geoLayerss.Count - 1; x >= 0; x--)
				{
					var layerx = geoLayerss[x];
					// Each top-level layer is removed from the list and then fully released, from
					// the last to the first.
					geoLayerss.Remove(layerx);
					Marshal.FinalReleaseComObject(layerx);
				}

                HideProgressor(tracker);

                // Map and document are released last; both are null if document creation failed
                // before they were assigned.
                if (outputMap != null)
                    Marshal.FinalReleaseComObject(outputMap);

                if (outputDoc != null)
                    Marshal.FinalReleaseComObject(outputDoc);

                try
                {
                    // Forced collection after the final releases, with any failure ignored, as in
                    // CheckFeatureCount.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
                catch
                {
                }
			}

		}
		#endregion Public Methods

		/// <summary>
		/// Releases the feature classes held in FeatureLayerExtractor2's static path cache and the
		/// rasters held in RasterLayerExporter's cache, then empties both so the next export starts
		/// with no entries. Null entries, and cache entries without a feature class, are skipped.
		/// ReleaseComObject drops one reference count, unlike the FinalReleaseComObject calls used
		/// elsewhere.
		/// </summary>
		private static void RemoveUselessManualDataset()
		{
            foreach (var dataset in FeatureLayerExtractor2.ExtractionCacheByPath.Values)
            {
	            if (dataset?.FeatureClass == null)
	            {
		            continue;
	            }

	            Marshal.ReleaseComObject(dataset.FeatureClass);
            }

            FeatureLayerExtractor2.ExtractionCacheByPath.Clear();

            foreach (var rasterW in RasterLayerExporter.CachedRasters.Values)
            {
	            if (rasterW != null)
	            {
		            Marshal.ReleaseComObject(rasterW);
	            }
            }

            RasterLayerExporter.CachedRasters.Clear();
        }
        #region Replica Methods

        /// <summary>
        /// Checks out replica data from the model's versioned workspace into the output workspace.
        /// Missing workspace, replica name or layers make it return without doing anything. Every
        /// failure is rethrown wrapped in a resource message, which Execute catches and reports as
        /// a warning.
        /// </summary>
        private void CreateReplica()
		{
			ESRI.ArcGIS.Geodatabase.IDataset outWs = null;
			try
			{
				if (this.extractModel.WorkspaceForReplicate == null ||
					string.IsNullOrEmpty(this.extractModel.ReplicaName) ||
					this.extractModel.LayersForReplicate == null ||
					!this.extractModel.LayersForReplicate.Any())
					return;

				Logger.Info("Delete data change tracks...");

				//3.1 replica datasets
				IEnumNameEdit ds = new NamesEnumeratorClass();
				foreach (var layer in this.extractModel.LayersForReplicate)
				{
					// The name of the layer's dataset in the versioned workspace, as returned by
					// SelectVersionedWorkspace.GetDataset.
					var fcName = (IFeatureClassName) SelectVersionedWorkspace.GetDataset(layer).FullName;

					// A feature class inside a feature dataset contributes the dataset's name; a
					// standalone class contributes its own name.
					IName replicaDsName = fcName.FeatureDatasetName as IName ?? (IName) fcName;
					ds.Add(replicaDsName);
				}
				//3.2 specifying data to export
				Logger.Info("Creating replica description...");

				//2.0 getting target workspace
				outWs = ArcGisExtensions.OpenOrCreateWorkspace(
					this.extractModel.OutputFormat, 
					this.outputPath, 
					this.application?.hWnd) as ESRI.ArcGIS.Geodatabase.IDataset;

				// The replica target is the same workspace the export later writes into.
				var wsName = outWs.FullName as IWorkspaceName;
				var rep = Activator.CreateInstance(Type.GetTypeFromProgID("esriDataEditor.ReplicaDescription")) 
				          as IReplicaDescription;
				rep.Init((IEnumName) ds, wsName, false, esriDataExtractionType.esriDataReplica);
				// The full geodatabase model is used; the table loops below then decide which
				// tables take part.
				rep.ReplicaModelType = esriReplicaModelType.esriModelTypeFullGeodatabase;

				// Every table starts excluded; only those matched to a replicate layer in the loop
				// below are included again.
				for (var i = 0; i < rep.TableNameCount; i++)
				{
					rep.set_TableExcluded(i, true);
				}

				//3.3 specifying replica query defintion
				var extractWholeDatabase = 
					this.extractModel.ExtractionArea == ExtractionAreaType.Database;

				IGeometry geometry = null;

				// Outside whole-database extraction, the boundary is projected into the spatial
				// reference of the first layer that is a geo dataset; Project changes the model's
				// own boundary object.
				if (!extractWholeDatabase)
				{
					//trying to get geometry for extract filtering
					foreach (var layer in this.extractModel.LayersForReplicate)
					{
						var geoDataset = layer as IGeoDataset;
						if (geoDataset != null)
						{
							geometry = this.extractModel.BoundaryGeometry;
							geometry.Project(geoDataset.SpatialReference);
							break;
						}
					}
				}

				var filter = (IReplicaFilterDescriptionEdit)rep;
				filter.Geometry = geometry;

				foreach (var layer in this.extractModel.LayersForReplicate)
				{
					var replicaDataset = SelectVersionedWorkspace.GetDataset(layer);
					var tableIndex = rep.FindTable(replicaDataset.FullName);
					// Layers whose dataset is not among the description's tables are skipped and
					// stay excluded.
					if (tableIndex < 0) continue;

					filter.set_RowsType(tableIndex, extractWholeDatabase ? 
						esriRowsType.esriRowsTypeAll : esriRowsType.esriRowsTypeFilter);
					var fld = layer as IFeatureLayerDefinition;

					// The layer's definition query is applied only for area extraction and only
					// when the layer has a non-empty expression.
					var applyDef = !extractWholeDatabase && fld != null && 
						!string.IsNullOrEmpty(fld.DefinitionExpression);

					filter.set_TableUsesDefQuery(tableIndex, applyDef);
					filter.set_TableDefQuery(tableIndex, applyDef == true ?
						fld.DefinitionExpression : string.Empty);

					// The query geometry is used whenever a boundary was found, that is never in
					// whole-database mode.
					filter.set_TableUsesQueryGeometry(tableIndex, geometry != null);
					// SpatialRelation belongs to the whole filter, so setting it in each pass
					// gives the same value every time.
					filter.SpatialRelation = esriSpatialRelEnum.esriSpatialRelIntersects;
					filter.set_TableUsesSelection(tableIndex, false);
					filter.set_TableSelection(tableIndex, null);

					rep.set_TableExcluded(tableIndex, false);
				}

				Logger.Info("Starting checkout...");

				// Lets pending window messages run before the checkout, but only inside the
				// application.
				if (this.application != null)
					System.Windows.Forms.Application.DoEvents();

				var co = Activator.CreateInstance(
					Type.GetTypeFromProgID("esriDataEditor.CreateChangeOutGeoDBData")) as ICheckOut;
				// The checkout writes the replica under the model's replica name; the false
				// argument is passed as the second parameter of CheckOutData.
				co.CheckOutData(rep, false, this.extractModel.ReplicaName);
			}
			catch (COMException cex)
			{
				// The wrapped message carries the COM message and error code.
				throw new Exception(string.Format(Resources.Resource.CreateChangeOutGeoDBDataFailed, cex.Message, 
					cex.ErrorCode), cex);
			}
			catch(Exception ex)
            {
                throw new Exception(string.Format(Resources.Resource.Replica_FailedToCreate, ex.Message), ex);
            }
            finally
            {
				if (outWs != null) 
					Marshal.FinalReleaseComObject(outWs);

				//clean up gc
				GC.Collect();
			}
		}

		/// <summary>
		/// Exports one tree node and, for group nodes, all of its descendants. It returns the
		/// output layer or null, records each source-to-output pair in layerDictionary when one is
		/// given, and adds warnings to strValue when a list is given. filterSql and workspaceName
		/// come from the last exporter that ran, so for a group they reflect its last child.
		/// </summary>
		private ILayer ExportLayers(
			TreeNode<ILayer> node, 
			IWorkspace workspace, 
			ProgressState pros,
            IDictionary<ILayer, ILayer> layerDictionary,
            out string filterSql,
            out IWorkspace workspaceName,
            List<string> strValue = null)
		{
            // The out values are reset first, so null, empty and unsupported nodes return empty
            // results.
            filterSql = string.Empty;
			workspaceName = null;
			if (node == null)
				return null;

			if (node.Value == null) return null;
			//update progressor
			var progressor = pros?.TrackCancel?.Progressor as IStepProgressor;
			// A progress dialog shows the text as its description; a plain step progressor shows
			// it as its message.
			var dpd = progressor as IProgressDialog2;
			if (dpd != null)
				dpd.Description = 
					string.Format(Resources.Resource.ProgressExportingLayer, 
						pros != null ? pros.Position : 0, pros != null ? pros.Total : 0);
			else if (progressor != null)
				progressor.Message = 
					string.Format(Resources.Resource.ProgressExportingLayer, 
						pros?.Position, pros.Total);

			//hide progress dialog from layer export
			if (pros?.TrackCancel?.Progressor != null) 
				pros.TrackCancel.Progressor = null;
			// The progressor is reattached after its range and position are set. For example, at
			// Position 1 it shows 1; at Position 4 it is set to 3 and then Step moves it to 4.
			if (progressor != null)
			{
				progressor.MinRange = 1;
				progressor.MaxRange = pros.Total;
				if (pros.Position == 1)
				{
					progressor.Position = pros.Position;
				}
				else
				{
					progressor.Position = pros.Position - 1;
					progressor.Step();
				}
				pros.TrackCancel.Progressor = progressor;
			}

			// Every visited node advances the position, groups included, matching the NodeCount
			// total used for the range.
			if(pros!=null)
				pros.Position++;

			//export to gp layer instance and save to out workspace
			var l = node.Value;
			
			// The checks run in a fixed order: group, mosaic, raster, raster catalog, TIN,
			// coverage annotation, annotation, then feature layer. A layer that matches several
			// interfaces goes to the first exporter that matches.
			if (l is IGroupLayer)
			{	
				// The group is copied through its persisted stream and emptied, so it keeps its
				// own properties and receives only the children that export.
				var group = ArcGisExtensions.CopyPersistStream((IPersistStream) l) as IGroupLayer;
				group.Clear();

				var messages = new List<string>();
				var firstwarning = string.Empty;
				foreach (LayersTreeNode child in node.Children)
				{
					firstwarning = string.Empty;
					messages.Clear();
					// Recursion passes the same dictionary and progress state; each child's
					// messages are gathered separately and stored as one warning entry per child.
					var gl = this.ExportLayers(child, workspace, pros,layerDictionary, out filterSql, out workspaceName, messages);
					if (gl == null)
					{
						firstwarning = string.Format(LayerProperties.LayerPropertiesResources.ResourceText032, child.Value.Name) + Environment.NewLine;
					}
					else
					{
						group.Add(gl);
						if (layerDictionary != null)
                        {
                            if (child.Value != null)
                            {
                                layerDictionary[child.Value] = gl;
							}
                        }
                    }
					if (strValue != null && messages.Count > 0)
					{
						foreach (var msg in messages)
						{
							firstwarning += (msg + Environment.NewLine);
						}
					}
					if (strValue != null && !string.IsNullOrEmpty(firstwarning))
						strValue.Add(firstwarning.Trim());
				}

				// The group is recorded even when none of its children exported, in which case it
				// is returned empty.
				if (layerDictionary != null)
                    layerDictionary[l] = group;
				
				return group;
			}
            if(l is IMosaicLayer)
            {
                var geoLayer = new ExtractionLayerBuilder(l, extractModel, application, workspace, pros?.TrackCancel).ResolveOutputTarget(out filterSql, out workspaceName);
                if (layerDictionary != null)
                    layerDictionary[l] = geoLayer;

                return geoLayer;
            }

            // A raster layer whose raster is null skips the raster exporter and falls through to
            // the remaining checks.
            if (l is IRasterLayer && (((IRasterLayer)l).Raster) != null)
            {
                var geoLayer = new RasterLayerExporter(l, extractModel, application, workspace, pros?.TrackCancel).ResolveOutputTarget(out filterSql, out workspaceName);

                if (layerDictionary != null)
                    layerDictionary[l] = geoLayer;

                return geoLayer;				
            }

            if (l is IFeatureLayer)
			{
                var fc = ((IFeatureLayer)l).FeatureClass;
                bool rasterCatalogLayer = fc != null && fc.FeatureType == esriFeatureType.esriFTRasterCatalogItem;
                // Raster catalog feature layers are handled by LayerExtractor; any other feature
                // layer continues to the later checks.
                if (rasterCatalogLayer)
                {	
                    var geoLayer = new LayerExtractor(l, extractModel, application, workspace, pros?.TrackCancel).ResolveOutputTarget(out filterSql, out workspaceName);
                    if (layerDictionary != null)
                        layerDictionary[l] = geoLayer;

                    return geoLayer;
                }
			}

            if (l is ITinLayer)
            {

                var dataset = ((ITinLayer)l).Dataset;

                // A TIN layer without a dataset falls through to the remaining checks.
                if (dataset != null)
                {
                    // TINs are exported only to file-table output; for any other output a warning
                    // is added and null is returned.
                    if (this.extractModel.OutputFormat == GxTableType.gxFileTable)
                    {
                        var tinLayer = new TinLayerExporter(l, extractModel, application, workspace, pros?.TrackCancel).ResolveOutputTarget(out filterSql, out workspaceName);
                        if (layerDictionary != null)
                            layerDictionary[l] = tinLayer;

                        return tinLayer;
                    }

                    if (strValue != null)
                        strValue.Add(Resources.Resource.ExtractMap_NeedFilebased);

                    return null;
                }
            }
       
            if (l is ICoverageAnnotationLayer)
            {
                // Coverage annotation is refused for file-table output and converted only into a
                // geodatabase.
                if (this.extractModel.OutputFormat == GxTableType.gxFileTable)
                {
                    if (strValue != null)
                        strValue.Add(Resources.Resource.ExtractMap_FilebasedDoesNotSupported);
                    return null;
                }

                var converter = new AnnotationLayerConverter(l, extractModel, application, workspace, pros?.TrackCancel);
                converter.Domains = this.domains;
                converter.FeatureDatasets = this.featureDatasets;

                var newLayer = converter.ResolveOutputTarget(out filterSql, out workspaceName);

                if (layerDictionary != null)
                    layerDictionary[l] = newLayer;

                return newLayer;
            }

            if (l is IAnnotationLayer)
            {

                if (this.extractModel.OutputFormat == GxTableType.gxFileTable)
                {
                    if (strValue != null)
                        strValue.Add(Resources.Resource.ExtractMap_FilebasedDoesNotSupported);
                    return null;
                }

                var converter = new FeatureLayerExtractor(l, extractModel, application, workspace, pros?.TrackCancel);
                converter.Domains = this.domains;
                converter.Datasets = this.featureDatasets;

                // The total from CheckFeatureCount sets the extractor's batch size.
                converter.SetBatchSize(totalFeatureCount);

                int featureCount = converter.ExtractFeatures();

                // Empty results are dropped only when the model asks for it; otherwise the empty
                // layer is still resolved and returned.
                if (featureCount == 0)
                {
                    if (this.extractModel.IsDropEmptyLayers)
                    {
                        if (strValue != null)
                            strValue.Add(string.Format(Resources.Resource.ExtractMap_LayerIsEmpty, node.Value.Name));

                        return null;
                    }
                }

                var newLayer = converter.ResolveOutputTarget(out filterSql, out workspaceName);
                this.exportedFeatureCount += featureCount;
                if (layerDictionary != null)
                    layerDictionary[l] = newLayer;

                return newLayer;
            }

            IFeatureLayer geodatabaseLayer = null;
            if (l is IFeatureLayer)
            {
                //do nothing with the data layer in none geodatabase
                if (((IFeatureLayer)l).FeatureClass != null)
                {
                    var warning = string.Empty;
                    try
                    {
                        // Extracts the features of any remaining layer with a feature class; a
                        // layer without one returns null without a warning.
                        var conv = new FeatureLayerExtractor2(l, extractModel, application, workspace, pros?.TrackCancel);
                        conv.DomainCache = this.domains;
                        conv.DatasetCache = this.featureDatasets;

                        conv.SetTargetId(totalFeatureCount);

                        int featureCount = conv.ExtractFeatures();

                        if (featureCount == 0)
                        {
                            if (this.extractModel.IsDropEmptyLayers)
					{
                                if (strValue != null)
							    strValue.Add(string.Format(Resources.Resource.ExtractMap_LayerIsEmpty, node.Value.Name));
						    return null;
					}
                        }

                        geodatabaseLayer = conv.ResolveOutputTarget(out filterSql, out workspaceName) as IFeatureLayer;
						this.exportedFeatureCount = this.exportedFeatureCount + featureCount;
                    }
                    catch (UserCancelException)
                    {
                        throw;
                    }
                    catch (System.Exception ex)
                    {
                        Logger.Error(ex, "Failed to export layer.");
                        // Only this error adds a message to strValue; for every other error the
                        // text appears only in the message box below.
                        if (ex.HResult == -2147220936)          //FDO_E_SPATIAL_QUERY_OUT_OF_BOUNDS = -2147220936,// Spatial query region out-of-bounds
                        {
                            if (strValue != null)
                                strValue.Add(Resources.Resource.ExtractMap_OutOfBounds);
                        }
                        warning = string.IsNullOrEmpty(ex.Message) ?
                            Resources.Resource.UnknownException : ex.Message;
                    }

                    // The box names the layer along with its persisted class id. OK skips the
                    // layer and returns null, Cancel stops the export, and without an application
                    // the layer is skipped silently.
                    if (!string.IsNullOrEmpty(warning))
                    {
                        var info = l.Name;

                        IPersistStream ls;
                        if ((ls = l as ESRI.ArcGIS.esriSystem.IPersistStream) != null)
                        {
                            Guid clsID;
                            ls.GetClassID(out clsID);
                            info += @":[" + clsID + @"]";
                        }

                        if (this.application != null &&
                            MessageBox.Show(string.Format(Resources.Resource.ExtractionLayerFailed, info, warning),
                                Resources.Resource.IxdaVanName,
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Error) != DialogResult.OK)
                            throw new SoldeVik.Common.UserCancelException();
                    }
                }
            }
			
			
			// The output layer takes the source layer's name.
			if (geodatabaseLayer != null)
				geodatabaseLayer.Name = l.Name;

			if (layerDictionary != null && geodatabaseLayer != null)
                layerDictionary[l] = geodatabaseLayer;
				
			return geodatabaseLayer;
		}

		#endregion Replica Methods

		/// <summary>
		/// Cancelling by click or key press is turned off, leaving the dialog's cancel button as
		/// the way to cancel. Without an application no dialog is made, the tracker has no
		/// progressor, and the progress updates in ExportLayers and ExportFeatureCount do nothing.
		/// </summary>
		private ESRI.ArcGIS.esriSystem.ITrackCancel CreateCancelTracker(
			int maxValue, 
			string message)
		{
			var cancelTracker = new ESRI.ArcGIS.Display.CancelTrackerClass
			{
				CancelOnClick = false, 
				CancelOnKeyPress = false
			};

			if (this.application != null)
			{
				// Create attaches the dialog to the tracker as its progressor, which is how the
				// progress methods find it later.
				var dialog = (ESRI.ArcGIS.Framework.IProgressDialog2)
					(new ESRI.ArcGIS.Framework.ProgressDialogFactoryClass()).
					Create(cancelTracker, this.application.hWnd);
				dialog.CancelEnabled = true;
				dialog.Title = "IxdaVan";
				dialog.Animation = ESRI.ArcGIS.Framework.esriProgressAnimationTypes.esriProgressSpiral;

				var pro = (ESRI.ArcGIS.esriSystem.IStepProgressor)dialog;
				// The range runs from 1 to the node count in steps of 1, matching the
				// ProgressState positions.
				pro.MinRange = 1;
				pro.MaxRange = maxValue;
				pro.StepValue = 1;
				pro.Message = message;
			}

			return cancelTracker;
		}

        /// <summary>
        /// Counts the features a node would export, using the same progress stepping and type
        /// checks as ExportLayers but passing no workspace to the extractors. Only annotation and
        /// feature layers are counted; groups sum their children; every other layer counts zero.
        /// </summary>
        private int ExportFeatureCount(TreeNode<ILayer> node, ProgressState pros)
		{
			if (node == null || node.Value == null) return 0;

			//update progressor
			var progressor = pros?.TrackCancel?.Progressor as IStepProgressor;
			var de = progressor as IProgressDialog2;
			if (de != null)
				de.Description = 
					string.Format(Resources.Resource.ProgressExportingLayer, 
						pros != null ? pros.Position : 0, pros != null ? pros.Total : 0);
			else if (progressor != null)
				progressor.Message = 
					string.Format(Resources.Resource.ProgressExportingLayer, 
						pros?.Position, pros.Total);

			//hide progress dialog from layer export
			if (pros?.TrackCancel?.Progressor != null)
				pros.TrackCancel.Progressor = null;
			if (progressor != null)
			{
				progressor.MinRange = 1;
				progressor.MaxRange = pros.Total;
				if (pros.Position == 1) 
					progressor.Position = pros.Position;
				else
				{
					progressor.Position = pros.Position - 1;
					progressor.Step();
				}

				pros.TrackCancel.Progressor = progressor;
			}

			if (pros != null)
				++pros.Position;

			//counting features
			var layer = node.Value;
			
			if (layer is IGroupLayer)
			{
				var featureCount = 0;
				
				foreach (LayersTreeNode child in node.Children)
				{
					featureCount += this.ExportFeatureCount(child, pros);
				}

				return featureCount;
			}
            if (layer is IAnnotationLayer)
            {

                // Annotation counts zero for file-table output, since ExportLayers refuses it
                // there.
                if (extractModel.OutputFormat == GxTableType.gxFileTable) return 0;

                return new FeatureLayerExtractor(layer, extractModel, application, null, pros?.TrackCancel).ExtractFeatures();

            }
            if (layer is IFeatureLayer)
			{
                var dataLayer = (IFeatureLayer)layer;
				if (dataLayer.FeatureClass != null)
				{
                    // An empty feature class is skipped without building an extractor when empty
                    // layers are dropped.
                    if (dataLayer.FeatureClass.FeatureCount(null) == 0 && this.extractModel.IsDropEmptyLayers)
                        return 0;

                    try
                    {
                        // Any exception other than cancellation escapes to CheckFeatureCount and
                        // so to Execute.
                        return new FeatureLayerExtractor2(layer, extractModel, application, null, pros?.TrackCancel).ExtractFeatures();
                    }
                    catch (UserCancelException)
                    {
                        throw;
                    }
                }
			}

			return 0;
		}

        #region Private Methods
        /// <summary>
        /// Exports geo layer to GL.
        /// </summary>
        private void ExportGl()
        {
            // Exports the tree into the output workspace and saves a layer file at DocumentPath
            // that groups the exported layers. It always creates its own progress dialog, passes
            // no layer dictionary, and keeps the group in ResultLayer for the caller.
            var output = ArcGisExtensions.OpenOrCreateWorkspace(
                this.extractModel.OutputFormat,
                this.outputPath,
                this.application?.hWnd);
            // The group is named after the last part of the output path, with trailing directory
            // separators removed first so a path ending in a separator still yields a name.
            this.ResultLayer = new GroupLayerClass()
            {
                Name = ArcGisExtensions.GetFileName(outputPath.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar), true)
            };

            // The same default as in Execute: projection without a chosen spatial reference writes
            // an unknown coordinate system into the model.
            if (this.extractModel.IsProjectOutputData)
            {
                if (this.extractModel.OutputSpatialReference == null)
                {
                    this.extractModel.OutputSpatialReference = new UnknownCoordinateSystem();
                }
            }


            IGxFile file = null;
            ITrackCancel tracker = null;
            try
            {
                var totalLayerCount = this.extractModel.ExtractionLayersTree.NodeCount;
                tracker = this.CreateCancelTracker(totalLayerCount,
                    string.Format(Resources.Resource.ExportingLayersProgress, totalLayerCount));
                var pro = new ProgressState { TrackCancel = tracker, Total = totalLayerCount, Position = 1 };
                foreach (var parent in this.extractModel.ExtractionLayersTree.RootNode.Children)
                {
                    // Top-level results are added in tree order; nodes that return null are left
                    // out with no warning.
                    var subLayer = this.ExportLayers(parent, output, pro, null, out _, out _);
                    if(subLayer != null)   
                        this.ResultLayer.Add(subLayer);
                }
                file = new GxLayerClass { Path = this.DocumentPath, Layer = this.ResultLayer };
                file.Save();
            }
            finally
            {
                // The layer file object and workspace are released, but ResultLayer is not, so the
                // caller can still use it.
                HideProgressor(tracker);
                if (file != null)
                    Marshal.FinalReleaseComObject(file);
                if (output != null)
                    Marshal.FinalReleaseComObject(output);
            }
        }

        /// <summary>
        /// Export graphics element
        /// </summary>
        /// <param name="source">Source IGrapchicsContainer</param>
        /// <param name="target">Target IGrapchicsContainer</param>
        /// <param name="geometry">Export area geometry</param>
        /// <param name="isClip">Indicate whether clip the geometries</param>
        /// <param name="isIntersect">Indicate whether extract relative to database</param>
        private void ExportGraphicContainer(IGraphicsContainer source, IGraphicsContainer target, IGeometry geometry, bool isClip , bool isIntersect){
            // Copies cloned graphic elements from source to target in one of three modes: every
            // element for whole-database extraction, elements clipped to the boundary when
            // clipping, or otherwise unclipped elements that touch the boundary. In the clip and
            // touch modes, an element whose geometry equals the boundary itself is not copied.
            if (source == null || target == null) return;

            // The list is worked from its end, removing each element once it has been handled,
            // until it is empty.
            List<IElement> elements = new List<IElement>(LayerUtils.GetElements(source));
            // Whole-database extraction ignores the geometry and copies every element.
            if (isIntersect)
            {
                while (elements.Count > 0)
                {
                    IElement cloneElement = ((IClone)elements[elements.Count - 1]).Clone() as IElement;
                    target.AddElement(cloneElement, 0);
                    elements.RemoveAt(elements.Count - 1);
                }
                return;
            }
            if (isClip)
            {
                IGeometry clonedGeo = GeometryUtils.Clone<ESRI.ArcGIS.Geometry.IGeometry>(geometry);
                IEnvelope envelope;
                // An envelope boundary becomes a polygon so it can be simplified and intersected;
                // a boundary without a topological operator copies nothing.
                IGeometry clipGeo = (envelope = clonedGeo as IEnvelope) != null ? GeometryUtils.ToPolygon(envelope) : clonedGeo;
                ITopologicalOperator2 topologyOper;
                if ((topologyOper = clipGeo as ITopologicalOperator2) == null) return;
                topologyOper.IsKnownSimple = false;
                topologyOper.Simplify();
                while (elements.Count > 0)
                {
                    // Geometry equality with the original boundary is tested before any
                    // projection.
                    if (!((IClone)elements[elements.Count - 1].Geometry).IsEqual((IClone)geometry))
                    {
                        IElement clonedElement;
                        if ((clonedElement = ((IClone)elements[elements.Count - 1]).Clone() as IElement) != null)
                        {
                            IGeometry eleGeo = GeometryUtils.Clone<ESRI.ArcGIS.Geometry.IGeometry>(clonedElement.Geometry);
                            IGeometry newGeo;
                            eleGeo.Project(((IGeometry)topologyOper).SpatialReference);
                            ((ITopologicalOperator2)eleGeo).IsKnownSimple = false;
                            ((ITopologicalOperator2)eleGeo).Simplify();
                            // The intersection keeps the element's own dimension; for example, a
                            // line crossing the boundary comes back as just the part of the line
                            // inside it, and an element entirely outside gives an empty result and
                            // is dropped.
                            newGeo = topologyOper.Intersect(eleGeo, clonedElement.Geometry.Dimension);
                            if (!newGeo.IsEmpty)
                            {
                                clonedElement.Geometry = newGeo;
                                target.AddElement(clonedElement, 0);
                            }
                        }
                    }
                    elements.RemoveAt(elements.Count - 1);
                }
                return;
            }
            IRelationalOperator reOperator = geometry as IRelationalOperator;
            while (elements.Count > 0)
            {
                IElement clonedElement;
                if ((clonedElement = ((IClone)elements[elements.Count - 1]).Clone() as IElement) == null)
                {
                    elements.RemoveAt(elements.Count - 1);
                    continue;
                }
                // Elements that cannot be cloned are skipped; the copy being projected here is
                // separate from the clone that gets added.
                IGeometry eleGeo = GeometryUtils.Clone<ESRI.ArcGIS.Geometry.IGeometry>(clonedElement.Geometry);
                if (((IClone)eleGeo).IsEqual((IClone)geometry))
                {
                    elements.RemoveAt(elements.Count - 1);
                    continue;
                }
                eleGeo.Project(geometry.SpatialReference);
                ((ITopologicalOperator2)eleGeo).IsKnownSimple = false;
                ((ITopologicalOperator2)eleGeo).Simplify();
                // Elements that touch or cross the boundary are copied whole, with their original
                // geometry.
                if (!reOperator.Disjoint(eleGeo))
                    target.AddElement(clonedElement, 0);
                elements.RemoveAt(elements.Count - 1);
            }
        }

        /// <summary>
        /// Closes the progress dialog if the tracker has one; a tracker or progressor that is null
        /// is ignored.
        /// </summary>
        private static void HideProgressor(ITrackCancel tracker)
        {
            if (tracker == null || tracker.Progressor == null)
                return;

            var dialog = tracker.Progressor as IProgressDialog2;
            if (dialog != null)
                dialog.HideDialog();
            else
                tracker.Progressor.Hide();
        }
		#endregion Private Methods
    }
}
