/*
 * Builds polylines from the features of an input layer and writes them to a freshly created
 * polyline feature class. Execute checks the license and the required parameters, then drops any
 * dataset with the output name and creates the new class. It then hands the work to _execute
 * inside an editing session. _execute computes the input extent, feeds a feature cursor and
 * distances converted to spatial-reference units into a GeometryCursorSource, and stores every
 * geometry it returns. Progress and cancellation reach the caller through the static _trackCancel
 * helper, which _onProgress reads during the callback.
 */
using System;
using System.Collections.Generic;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using IxdaVan;
using BriteTra.Resources;
using SoldeVik.Utils.AL;
using static SoldeVik.Common.Licensing.License;

namespace SoldeVik.IxdaVan.Tools.OutsideCenterLines
{
    /// <summary>
    /// Configure it through the properties, then call Execute; no property is read until Execute
    /// runs, and InputLayer must be a feature layer for the casts in Execute to succeed.
    /// </summary>
    public class OutsideCenterLinesExecutor
    {
        private ILayer _inputLayer;
        private bool _inputLayerUseSelectedFeatures;

        /// <summary>
        /// Holds either an IWorkspace or an IFeatureDataset; the Workspace property resolves both
        /// to the owning workspace.
        /// </summary>
        private object _outputStorage;
        private string _outputFeatureClassName;

        private bool _createSpatialIndex;
        /// <summary>
        /// The two distances are given in the units UnitsMin and UnitsMax and are converted to the
        /// spatial reference's units just before use.
        /// </summary>
        private double _cutoffDistanceMin;
        private double _cutoffDistanceMax;
        private esriUnits _unitsMin;
        private esriUnits _unitsMax;

        /// <summary>
        /// Static, so it is shared by every instance; _execute assigns it before the geometry
        /// source can call _onProgress.
        /// </summary>
        private static TrackCancelHelper _trackCancel;
        /// <summary>
        /// Number of reported items per progressor step, never below 1, so _onProgress can use it
        /// as a modulus.
        /// </summary>
        private int _progressStep;

        /// <summary>
        /// Maps the negative status codes returned by SendEnvelope to user messages; codes not
        /// listed here fall back to the InternalError text.
        /// </summary>
        private static Dictionary<OperationStatus, string> _errorMessages = new Dictionary<OperationStatus, string>
        {
            { OperationStatus.InternalError, Resource.SplitOverlappingPolygonsExecutor_InternalError },
            { OperationStatus.DegeneratedPolygon, Resource.SplitOverlappingPolygonsExecutor_DegeneratedPolygon },
            { OperationStatus.FixAnglesFailed, Resource.SplitOverlappingPolygonsExecutor_FixAnglesFailed },
            { OperationStatus.FixGeometryFailed, Resource.SplitOverlappingPolygonsExecutor_FixGeometryFailed },
            { OperationStatus.TooBigGeometry, Resource.SplitOverlappingPolygonsExecutor_TooBigGeometry }
        };

        public ILayer InputLayer
        {
            get { return _inputLayer; }
            set { _inputLayer = value; }
        }

        public bool InputLayerUseSelectedFeatures
        {
            get { return _inputLayerUseSelectedFeatures; }
            set { _inputLayerUseSelectedFeatures = value; }
        }

        public object OutputStorage
        {
            get { return _outputStorage; }
            set { _outputStorage = value; }
        }

        public string OutputFeatureClassName
        {
            get { return _outputFeatureClassName; }
            set { _outputFeatureClassName = value; }
        }

        public bool CreateSpatialIndex
        {
            get { return _createSpatialIndex; }
            set { _createSpatialIndex = value; }
        }

        public double CutoffDistanceMin
        {
            get { return _cutoffDistanceMin; }
            set { _cutoffDistanceMin = value; }
        }

        public double CutoffDistanceMax
        {
            get { return _cutoffDistanceMax; }
            set { _cutoffDistanceMax = value; }
        }

        public esriUnits UnitsMin
        {
            get { return _unitsMin; }
            set { _unitsMin = value; }
        }

