/*
 * Builds a point feature class holding the points where geometries of an input layer meet
 * geometries of an overlay layer. Callers set the properties and then call Execute. Execute checks
 * the license, validates the required values and creates the output class with fields taken from
 * the input layer. It then runs PerformTransform inside an editing state on the output workspace
 * and, if asked, builds a shapefile spatial index. PerformTransform walks each input geometry,
 * intersects it with every overlay geometry into points, and hands them to Insert, which writes
 * them through one shared feature buffer and insert cursor. Cancellation is checked per geometry,
 * and errors on a single pair are logged rather than ending the run.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.Tools.CreateIntersectionPoints
{
    /// <summary>
    /// Executes the Create Intersection Points tool.
    /// </summary>
    public class CreateIntersectionPointsExecutor
    {
        #region Private Fields

        /// <summary>
        /// Drives the outer loop of the intersection. The geometry definition of its shape field
        /// also seeds the output spatial reference, and its data source path is compared with the
        /// overlay's.
        /// </summary>
        private IFeatureLayer _inputLayer;
        private bool _inputLayerUseSelectedFeatures;
        /// <summary>
        /// Drives the inner loop, which is enumerated again from the start for each input geometry.
        /// </summary>
        private IFeatureLayer _overlayLayer;
        private bool _overlayLayerUseSelectedFeatures;
        /// <summary>
        /// Only checked for null here; it is handed unchanged to
        /// FeatureClassUtils.CreateFeatureClass, so any storage type that call accepts can be used.
        /// </summary>
        private object _outputStorage;
        private string _outputFeatureClassName;
        private bool _createSpatialIndex;
        /// <summary>
        /// When true, each candidate point costs one spatial search of the output feature class
        /// before it is written.
        /// </summary>
        private bool _removeDuplicates;
        /// <summary>
        /// Used in three places: it clears HasZ on the output geometry definition, it gates the 3D
        /// disjoint tests and filtering, and it is written into the ZAware flag of Z-aware points
        /// before insertion.
        /// </summary>
        private bool _zAware;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the input layer.
        /// </summary>
        public IFeatureLayer InputLayer {
            get { return _inputLayer; }
            set { _inputLayer = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether to use only the selected features in the input layer.
        /// </summary>
        /// <remarks>
        /// Default value = <c>false</c>.
        /// </remarks>
        public bool InputLayerUseSelectedFeatures
        {
            get { return _inputLayerUseSelectedFeatures; }
            set { _inputLayerUseSelectedFeatures = value; }
        }
        /// <summary>
        /// Gets or sets the overlay layer.
        /// </summary>
        public IFeatureLayer OverlayLayer {
            get { return _overlayLayer; }
            set { _overlayLayer = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether to use only the selected features in the overlay layer.
        /// </summary>
        /// <remarks>
        /// Default value = <c>false</c>.
        /// </remarks>
        public bool OverlayLayerUseSelectedFeatures
        {
            get { return _overlayLayerUseSelectedFeatures; }
            set { _overlayLayerUseSelectedFeatures = value; }
        }
        /// <summary>
        /// Gets or sets the output storage object.
        /// </summary>
        /// <value>The output storage.</value>
        public object OutputStorage {
            get { return _outputStorage; }
            set { _outputStorage = value; }
        }
        /// <summary>
        /// Gets or sets the name of the output feature class.
        /// </summary>
        public string OutputFeatureClassName {
            get { return _outputFeatureClassName; }
            set { _outputFeatureClassName = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether to create a spatial index for the new feature class.
        /// </summary>
        public bool CreateSpatialIndex
        {
            get { return _createSpatialIndex; }
            set { _createSpatialIndex = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether to skip points already present in the output.
        /// </summary>
        /// <remarks>
        /// Default value = <c>false</c>.
        /// </remarks>
        public bool RemoveDuplicates
        {
            get { return _removeDuplicates; }
            set { _removeDuplicates = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the created feature class is Z-aware.
        /// </summary>
        public bool ZAware
        {
            get { return _zAware; }
            set { _zAware = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Executes the specified track cancel.
        /// </summary>
        /// <param name="trackCancel">The track cancel.</param>
        /// <returns>The created feature class.</returns>
        public IFeatureClass Execute(ITrackCancel trackCancel = null)
        {
            // Check license
            CheckLicense();

            // Verify required parameters have been set
            this.Validate();

            // The helper is disposed on every exit from this block, including cancellation and
            // exceptions thrown by the transform.
            using (var trackCancelHelper = new TrackCancelHelper(trackCancel)) {
                // Create output feature class
                trackCancelHelper.Message = Resource.CreateIntersectionPointsExecutor_CreatingOutputFeatureClass;
                // The output class must exist before the editing state starts, because the editor
                // is built from this class's workspace.
                var outputFeatureClass = CreateFeatureClass();

                // Use an edit session to ensure integrity and minimize redraws
                var workspaceHelper = new global::IxdaVan.ShapefileWorkspaceEditor(((IDataset)outputFeatureClass).Workspace);
                // Editing is started before any insert. The matching call in finally receives true
                // only when PerformTransform threw.
                workspaceHelper.SetEditingState(false);
                var abort = false;
                try {
                    // Iterate input features and write the intersection points
                    PerformTransform(outputFeatureClass, trackCancelHelper);
                } catch (Exception) {
                    // The flag is set before rethrowing so the finally block sees it; the bare
                    // throw keeps the original exception and stack trace.
                    abort = true;
                    throw;
                } finally {
                    workspaceHelper.SetEditingState(abort, "");
                }
                // Catches a cancellation requested after the last check inside the loops, before
                // the spatial index step starts.
                trackCancelHelper.VerifyCancellation<OperationCanceledException>();

                // Build spatial index for shapefile output
                if (CreateSpatialIndex) {
                    // Only shapefile outputs get an index here. Other storage types get none from
                    // this call, even when CreateSpatialIndex is true.
                    if (TableUtils.IsShapefileDataset((IDataset)outputFeatureClass)) {
                        trackCancelHelper.Message = Resource.CreateIntersectionPointsExecutor_CreatingSpatialIndex;
                        FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);
                    }
                }

                // Return output
                return outputFeatureClass;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Validates the required parameters.
        /// </summary>
        private void Validate()
        {
            // Checks run in this order, and the first missing value throws.
            if (InputLayer == null)
                throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 61232));
            if (OverlayLayer == null)
                throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 58859));
            if (OutputStorage == null)
                throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 63314));
            // A null name and an empty name throw different exception types with the same message.
            // A name of only spaces passes both checks.
            if (OutputFeatureClassName == null)
                throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 60296));
            if (OutputFeatureClassName.Length == 0)
                throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 60296));
        }

        /// <summary>
        /// Streams input geometries and, for each, every overlay geometry. Pairs that are not
        /// disjoint are intersected into points and written through one buffered insert cursor.
        /// Throws OperationCanceledException when cancellation is requested.
        /// </summary>
        private void PerformTransform(IFeatureClass outputFeatureClass, TrackCancelHelper trackCancelHelper)
        {
            // Time of the last progress update, used to throttle progress messages.
            var stamp = DateTime.UtcNow;

            // Determine progress bar step
            int counta, countb;
            LayerUtils.CountLayerFeatures(InputLayer, out counta, out countb);
            // The first count from CountLayerFeatures sets the progress range when only selected
            // features are used, and the second count sets it otherwise.
            var step = InputLayerUseSelectedFeatures ? counta : countb;
            var sourceFeatureClass = InputLayer.FeatureClass;
            // Both tolerances come from the input class's spatial reference. The overlay is
            // projected into the same spatial reference further down.
            var series = ((IGeoDataset) sourceFeatureClass).SpatialReference as ISpatialReferenceTolerance;
            var xyTolerance = series.XYTolerance;
            var zTolerance = series.ZTolerance;
            var overlayFeatureClass = OverlayLayer.FeatureClass;
            // Z is honoured only when ZAware is set and both feature classes have Z. The single &
            // evaluates both GetHasZ calls.
            var hasZ = ZAware &&
                       FeatureClassUtils.GetHasZ(sourceFeatureClass) &
                       FeatureClassUtils.GetHasZ(overlayFeatureClass);

            // The comparer carries the XY and Z tolerances into the self-intersection search.
            var comparer = new Point3DComparator(xyTolerance, zTolerance, hasZ);

            // Iterate source and target layers
            trackCancelHelper.SetProgressorValues(0, step, 1);
            trackCancelHelper.Message = Resource.CreateIntersectionPointsExecutor_IntersectingFeatures;

            IFeatureCursor outputFeatureCursor = null;
            try
            {
                var outputFeatureBuffer = outputFeatureClass.CreateFeatureBuffer();
                // Passing true requests a buffered insert cursor. The single buffer is reused for
                // every point, and only its Shape is replaced before each insert.
                outputFeatureCursor = outputFeatureClass.Insert(true);
                var sourcePath = LayerUtils.GetDataSourcePath(InputLayer);
                var overlayPath = LayerUtils.GetDataSourcePath(OverlayLayer);
                // Paths are compared ignoring case, so two layers on the same data source with
                // different path casing still count as the same. In that case each input
                // geometry's self-intersection points are written as well.
                var sameLayers = string.Compare(sourcePath, overlayPath, true) == 0;
                var featureCount = 0;

                using (var sourceEnumerator = EnumerateGeometries(InputLayer, InputLayerUseSelectedFeatures).GetEnumerator())
                {
                    while (sourceEnumerator.MoveNext())
                    {
                        var sourceGeometry = sourceEnumerator.Current;
                        trackCancelHelper.VerifyCancellation<OperationCanceledException>();

                        // Geometries that do not support ITopologicalOperator3 are skipped
                        // entirely, are not counted in featureCount and do not advance the
                        // progress.
                        var sourceTopologicalOperator = sourceGeometry as ITopologicalOperator3;
                        if (sourceTopologicalOperator != null)
                        {
                            // Decided per geometry, so a single input geometry without Z falls
                            // back to 2D tests even when the class-level hasZ is true.
                            var sourceHasZ = ZAware && GeometryUtils.HasZ(sourceGeometry);
                            if (sameLayers)
                                Insert(outputFeatureClass, outputFeatureBuffer, outputFeatureCursor,
                                    GeometryUtils.GetSelfIntersectionPoints(sourceGeometry, comparer, sourceHasZ));

                            // A fresh overlay enumeration for each input geometry means the work
                            // grows as input count times overlay count. For example, 200 input and
                            // 500 overlay geometries give 100000 pair tests.
                            using (var overlayEnumerator = EnumerateGeometries(OverlayLayer, OverlayLayerUseSelectedFeatures).GetEnumerator())
                            {
                                while (overlayEnumerator.MoveNext())
                                {
                                    var overlayGeometry = overlayEnumerator.Current;
                                    trackCancelHelper.VerifyCancellation<OperationCanceledException>();

                                    IGeometry intersectedGeometry = null;
                                    try
                                    {
                                        // Project overlay geometry to the spatial reference of the source
                                        overlayGeometry.Project(sourceGeometry.SpatialReference);
                                        // Uses the 3D disjoint test only when both geometries
                                        // carry Z, and the 2D test otherwise. A disjoint pair
                                        // skips straight to the next overlay geometry without
                                        // intersecting.
                                        if (sourceHasZ && GeometryUtils.HasZ(overlayGeometry))
                                        {
                                            var relationalOperator3 = ((IRelationalOperator3D) overlayGeometry);
                                            if (relationalOperator3.Disjoint3D(sourceGeometry))
                                                continue;
                                        }
                                        else
                                        {
                                            var relationalOperator = ((IRelationalOperator) overlayGeometry);
                                            if (relationalOperator.Disjoint(sourceGeometry))
                                                continue;
                                        }

                                        // Intersect geometries into points
                                        intersectedGeometry = sourceTopologicalOperator.Intersect(overlayGeometry,
                                            esriGeometryDimension.esriGeometry0Dimension);

                                        // Lazy: points are read from the result only while Insert
                                        // consumes them, which is still inside this try block.
                                        IEnumerable<IPoint> intersectionPoints = EnumerateGeometry(intersectedGeometry);

                                        // Filter out points not in source and overlay
                                        if (hasZ)
                                            intersectionPoints = intersectionPoints?.Where(point =>
                                                !((IRelationalOperator3D)sourceGeometry).Disjoint3D(point) &&
                                                !((IRelationalOperator3D)overlayGeometry).Disjoint3D(point));
                                        // Any exception for this pair, from projection through
                                        // insertion, is logged and the loop moves to the next
                                        // overlay geometry. The cancellation check sits outside
                                        // this try, so cancellation is not swallowed.
                                        Insert(outputFeatureClass, outputFeatureBuffer, outputFeatureCursor, intersectionPoints);
                                    }
                                    catch (Exception ex)
                                    {
                                        // Log and continue
                                        Logger.Error(ex);
                                    }
                                }
                            }
                            // Report progress
                            featureCount++;
                            // Step is called at most once per 100 ms rather than once per feature.
                            // For example, 1000 features processed over 2 seconds advance the
                            // progressor about 20 times, while the message shows the real
                            // processed count against the total.
                            if ((DateTime.UtcNow - stamp).TotalMilliseconds > 100)
                            {
                                trackCancelHelper.Message = String.Format(
                                    Resource.CreateIntersectionPointsExecutor_IntersectingFeatures_1,
                                    featureCount, step);
                                trackCancelHelper.Step();
                                stamp = DateTime.UtcNow;
                            }
                        }
                    }
                }
            }
            finally
            {
                // The cursor is released even when the transform throws or is cancelled.
                if (outputFeatureCursor != null)
                {
                    // Release cursor
                    Marshal.ReleaseComObject(outputFeatureCursor);
                }
            }
        }

        /// <summary>
        /// Consumes the points lazily. Each point that passes the filters is assigned to the shared
        /// buffer and inserted through the shared cursor, so the caller owns both and releases the
        /// cursor.
        /// </summary>
        private void Insert(IFeatureClass outputFeatureClass, IFeatureBuffer outputFeatureBuffer,
            IFeatureCursor outputFeatureCursor, IEnumerable<IPoint> points)
        {
            using (var pointEnumerator = points.GetEnumerator())
            {
                while (pointEnumerator.MoveNext())
                {
                    var currentPoint = pointEnumerator.Current;

                    // Skip empty points and, when removing duplicates, points already present in the output
                    if (!GeometryUtils.IsNullOrEmpty(currentPoint) &&
                        (!RemoveDuplicates || !PointIntersectsFeatures(outputFeatureClass, currentPoint)))
                    {
                        // Apply the output z awareness to z-aware points
                        var zAware = currentPoint as IZAware;
                        // Only points that already carry Z are changed, and their flag is set to
                        // the ZAware setting, so with ZAware false they are written without Z.
                        // Points without Z are left untouched.
                        if (zAware != null && zAware.ZAware)
                            zAware.ZAware = ZAware;
                        // Create new output point feature
                        outputFeatureBuffer.Shape = currentPoint;
                        // Persist new point feature
                        outputFeatureCursor.InsertFeature(outputFeatureBuffer);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the output feature class.
        /// </summary>
        /// <returns>The created feature class.</returns>
        private IFeatureClass CreateFeatureClass()
        {
            // Get fields from input layer
            var fields = GetOutputFields(InputLayer, ZAware);

            // The spatial reference comes from the shape field built by GetOutputFields, which is
            // the input layer's one when its geometry definition could be cloned.
            ISpatialReference spatialReference = null;
            if (fields != null)
            {
                var shapeField = fields.AsEnumerable().FirstOrDefault(field => field.Type == esriFieldType.esriFieldTypeGeometry);
                if (shapeField != null && shapeField.GeometryDef != null)
                    spatialReference = shapeField.GeometryDef.SpatialReference;
            }

            // Falls back to an unknown coordinate system when no shape field or spatial reference
            // was found.
            if (spatialReference == null)
                spatialReference = new UnknownCoordinateSystemClass();
            
            // Create output feature class
            return FeatureClassUtils.CreateFeatureClass(OutputStorage, OutputFeatureClassName,
                spatialReference, esriFeatureType.esriFTSimple, esriGeometryType.esriGeometryPoint, fields, true);
        }
        /// <summary>
        /// A single point yields itself once. A point collection yields its points from last to
        /// first, so a three-point multipoint yields indexes 2, 1 and then 0. Any other geometry,
        /// including null, yields nothing.
        /// </summary>
        private static IEnumerable<IPoint> EnumerateGeometry(IGeometry geometry)
        {
            var point = geometry as IPoint;
            if (point != null)
            {
                yield return point;
                yield break;
            }

            var points = geometry as IPointCollection;
            if (points != null)
            {
                for (var i = points.PointCount - 1; i >= 0; i--)
                {
                    yield return points.Point[i];
                }
            }
        }
        #endregion
        /// <summary>
        /// Returns true when at least one feature of the class intersects the point. The search
        /// uses a recycling cursor, which is released even if the search throws.
        /// </summary>
        private static bool PointIntersectsFeatures(IFeatureClass fc, IPoint point)
        {
            ISpatialFilter spatialFilter = new SpatialFilterClass
            {
                Geometry = point,
                GeometryField = fc.ShapeFieldName,
                SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects
            };
            
            IFeatureCursor cursor = null;
            try
            {
                cursor = fc.Search(spatialFilter, true);
                return cursor.NextFeature() != null;
            }
            finally
            {
                if (cursor != null)
                {
                    Marshal.ReleaseComObject(cursor);
                }
            }
        }

        /// <summary>
        /// A feature layer yields the Shape of each feature from LayerUtils.GetFeatures with no
        /// query filter. A graphics container yields its shapes, and any other layer yields an
        /// empty sequence. Both callers here pass feature layers.
        /// </summary>
        private static IEnumerable<IGeometry> EnumerateGeometries(ILayer layer, bool useSelection)
        {
            var featureLayer = layer as IFeatureLayer;
            if (featureLayer != null)
            {
                return LayerUtils.GetFeatures(featureLayer, null, useSelection, true)
                    .Select(feature => feature.Shape);
            }

            var graphicsContainer = layer as IGraphicsContainer;
            if (graphicsContainer != null)
                return GeometryUtils.SelectShapes(graphicsContainer, useSelection);
            return Enumerable.Empty<IGeometry>();
        }
        /// <summary>
        /// Starts from the required fields of a simple feature class description, its ObjectID and
        /// Shape fields, and makes the shape a point type. When the layer is valid, the shape
        /// field's geometry definition is replaced with a point copy of the input's.
        /// </summary>
        private static IFields GetOutputFields(IFeatureLayer layer, bool zAware)
        {
            var desc = new FeatureClassDescriptionClass();
            var fields = desc.RequiredFields ;
            var pointShapeField = fields.AsEnumerable().FirstOrDefault(field => field.Type == esriFieldType.esriFieldTypeGeometry);
            ((IGeometryDefEdit) pointShapeField.GeometryDef).GeometryType = esriGeometryType.esriGeometryPoint;
            ((IFieldEdit) pointShapeField).GeometryDef = pointShapeField.GeometryDef;

            if (layer != null && LayerChecker.IsLayerValid(layer, true))
            {
                var fc = layer.FeatureClass;
                if (fc != null)
                {
                    var i = fc.FindField(fc.ShapeFieldName);
                    if (i >= 0)
                    {
                        var sourceGeometryDef = fc.Fields.get_Field(i).GeometryDef;
                        if (sourceGeometryDef != null)
                        {
                            // Cloning keeps the input class's own geometry definition unchanged.
                            // The copy keeps its spatial reference and other settings, with only
                            // the type and Z changed.
                            var outGeometryDef = ((IClone) sourceGeometryDef).Clone() as IGeometryDefEdit;
                            outGeometryDef.GeometryType = esriGeometryType.esriGeometryPoint;
                            // Z is kept only when both the input has Z and zAware is true. For
                            // example, an input with HasZ true and zAware false gives HasZ false.
                            outGeometryDef.HasZ &= zAware;
                            ((IFieldEdit) pointShapeField).GeometryDef = (IGeometryDef) outGeometryDef;
                        }
                    }
                }
            }
            return fields;
        }
        #region LibraryLicense

        /// <summary>
        /// Checks the license.
        /// </summary>
        private void CheckLicense()
        {
            // Verify the host id when the license is bound to a machine.
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                // A license bound to a machine passes only when a host id is present and equals
                // this machine's code.
                var nullable = License.TimeLimitedLicense.Lic.HostID;
                if (!nullable.HasValue || nullable.Value != global::IxdaVan.MachineIdentity.MachineCode)
                    throw new global::IxdaVan.NotImplFault043();
            }

            // None throws and Perpetual or Trial are checked against a date window. Subscription
            // is checked against remaining days, and any other usage type throws.
            var usageType = License.TimeLimitedLicense.Lic.UsageType;
            switch (usageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new global::IxdaVan.OutOfMemoryFault045();
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    // A missing protection date becomes the first day of year 1. It then neither
                    // raises the lower bound nor gives a useful day limit start.
                    var dateTime = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                    // expiryToUse is the latest of the protection, creation and activation dates.
                    var expiryToUse = DateTime.MinValue;
                    // expiryCanUse is the earliest of the expiry limits.
                    var expiryCanUse = DateTime.MaxValue;
                    // The lower bound becomes the latest of the protection, creation and
                    // activation dates, each used only when present.
                    if (expiryToUse < dateTime)
                    {
                        expiryToUse = dateTime;
                    }
                    // Branch for Creation Date.
                    if (License.TimeLimitedLicense.Lic.CreationDate != null)
                        if (expiryToUse < License.TimeLimitedLicense.Lic.CreationDate)
                            expiryToUse = License.TimeLimitedLicense.Lic.CreationDate.Value;
                    // Branch for Activation Date.
                    if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (expiryToUse < License.TimeLimitedLicense.Lic.ActivationDate)
                            expiryToUse = License.TimeLimitedLicense.Lic.ActivationDate.Value;
                        // Branch for Activation Limit.
                        if (License.TimeLimitedLicense.Lic.ActivationLimit != null &&
                            (int) License.TimeLimitedLicense.Lic.ActivationLimit > 0)
                        {
                            // An activation limit caps use at the activation date plus that many
                            // days. For example, activation plus a limit of 30 days fails once the
                            // current UTC time passes the 30th day.
                            if (expiryCanUse > (License.TimeLimitedLicense.Lic.ActivationDate)?.AddDays((int)License.TimeLimitedLicense.Lic.ActivationLimit))
                                expiryCanUse = ((DateTime)License.TimeLimitedLicense.Lic.ActivationDate).AddDays((int)
                                    License.TimeLimitedLicense.Lic.ActivationLimit);
                        }
                    }
                    // Branch for Expiration Date.
                    if (License.TimeLimitedLicense.Lic.ExpirationDate != null && License.TimeLimitedLicense.Lic.UseExpirationDate)
                        if (expiryCanUse > License.TimeLimitedLicense.Lic.ExpirationDate)
                            expiryCanUse = (DateTime)License.TimeLimitedLicense.Lic.ExpirationDate;
                    // Branch for Day Limit.
                    if (License.TimeLimitedLicense.Lic.DayLimit != null && (int)License.TimeLimitedLicense.Lic.DayLimit > 0)
                    {
                        // The day limit is counted from the protection date, not from activation
                        // or creation.
                        if (expiryCanUse > dateTime.AddDays((int) License.TimeLimitedLicense.Lic.DayLimit))
                            expiryCanUse = dateTime.AddDays((int) License.TimeLimitedLicense.Lic.DayLimit);
                    }
                    // Add in a single day tolerance for timezone changes between client & server.
                    var span = new TimeSpan(1, 0, 0, 0);
                    var toUniversalTime = DateTime.Now.ToUniversalTime();
                    // Fails when the current UTC time is more than one day before the lower bound,
                    // or at any time after the upper bound. The one-day tolerance applies only to
                    // the lower bound.
                    if ((expiryToUse > (toUniversalTime + span)) || (toUniversalTime > expiryCanUse))
                        throw new OutOfMemoryException();
                    if (License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                        throw new InvalidOperationException();
                    break;

                // A subscription with no days-left value passes. With days left above zero it also
                // passes. With zero or negative days it passes only when extra days are present
                // and above zero, and otherwise it throws.
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    // Retrieve the number of days left for which this license can be used.
                    var daysLeftByUsageType = License.TimeLimitedLicense.Lic.DaysLeftByUsageType;
                    if (!daysLeftByUsageType.HasValue)
                        break;
                    var nullable1 = License.TimeLimitedLicense.Lic.DaysLeftByUsageType;
                    var timeSpan = nullable1 == null ? new TimeSpan() : nullable1.Value;
                    // If no days remain, check to see if there are any extra license capacity days remaining.
                    if (!(timeSpan.TotalSeconds <= 0.0))
                        break;

                    // Get the value for ExtraDaysLeftByUsageType.
                    var nullable2 = License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                    if (nullable2 != null)
                    {
                        timeSpan = nullable2.Value;

                        if (timeSpan.TotalSeconds > 0.0)
                            break;
                    }
                    throw new global::IxdaVan.GenericFault044();

                default:
                    // Usage types not listed above are rejected.
                    throw new global::IxdaVan.MemberAccessFault046();
            }
        }
        #endregion
    }
}
