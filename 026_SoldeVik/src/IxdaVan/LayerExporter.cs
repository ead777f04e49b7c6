/*
 * Exports map layers to KML, writing a main document and, when labels are placed at the minimum
 * location, a second document of label placemarks. The constructor creates the output writers and
 * the helpers that share them. Execute checks the current license, then walks the layer tree
 * recursively. Group layers become folders, raster layers become image tiles, geo-feature layers
 * become placemarks with styles, and other feature layers are rendered to a single image. Both
 * documents are serialized and handed to their writers only after the whole tree has been visited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    class LayerExporter : IDisposable
    {
        readonly KmlExportSettings mArguments;
        readonly IGeometry mDataFrameGeographicExtent;
        readonly ILayer[] mLayers;
        readonly WindowDpiReader mDpiReader;
        /// <summary>
        /// Main output target, created from settings.InputPath; the raster builder and the style
        /// builder write into the same instance.
        /// </summary>
        readonly ISymbolRenderService mKmzWriter;
        /// <summary>
        /// Stays null unless labels are enabled with the UseMin location; every use of it is
        /// null-checked.
        /// </summary>
        readonly ISymbolRenderService mKmzLabelWriter;
        readonly RasterTileBuilder mRasterTileBuilder;
        readonly KmlExporter mExporter;
        /// <summary>
        /// A single style builder is reused for every layer, so it must be re-initialized before
        /// each layer is exported.
        /// </summary>
        readonly KmlExporter.StyleBuilder mStyleBuilder;
        bool disposedValue;
        /// <summary>
        /// One generator is shared across all layers, so names it produces for layer descriptors
        /// are resolved against every layer exported so far.
        /// </summary>
        readonly IStringResolver mNameResolver;

        public LayerExporter(KmlExportSettings settings, IGeometry dataFrameGeographicExtent, ILayer[] layers, IntPtr hwnd)
        {
            // Set before the argument checks, so it exists even when the constructor throws.
            mNameResolver = new UniqueNameGenerator();

            if (settings == null) throw new ArgumentNullException(nameof(settings));
            if (dataFrameGeographicExtent == null) throw new ArgumentNullException(nameof(dataFrameGeographicExtent));
            if (layers == null) throw new ArgumentNullException(nameof(layers));

            mArguments = settings;
            mDataFrameGeographicExtent = dataFrameGeographicExtent;
            mLayers = layers;

            mDpiReader = new WindowDpiReader(hwnd);
            mKmzWriter = OutputTargetFactory.Create(settings.InputPath);
            var spatialReference = SpatialReferences.WGS84;
            mRasterTileBuilder = new RasterTileBuilder(mArguments, mDataFrameGeographicExtent, mDpiReader, spatialReference, mKmzWriter);
            mExporter = new KmlExporter(mArguments, mDataFrameGeographicExtent, spatialReference);
            mStyleBuilder = new KmlExporter.StyleBuilder(mKmzWriter, mDpiReader);

            // Must use the same condition as ExportLayersToDocument, which creates the label
            // document; otherwise the labels would have no writer.
            if ((mArguments.LabelPointOptions != null) && mArguments.LabelPointOptions.Add &&
                (mArguments.LabelPointOptions.Location == KmlLabelPointLocation.UseMin))
            {
                var sourcePath = settings.InputPath;
                var directoryName = Path.GetDirectoryName(sourcePath);
                var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(sourcePath);
                var fileExtension = Path.GetExtension(sourcePath);
                // For example, an input of map.kmz gives map_w_labels.kmz. GetUniqueName then
                // checks it against the files already in that directory so an existing file is not
                // reused.
                var name = fileNameWithoutExtension + "_w_labels" + fileExtension;
                name = NameUtils.GetUniqueName(name, Directory.GetFiles(directoryName));

                mKmzLabelWriter = OutputTargetFactory.Create(Path.Combine(directoryName, name));
            }
        }

        /// <summary>
        /// Returns true with an empty message when no warnings are collected. Each feature layer
        /// for which TryGetTransformationWarning returns false adds its message, and the messages
        /// are joined with newlines.
        /// </summary>
        public bool ValidateLayers(out string message)
        {
            Logger.Info("Running export to kml ....");

            var errorLayers = new List<string>();
            foreach (var srcLayer in mLayers.OfType<IFeatureLayer>())
            {
                if (!mExporter.TryGetTransformationWarning(out message))
                {
                    errorLayers.Add(message);
                }
            }

            message = string.Join(Environment.NewLine, errorLayers.ToArray());
            return string.IsNullOrEmpty(message);
        }

        public void Execute(ITrackCancel trackCancel = null)
        {
            // A license bound to a host must carry a HostID equal to this machine's code; a
            // missing ID also throws.
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                var hostId = License.TimeLimitedLicense.Lic.HostID;
                if (!hostId.HasValue || hostId.Value != MachineIdentity.MachineCode)
                    throw new InvalidOperationException();
            }

            switch (License.TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    {
                        // minS becomes the latest of the protection, creation and activation
                        // dates. A missing protection date becomes new DateTime(), which equals
                        // DateTime.MinValue and never raises minS.
                        var minF = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime();
                        var minS = DateTime.MinValue;
                        var maxS = DateTime.MaxValue;

                        if (minS < minF) minS = minF;
                        if (License.TimeLimitedLicense.Lic.CreationDate != null && minS < License.TimeLimitedLicense.Lic.CreationDate)
                            minS = License.TimeLimitedLicense.Lic.CreationDate.Value;
                        if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            if (minS < License.TimeLimitedLicense.Lic.ActivationDate)
                                minS = License.TimeLimitedLicense.Lic.ActivationDate.Value;
                            if (License.TimeLimitedLicense.Lic.ActivationLimit != null)
                            {
                                // maxS becomes the earliest of three limits: activation date plus
                                // ActivationLimit days, ExpirationDate when UseExpirationDate is
                                // set, and protection date plus DayLimit days. A limit of zero or
                                // less is ignored. For example, ActivationDate D with
                                // ActivationLimit 30 caps maxS at D+30 days unless one of the
                                // other limits is earlier.
                                if (License.TimeLimitedLicense.Lic.ActivationLimit > 0)
                                    if (maxS > License.TimeLimitedLicense.Lic.ActivationDate.Value
                                        .AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                        maxS = License.TimeLimitedLicense.Lic.ActivationDate.Value
                                            .AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                        }
                        if (License.TimeLimitedLicense.Lic.ExpirationDate != null &&
                            License.TimeLimitedLicense.Lic.UseExpirationDate)
                            if (maxS > License.TimeLimitedLicense.Lic.ExpirationDate)
                                maxS = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                        if (License.TimeLimitedLicense.Lic.DayLimit != null)
                            if (License.TimeLimitedLicense.Lic.DayLimit > 0)
                                if (maxS > minF.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                                    maxS = minF.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                        // One day of tolerance applies only to the start bound. A current UTC time
                        // up to 24 hours before minS still passes, while any time after maxS
                        // throws.
                        var k = new TimeSpan(1, 0, 0, 0);
                        var min = DateTime.Now.ToUniversalTime();
                        if (minS > min + k || min > maxS)
                            throw new LicenseNotActiveException();
                        if (License.TimeLimitedLicense.Lic.UsageType == default(ObriNo.Licensing.Core.LicenseUsageType))
                            throw new LicenseUnavailableException();
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    // Throws only when DaysLeftByUsageType is present and not positive and the
                    // extra days are missing or also not positive; a null DaysLeft passes.
                    if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                    {
                        var daysLeft = License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                        if (daysLeft.TotalSeconds <= 0)
                        {
                            if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null)
                                throw new LicenseDaysExhaustedException();
                            var extraDaysLeft = License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;
                            if (extraDaysLeft.TotalSeconds <= 0)
                                throw new LicenseDaysExhaustedException();
                        }
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new LicenseNoneException();

                default:
                    throw new UnknownLicenseTypeException2();
            }
            // The finally block runs even when the export throws or is cancelled.
            try
            {
                using (var progress = new TrackCancelHelper(trackCancel))
                {
                    ExportLayersToDocument(progress);
                }
            }
            finally
            {
                // The first Collect queues unreachable objects for finalization and
                // WaitForPendingFinalizers runs those finalizers. The second Collect reclaims what
                // the finalizers released.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        void ExportLayersToDocument(TrackCancelHelper trackCancel)
        {
            var root = new KmlDocument { Styles = new List<StyleBase>() };
            KmlDocument labelRoot = null;
            // The label document exists only under the same condition the constructor uses to
            // create mKmzLabelWriter.
            if (mArguments.LabelPointOptions != null && mArguments.LabelPointOptions.Add && mArguments.LabelPointOptions.Location == KmlLabelPointLocation.UseMin)
            {
                labelRoot = new KmlDocument { Styles = new List<StyleBase>() };
            }

            // The progress range is the sum from _CountChilds: matching features for each
            // geo-feature layer plus one per raster layer.
            trackCancel.MaxRange = mLayers.Sum(x => _CountChilds(x)); // number of layers
            trackCancel.MinRange = 0;
            trackCancel.StepValue = 1;

            foreach (var layer in mLayers)
            {
                ExportLayersToDocument(layer, root, root, trackCancel, labelRoot, labelRoot);
            }

            // Serialization happens only after every layer is added, so writers receive each
            // document once and complete.
            var p = new KmlDocument2 { Features2 = { root } }.ToXml();
            mKmzWriter.ApplyDocument(p);
            if (labelRoot != null && mKmzLabelWriter != null)
            {
                var pp = new KmlDocument2 { Features2 = { labelRoot } }.ToXml();
                mKmzLabelWriter.ApplyDocument(pp);
            }
        }

        private void ExportLayersToDocument(ILayer layer, KmlDocument document, FeatureContainer parent, TrackCancelHelper trackCancel, KmlDocument labelDocument = null, FeatureContainer parentLableFolder = null)
        {
            // Annotation layers are composite layers too, but they are excluded here so they are
            // exported as features rather than as a folder of sublayers.
            if (layer is ICompositeLayer compositeLayer && !(layer is IAnnotationLayer))
            {
                var folder = new KmlFolder
                {
                    Name = layer.Name,
                    Styles = new List<StyleBase>()
                };

                parent.Children.Add(folder);

                for (int i = 0; i < compositeLayer.Count; i++)
                {
                    var l = compositeLayer.Layer[i];
                    // The recursive call passes the group's folder as the new parent, so nesting
                    // in the KML follows the layer tree.
                    ExportLayersToDocument(l, document, folder, trackCancel);
                }

                return;
            }

            // Without folders-by-field, each layer gets its own folder named after the layer, and
            // that folder replaces parent for everything below.
            if (!mArguments.CommonOptions.CreateFoldersByField)
            {
                var attributeFolder = new KmlFolder
                {
                    Name = layer.Name
                };
                parent.Children.Add(attributeFolder);
                parent = attributeFolder;
            }

            // The label tree gets a matching folder so labels keep the same hierarchy as the main
            // document.
            if(parentLableFolder != null)
            {
                var attributeFolder = new KmlFolder
                {
                    Name = layer.Name
                };
                parentLableFolder.Children.Add(attributeFolder);
                parentLableFolder = attributeFolder;
            }

            // The check runs after the folders are added, so an invalid layer still leaves its
            // empty folder in both trees.
            if (!LayerChecker.IsLayerValid(layer, true))
            {
                Logger.Error("Layer is not valid!");
                return;
            }

            if (!(layer is IFeatureLayer featureLayer))
            {
                if (layer is IRasterLayer rasterLayer)
                {
                    // The tiles are added to the current folder. Any non-feature layer that is not
                    // a raster produces nothing.
                    var element = mRasterTileBuilder.BuildTiles(rasterLayer, trackCancel);
                    parent.Children.AddRange(element);
                }
                return;
            }

            // Annotation feature classes are opened as annotation layers
            if (!(featureLayer is IAnnotationLayer) && !(featureLayer is ICoverageAnnotationLayer))
            {
                var featureClass = featureLayer.FeatureClass;
                // A plain feature layer over an annotation or coverage-annotation feature class is
                // replaced by the matching annotation layer type, so that class is handled the
                // same way as one already opened as an annotation layer.
                switch (featureClass.FeatureType)
                {
                    case esriFeatureType.esriFTAnnotation:
                        featureLayer = (IFeatureLayer)FeatureClassUtils.OpenAnnotationLayer(featureClass);
                        break;
                    case esriFeatureType.esriFTCoverageAnnotation:
                        featureLayer = new CoverageAnnotationLayerClass { Name = featureClass.AliasName, FeatureClass = featureClass };
                        break;
                }
            }

            if (featureLayer is IGeoFeatureLayer)
            {
                // The descriptor is added to document.Placemarks, and the same descriptor object
                // is later added to the label document.
                var schema = EsriConverter.ToLayerDescriptor(featureLayer, mNameResolver);

                document.Placemarks.Add(schema);
                // Initialize must run before ExportLayer, because the export reads symbols from
                // the builder and fills StylesById, which is collected afterwards.
                mStyleBuilder.Initialize(featureLayer, featureLayer as ILayerEffects, schema, mArguments);
                var result = mExporter.ExportLayer(featureLayer, mStyleBuilder, schema, trackCancel);
                parent.Children.AddRange(result.Placemarks);
                var styles = mStyleBuilder.StylesById.Values;
                document.Styles.AddRange(styles);

                // Without a label document the method stops after the main output; the descriptor
                // is added to the label document even when the layer has no labels.
                if (labelDocument == null || parentLableFolder == null) return;

                labelDocument.Placemarks.Add(schema);
                var labels = result.LabelPlacemarks;
                if (labels == null || !labels.Any()) return;

                // Styles are copied into the label document only when there are labels to use
                // them.
                labelDocument.Styles.AddRange(styles);
                parentLableFolder.Children.AddRange(labels);
                return;
            }

            var elements = new List<KmlFeature>();
            var archiveName = string.Empty;
            // The archive file name is passed to the renderer, so links inside the elements can
            // refer to the image within that archive.
            if (mKmzWriter is ArchiveOutputTarget)
            {
                archiveName = Path.GetFileName(((ArchiveOutputTarget)mKmzWriter).Output.FullPath);
            }

            var imagePath = mExporter.RenderLayerImage(featureLayer, mDataFrameGeographicExtent, mArguments, archiveName, elements, trackCancel);
            // An empty image path means nothing was rendered, and no elements are added.
            if (string.IsNullOrEmpty(imagePath)) return;

            // For archive targets, the rendered image is moved into the output folder, which is
            // created first if missing. File.Move throws if a file of that name is already there.
            if (mKmzWriter is ArchiveOutputTarget archive)
            {
                var outputFolder = archive.Output.FullPath;
                if (!Directory.Exists(outputFolder))
                {
                    Directory.CreateDirectory(outputFolder);
                }
                var fileName = Path.GetFileName(imagePath);
                var targetPath = Path.Combine(outputFolder, fileName);
                File.Move(imagePath, targetPath);
            }

            parent.Children.AddRange(elements);
        }

        /// <summary>
        /// Only the two writers are released. disposedValue makes repeated calls do nothing, and
        /// there is no finalizer path that would pass false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mKmzWriter != null) mKmzWriter.Dispose();
                    if (mKmzLabelWriter != null) mKmzLabelWriter.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Returns the number of progress steps a layer will take: group layers sum their children,
        /// geo-feature layers count the features that pass the same extent and selection filter the
        /// export uses, rasters count once, and anything else counts zero.
        /// </summary>
        private int _CountChilds(ILayer layer)
        {
            if (layer is ICompositeLayer comp && !(layer is IAnnotationLayer))
            {
                var sum = 0;
                for (int i = 0; i <= comp.Count - 1; i++)
                {
                    var el = comp.Layer[i];
                    sum += _CountChilds(el);
                }
                return sum;
            }

            if (layer is IFeatureLayer featureLayer && featureLayer is IGeoFeatureLayer geoLayer)
            {
                // The empty string is passed as the last argument of the filter builder. UseBound
                // and BySelection come from the same options the export uses, so the count matches
                // the features processed.
                IQueryFilter f = KmlExporter.FeatureQueryHelper.CreateQueryFilter(mDataFrameGeographicExtent, featureLayer, geoLayer.Renderer,
                                                                                     mArguments.CommonOptions.UseBound, string.Empty);
                return KmlExporter.FeatureQueryHelper.CountFeatures(featureLayer, f, mArguments.CommonOptions.BySelection);
            }

            if (layer is IRasterLayer)
            {
                return 1;
            }
            return 0;
        }
    }
}