        public esriUnits UnitsMax
        {
            get { return _unitsMax; }
            set { _unitsMax = value; }
        }

        public static Dictionary<OperationStatus, string> ErrorMessages
        {
            get { return _errorMessages; }
        }

        /// <summary>
        /// The output workspace.
        /// </summary>
        private IWorkspace Workspace
        {
            get
            {
                // Any storage that is neither a workspace nor a feature dataset makes the cast
                // below throw InvalidCastException.
                var workspace = OutputStorage as IWorkspace;
                if (workspace == null)
                    workspace = ((IFeatureDataset)OutputStorage).Workspace;
                return workspace;
            }
        }

        /// <summary>
        /// Executes the outside center lines builder.
        /// </summary>
        /// <param name="trackCancel">The current track cancel instance.</param>
        /// <returns>The output feature class.</returns>
        public IFeatureClass Execute(ITrackCancel trackCancel = null)
        {
            // The license check comes before parameter validation, so an invalid license is
            // reported even when the parameters are also missing.
            _verifyLicense();
            ValidateParams();

            // Create Cancel Tracker
            using (var cancelHelper = new TrackCancelHelper(trackCancel))
            {
                cancelHelper.Message = Resource.CreateIntersectionPointsExecutor_CreatingOutputFeatureClass;

                var inputFeatureClass = ((IFeatureLayer)InputLayer).FeatureClass;
                // Prefers the feature class's spatial reference and falls back to the layer's when
                // the class has none.
                var spatialReference = ((IGeoDataset)inputFeatureClass).SpatialReference ?? ((IGeoDataset)InputLayer).SpatialReference;

                IFeatureClass outputFeatureClass;
                var workspace = Workspace;
                // Any existing feature class with the same name is removed first, so
                // CreateFeatureClass always starts from an empty class.
                DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, OutputFeatureClassName);
                outputFeatureClass = FeatureClassUtils.CreateFeatureClass(OutputStorage, OutputFeatureClassName, spatialReference, inputFeatureClass.FeatureType,
                                                                          esriGeometryType.esriGeometryPolyline, null, true);

                var editor = new ShapefileWorkspaceEditor(workspace);
                bool success;
                success = false;
                // Opens the editing state before writing; the finally block below closes it with
                // the success flag, which the catch sets to true only when _execute threw, before
                // the exception is rethrown.
                editor.SetEditingState(false);
                try
                {
                    _execute(outputFeatureClass, cancelHelper);
                }
                catch (Exception)
                {
                    success = true;
                    throw;
                }
                finally
                {
                    editor.SetEditingState(success, "");
                }

                // Checked after the edit session is closed, so a cancellation raised here leaves
                // the written features in place.
                cancelHelper.VerifyCancellation<OperationCanceledException>();

                if (CreateSpatialIndex)
                {
                    // The spatial index is built only for shapefile outputs; other workspace types
                    // skip this step even when CreateSpatialIndex is set.
                    if (TableUtils.IsShapefileDataset((IDataset)outputFeatureClass))
                    {
                        cancelHelper.Message = Resource.CreateIntersectionPointsExecutor_CreatingSpatialIndex;
                        FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);
                    }
                }

                return outputFeatureClass;
            }
        }

        /// <summary>
        /// Ensures that the current license allows running the tool.
        /// </summary>
        private static void _verifyLicense()
        {
            // When the license is bound to a machine, a missing host ID or one that differs from
            // MachineIdentity.ExpectedHostId fails the check.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                var hostId = TimeLimitedLicense.Lic.HostID;
                if (!hostId.HasValue || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.ExpectedHostId)
                    throw new Exception();
            }

            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    var protectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
                    // A missing protection date becomes year 1, which never raises validFrom above
                    // its start value.
                    var issueDate = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
                    var validFrom = DateTime.MinValue;
                    var validTo = DateTime.MaxValue;
                    // validFrom takes the latest of the issue, creation and activation dates, and
                    // validTo the earliest of the active end limits, so the license window can
                    // only narrow.
                    if (validFrom < issueDate)
                        validFrom = issueDate;

                    var creationDate = TimeLimitedLicense.Lic.CreationDate;
                    if (creationDate.HasValue && validFrom < creationDate.Value)
                        validFrom = creationDate.Value;

                    var activationDate = TimeLimitedLicense.Lic.ActivationDate;
                    if (activationDate.HasValue)
                    {
                        if (validFrom < activationDate.Value)
                            validFrom = activationDate.Value;
                        var activationLimit = TimeLimitedLicense.Lic.ActivationLimit;
                        // With an activation limit of 30, the window ends 30 days after activation
                        // unless an earlier end has already been set.
                        if (activationLimit.HasValue && activationLimit.Value > 0 &&
                            validTo > activationDate.Value.AddDays(activationLimit.Value))
                            validTo = activationDate.Value.AddDays(activationLimit.Value);
                    }

                    var expirationDate = TimeLimitedLicense.Lic.ExpirationDate;
                    // The expiration date applies only when UseExpirationDate is set on the
                    // license.
                    if (expirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate && validTo > expirationDate.Value)
                        validTo = expirationDate.Value;

                    var dayLimit = TimeLimitedLicense.Lic.DayLimit;
                    // A day limit is counted from the issue date; for example, a limit of 90 caps
                    // validTo at 90 days after issue.
                    if (dayLimit.HasValue && dayLimit.Value > 0 && validTo > issueDate.AddDays(dayLimit.Value))
                        validTo = issueDate.AddDays(dayLimit.Value);

                    // One day of slack is allowed only at the start of the window; the end is
                    // compared against the current UTC time with no slack.
                    var tolerance = new TimeSpan(1, 0, 0, 0);
                    var now = DateTime.Now.ToUniversalTime();
                    if (!(validFrom <= now + tolerance) || !(now <= validTo))
                        throw new NotSupportedException();
                    if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                        throw new NullReferenceException();
                    break;
                case LicenseUsageType.Subscription:
                    // A subscription passes while days remain, or when DaysLeftByUsageType is
                    // null; it fails only when both the regular and the extra days are used up.
                    var daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0)
                    {
                        var extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0)
                            throw new OutOfMemoryFault121();
                    }
                    break;
                case LicenseUsageType.None:
                    throw new NullReferenceException();
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Runs inside the editing session opened by Execute; the finally block always releases the
        /// insert cursor and disposes the geometry source, even when an error is thrown.
        /// </summary>
        private void _execute(IFeatureClass outputFeatureClass, TrackCancelHelper trackCancel)
        {
            int outputLayerFeatureCount;
            int outputLayerSelectedFeatureCount;
            var featureLayer = InputLayer;
            // The progressor total follows the same choice as the cursor: the selection count when
            // selected features are used, otherwise the full feature count.
            LayerUtils.CountLayerFeatures(featureLayer, out outputLayerSelectedFeatureCount, out outputLayerFeatureCount);

            var inputLayerUseSelectedFeatures = InputLayerUseSelectedFeatures;
            var fc = (InputLayer as IFeatureLayer)?.FeatureClass;
            var spatialReference = (fc as IGeoDataset)?.SpatialReference;
            int totalFeaturesToUpdate = inputLayerUseSelectedFeatures ? outputLayerSelectedFeatureCount : outputLayerFeatureCount;
            _trackCancel = trackCancel;
            // Aims at about 100 progressor steps: 250 features give a step of 2, while 50 features
            // give 0, which is raised to 1.
            _progressStep = totalFeaturesToUpdate / 100;
            if (_progressStep == 0)
                _progressStep = 1;
            _trackCancel.SetProgressorValues(0, totalFeaturesToUpdate, _progressStep);

            trackCancel.Message = Resource.OutsideCenterLinesExecutor_BuildngLines;

            IFeatureCursor insertCursor = null;
            GeometryCursorSource ec = null;
            try
            {
                // One buffer is reused for every insert; only its Shape changes between features.
                var buffer = outputFeatureClass.CreateFeatureBuffer();

                insertCursor = outputFeatureClass.Insert(true);
                ec = new GeometryCursorSource(spatialReference, _onProgress);

                // This cursor may be exhausted by _getCursorExtent, so it is recreated for the
                // selection case, where the extent loop reads every feature.
                IFeatureCursor cursor = GetCursor(InputLayer, InputLayerUseSelectedFeatures);
                var extent = _getCursorExtent(cursor);
                if (InputLayerUseSelectedFeatures)
                    cursor = GetCursor(InputLayer, InputLayerUseSelectedFeatures);
                ec.SetCursor(cursor);

                // Both distances are converted into the units of the input spatial reference
                // before the geometry source uses them.
                double cutoffDistanceMin = UnitConverter.ConvertUnits(CutoffDistanceMin, UnitsMin, (ISpatialReferenceInfo)spatialReference);
                double cutoffDistanceMax = UnitConverter.ConvertUnits(CutoffDistanceMax, UnitsMax, (ISpatialReferenceInfo)spatialReference);
                // The maximum distance is passed before the minimum; a negative return value
                // signals failure and stops the run before any geometry is stored.
                int errorCode = ec.SendEnvelope(extent, cutoffDistanceMax, cutoffDistanceMin);
                if (errorCode < 0)
                {
                    // An unknown negative code still throws, using the InternalError message.
                    if (ErrorMessages.ContainsKey((OperationStatus)errorCode))
                        throw new Exception(ErrorMessages[(OperationStatus)errorCode]);
                    else
                        throw new Exception(ErrorMessages[OperationStatus.InternalError]);
                }

                IGeometry geom;
                // Geometries are pulled until the source returns null, and each is written through
                // the insert cursor as it arrives.
                while ((geom = ec.ReceiveGeometry()) != null)
                    _storeArcByAttributes(geom, buffer, insertCursor);
            }
            finally
            {
                if (insertCursor != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(insertCursor);
                if (ec != null)
                    ec.Dispose();
            }
        }

        /// <summary>
        /// Gets the extent of the feature cursor/selection.
        /// </summary>
        /// <param name="cursor">The feature cursor.</param>
        /// <returns>The extent, or null if it cannot be determined.</returns>
        private IEnvelope _getCursorExtent(IFeatureCursor cursor)
        {
            // The first two accumulators keep the smallest QueryCoords values and the last two the
            // largest, so together they form the union of all feature envelopes.
            double top = double.MaxValue;
            double left = double.MaxValue;
            double bottom = double.MinValue;
            double right = double.MinValue;

            var featureLayer = InputLayer as IFeatureLayer;
            var layerSelection = InputLayerUseSelectedFeatures;

            // The features are scanned only for a selection; without one the class's stored extent
            // is returned directly.
            if (layerSelection || featureLayer == null)
            {
                // GetCursor returns null for a layer that is not a feature layer, so both checks
                // lead to a null extent.
                if (featureLayer == null || cursor == null)
                    return null;

                var geoDataset = featureLayer.FeatureClass as IGeoDataset;
                var extent = geoDataset?.Extent;
                if (extent == null)
                    return null;

                IFeature feature;
                // This loop consumes the cursor; the caller has to fetch a new one before the
                // features are read again.
                while ((feature = cursor.NextFeature()) != null)
                {
                    double fromLeft, fromTop, fromRight, fromBottom;
                    feature.Extent.QueryCoords(out fromLeft, out fromTop, out fromRight, out fromBottom);

                    if (fromLeft < left)
                        left = fromLeft;
                    if (fromTop < top)
                        top = fromTop;
                    if (fromRight > right)
                        right = fromRight;
                    if (fromBottom > bottom)
                        bottom = fromBottom;
                }
                // The feature class's Extent object is overwritten with the selection bounds; if
                // the cursor yields no features, the starting sentinel values double.MaxValue and
                // double.MinValue are passed instead.
                extent.PutCoords(left, top, right, bottom);
                return extent;
            }
            // Reached only for a non-null feature layer without selection; the cursor passed in is
            // left unread.
            return (featureLayer.FeatureClass as IGeoDataset)?.Extent;
        }

        /// <summary>
        /// Outputs an existing geometry to the output layer as a polyline.
        /// </summary>
        /// <param name="intersection">The arc geometry.</param>
        /// <param name="featureBuffer">The feature buffer to use.</param>
        /// <param name="featureCursor">The feature cursor to use.</param>
        private void _storeArcByAttributes(IGeometry intersection, IFeatureBuffer featureBuffer,
                                           IFeatureCursor featureCursor)
        {
            // Geometries without a point collection are dropped silently, so they produce no
            // output feature.
            if (intersection == null || !(intersection is IPointCollection))
                return;

            // Copies the vertices into a new polyline, so every stored shape matches the output
            // class's polyline geometry type.
            var polyline = new PolylineClass();
            ((IPointCollection)polyline).AddPointCollection((IPointCollection)intersection);
            var geometry = (IGeometry)polyline;
            geometry.SpatialReference = intersection.SpatialReference;
            // The spatial reference is copied from the source geometry before the shape is
            // assigned to the buffer.
            featureBuffer.Shape = geometry;

            featureCursor.InsertFeature(featureBuffer);
        }

        private bool _onProgress(int value)
        {
            // Throws OperationCanceledException when the user cancels, which aborts the geometry
            // source from inside its own callback.
            _trackCancel.VerifyCancellation<OperationCanceledException>();
            // Negative values never advance the progressor; with a step of 2, only the values 0,
            // 2, 4 and so on advance it.
            if (value >= 0 && value % _progressStep == 0)
                _trackCancel.Step();
            return true;
        }

        /// <summary>
        /// Ensures that no required parameters are left out.
        /// </summary>
        private void ValidateParams()
        {
            // The parameters are checked in this order, and the first failure raises the
            // exception.
            if (InputLayer == null)
                throw new RequiredParameterNullException(StringLookup.Decrypt("", 61232));
            if (OutputStorage == null)
                throw new RequiredParameterNullException(StringLookup.Decrypt("", 63314));
            if (OutputFeatureClassName == null)
                throw new RequiredParameterNullException(StringLookup.Decrypt("", 60296));
            // A null name and an empty name raise different exception types.
            if (OutputFeatureClassName.Length == 0)
                throw new InvalidRequiredParameterException(StringLookup.Decrypt("", 60296));
        }

        /// <summary>
        /// Gets a cursor over the features of a layer, or over its selection set.
        /// </summary>
        /// <param name="layer">The feature layer.</param>
        /// <param name="searchSelectionSet">To search the selection set instead of the layer.</param>
        /// <returns>The cursor, or null if the layer is not a feature layer.</returns>
        private static IFeatureCursor GetCursor(ILayer layer, bool searchSelectionSet)
        {
            // Non-feature layers yield null, which _getCursorExtent then turns into a null extent.
            var featureLayer = layer as IFeatureLayer;
            if (featureLayer == null)
                return null;

            IFeatureCursor cursor = null;
            var queryFilter = new QueryFilterClass();
            // Recycling cursors reuse one feature object per row, so the features they return must
            // not be kept after the next call.
            var recycle = true;

            // In selection mode only the layer's selection set is searched, with an empty query
            // filter, so every selected row is returned.
            if (searchSelectionSet)
            {
                LayerUtils.GetSelectionSet(featureLayer).Search(queryFilter, recycle, out ICursor c);
                cursor = (IFeatureCursor)c;
            }
            else
            {
                // Searches through the layer's display table when the layer exposes one, and falls
                // back to a plain layer search otherwise.
                var displayTable = featureLayer as IDisplayTable;
                if (displayTable != null)
                    cursor = (IFeatureCursor)displayTable.SearchDisplayTable(queryFilter, recycle);
                else
                    cursor = featureLayer.Search(queryFilter, recycle);
            }
            return cursor;
        }
    }
}
