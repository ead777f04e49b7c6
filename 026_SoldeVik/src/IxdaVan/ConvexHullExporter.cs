using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using BriteTra.Resources;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Tools;
using License = SoldeVik.Common.Licensing.License;

namespace IxdaVan
{
    /// <summary>
    /// Its only field is the fallback spatial reference below, so exports do not share any other
    /// state through an instance.
    /// </summary>
    internal sealed class ConvexHullExporter
    {
        /// <summary>
        /// Used whenever a source feature class reports no spatial reference, so the output class
        /// and the hull geometries still get a non-null reference.
        /// </summary>
        private ISpatialReference _unknownSpatialReference = new UnknownCoordinateSystemClass();

        #region Sorted Rows

        /// <summary>
        /// Yields the rows of a layer in ascending order of every named field, taking only the
        /// display selection set when selectedOnly is true. Because this is an iterator, the sort
        /// runs only when enumeration starts, and the cursor is released once enumeration finishes
        /// or the enumerator is disposed; a caller that stops early must dispose the enumerator, as
        /// foreach does, to release it.
        /// </summary>
        private IEnumerable<IRow> GetSortedRows(IFeatureLayer layer, string[] fieldNames, bool selectedOnly, TrackCancelHelper track)
        {
            ITableSort tableSort = new TableSortClass();
            // The selection set and the table are alternative sources; setting only one of them
            // decides whether unselected rows take part.
            if (selectedOnly)
                tableSort.SelectionSet = ((IDisplayTable)layer).DisplaySelectionSet;
            else
                tableSort.Table = (ITable)layer;

            // Fields takes a single string, so the names are joined with the separator from the
            // string table. Each name then gets ascending order, which places rows with equal key
            // tuples next to each other.
            tableSort.Fields = string.Join(StringLookup.Decrypt("", 60992), fieldNames);
            foreach (var fieldName in fieldNames)
                tableSort.set_Ascending(fieldName, true);

            // The sort is given the cancel tracker, so a cancel during a long sort stops here,
            // before any row is yielded.
            tableSort.Sort(track.TrackCancel);

            ICursor cursor = tableSort.Rows;
            try
            {
                IRow row;
                // NextRow returns null after the last row, which ends the loop.
                while ((row = cursor.NextRow()) != null)
                    yield return row;
            }
            finally
            {
                // The guard covers a Rows property that returned null; releasing the COM cursor
                // frees its resources without waiting for garbage collection.
                if (cursor != null)
                    Marshal.ReleaseComObject(cursor);
            }
        }

        #endregion

        #region Generate Convex Hull Dataset

        /// <summary>
        /// Writes a single hull feature covering every point of every feature in
        /// featuresToAggregate, or nothing when the hull comes out empty. The feature sequence is
        /// only enumerated inside the SelectMany below, so reading the features, extracting their
        /// points and polling cancellation all happen during that step.
        /// </summary>
        private void GenerateConvexHullDataset(IHullComputer description, IEnumerable<IFeature> featuresToAggregate, IFeatureClass result, ISpatialReference spatialReference, double bufferDistance, esriUnits bufferUnit, TrackCancelHelper track)
        {
            track.Message = Resource.ConvexHullPrepareDataMessage;

            // Polls cancellation at most once per throttle interval during both the point scan and
            // the hull loop, rather than once per feature or point.
            var throttle = new ActionThrottle(500);

            // Distinct removes repeated points, such as vertices shared by adjacent features,
            // before the hull computer sees them. ToArray forces the feature sequence so the total
            // point count is known for the progressor.
            var pointsArray = featuresToAggregate
                .SelectMany(f =>
                {
                    throttle.InvokeIfElapsed(track.VerifyCancellation<OperationCanceledException>);
                    return GeometryPointExtensions.HullPointsOfFeature(f, spatialReference);
                })
                .Distinct()
                .ToArray();

            // The progressor counts one step per distinct point, matching the callback that
            // ComputeHull invokes below.
            track.SetProgressorValues(0, pointsArray.Length, 1);
            track.ShowStepProgressor();

            track.Message = Resource.ConvexHullProcessingMessage;

            IEnumerable<HullPoint> pointList;
            // The callback both polls cancellation through the throttle and advances the
            // progressor by one step.
            pointList = description.ComputeHull(pointsArray, p =>
            {
                throttle.InvokeIfElapsed(track.VerifyCancellation<OperationCanceledException>);
                track.Step();
            });

            track.Message = Resource.ConvexHullGeometryBuildingMessage;
            IGeometry hull = CreateHullGeometry(pointList, spatialReference, bufferDistance, bufferUnit);

            // A cancel raised while the geometry was built is honoured before anything is written.
            track.VerifyCancellation<OperationCanceledException>();

            // An empty hull, for example from zero input points, leaves the output class without
            // features.
            if (GeometryUtils.IsNullOrEmpty(hull))
                return;

            // insert the hull into the output feature class
            IFeature convexHull = result.CreateFeature();
            // Store writes the feature inside the editing state opened by the calling export
            // method.
            convexHull.Shape = hull;
            convexHull.Store();
        }

        #endregion

        #region Generate Convex Hull Layer

        /// <summary>
        /// Writes one hull feature per distinct combination of values in outputFieldNames and
        /// copies those values into output columns. fields lists, for each output field index, the
        /// layer field position whose value goes there, or a negative number for an output field
        /// that receives no value; ExportLayerFieldsToClass builds that list.
        /// </summary>
        private void GenerateConvexHullLayer(IHullComputer description, IFeatureLayer layerToAggregate, string[] outputFieldNames, bool isWithin, IFeatureClass result, ISpatialReference spatialReference, double bufferDistance, esriUnits bufferUnit, TrackCancelHelper track, IList<int> fields)
        {
            // Decides below whether DBNull values are turned into plain null before they are
            // written.
            var isShapefile = TableUtils.IsShapefileDataset((IDataset)result);

            // Two key tuples are equal when they have the same length and every position holds
            // equal values, with two DBNull values counted as equal; for example {"A", 1} matches
            // {"A", 1} but not {"A", 2}.
            var isSameFieldValue = new Func<object[], object[], bool>((x, y) =>
            {
                if (x.Length != y.Length)
                    return false;

                return Enumerable.Range(0, x.Length)
                    .All(i => (x[i] == DBNull.Value && y[i] == DBNull.Value) || object.Equals(x[i], y[i]));
            });

            // Hull computation per group polls cancellation on every callback, with no throttle,
            // unlike the single-hull path.
            Action<int> verifyCancellation = p => track.VerifyCancellation<OperationCanceledException>();

            // The total counts every row of the table through an empty filter, even when only the
            // selection is read, so the bar stops short of full when only part of the layer is
            // selected.
            var rowCount = ((ITable)layerToAggregate).RowCount(new QueryFilterClass());
            track.SetProgressorValues(0, rowCount, 1);
            track.ShowStepProgressor();

            // Rows arrive sorted by the key fields, so rows with equal values sit next to each
            // other and GroupWhile receives the equality test on their key values. Each row is
            // turned, as it is read, into a pair of its key values and its hull points; the points
            // are read back later through Label.
            var groups = GeometryPointExtensions.GroupWhile(
                GetSortedRows(layerToAggregate, outputFieldNames, isWithin, track).OfType<IFeature>()
                    .Select(feature =>
                    {
                        track.VerifyCancellation<OperationCanceledException>();
                        // Values are read in outputFieldNames order, so position i of the array
                        // belongs to outputFieldNames[i].
                        var values = outputFieldNames.Select(name => feature.get_Value(feature.Fields.FindField(name))).ToArray();
                        var hullPoints = GeometryPointExtensions.HullPointsOfFeature(feature, spatialReference).ToArray();
                        return new ValuePair2<object[], HullPoint[]>(values, hullPoints);
                    }),
                (a, b) => isSameFieldValue(a.Values, b.Values));

            track.Message = Resource.ConvexHullProcessingMessage;

            // Maps the index of a name in outputFieldNames to that field's position in the layer,
            // the same numbering the fields list uses.
            Func<int, int> fieldIndex = i => ((ITable)layerToAggregate).Fields.FindField(outputFieldNames[i]);

            IFeatureCursor resultCursor = null;
            try
            {
                IFeatureBuffer newFeature = result.CreateFeatureBuffer();
                // The insert cursor buffers features, which reach the feature class at the latest
                // on Flush below. One feature buffer is reused for every insert, so each group
                // overwrites the values set for the previous one.
                resultCursor = result.Insert(true);

                foreach (var group in groups)
                {
                    // Materialises the group so its size and its rows can be used more than once.
                    var rows = group.ToArray();
                    if (rows.Length == 0)
                        continue;

                    // Advances the bar by the group's row count in one step and then restores the
                    // previous step size; a group of 7 rows moves the bar by 7.
                    var progressStep = track.StepValue;
                    track.StepValue = rows.Length;
                    track.Step();
                    track.StepValue = progressStep;

                    // Points of all features in the group are merged and deduplicated before the
                    // hull is computed, as in the single-hull path.
                    var pointsArray = rows.SelectMany(x => x.Label).Distinct().ToArray();
                    var hullPoints = description.ComputeHull(pointsArray, verifyCancellation);
                    IGeometry hull = CreateHullGeometry(hullPoints, spatialReference, bufferDistance, bufferUnit);
                    // A group whose hull is empty writes no feature, and its key values do not
                    // appear in the output.
                    if (GeometryUtils.IsNullOrEmpty(hull))
                        continue;

                    // All rows of a group share the key values, so the first row's values stand
                    // for the whole group.
                    var values = rows.First().Values;
                    // Keys are layer field positions and values are the key values. A name
                    // repeated in outputFieldNames, or two names missing from the layer (both at
                    // position -1), gives a duplicate key and ToDictionary throws.
                    var valuesByField = Enumerable.Range(0, outputFieldNames.Length).ToDictionary(fieldIndex, i => values[i]);

                    // i is the output field index, so set_Value writes into column i of the
                    // buffer.
                    for (var i = 0; i < fields.Count; i++)
                    {
                        var fieldPosition = fields[i];
                        // Negative entries mark output fields with no source value, such as the
                        // object ID and the shape.
                        if (fieldPosition < 0)
                            continue;

                        // Every non-negative entry must be a layer position present in the
                        // dictionary, otherwise this lookup throws.
                        var value = valuesByField[fieldPosition];
                        // For a shapefile, DBNull is written as null; other workspaces receive the
                        // value unchanged.
                        newFeature.set_Value(i, (!isShapefile || !Convert.IsDBNull(value)) ? value : null);
                    }

                    newFeature.Shape = hull;
                    resultCursor.InsertFeature(newFeature);

                    // Checked after each insert, so a cancel stops between groups and throws
                    // before the Flush below is reached.
                    track.VerifyCancellation<OperationCanceledException>();
                }

                // Pushes any features still held in the insert buffer to the feature class.
                resultCursor.Flush();
            }
            finally
            {
                // Runs even when an exception leaves the loop, so the COM insert cursor is always
                // released.
                if (resultCursor != null)
                    Marshal.ReleaseComObject(resultCursor);
            }
        }

        /// <summary>
        /// Creates convex hull data from the features of a layer.
        /// </summary>
        /// <param name="description">The hull computer that reduces the points to the hull points.</param>
        /// <param name="layerToAggregate">The layer with a selection of features or not.</param>
        /// <param name="isWithin">Determines if only the selected features of the layer are used.</param>
        /// <param name="outputWorkspaceObject">An output directory or workspace that can contain a feature dataset.</param>
        /// <param name="outputClassName">The output feature class name.</param>
        /// <param name="outputWithFields">Determines if a spatial index is built for shapefile output.</param>
        /// <param name="bufferDistance">The buffer distance to apply to the result polygons generated.</param>
        /// <param name="bufferUnit">The unit to apply to the buffer distance.</param>
        /// <param name="trackCancel">The status bar track cancel to use while processing.</param>
        /// <returns></returns>
        public IFeatureClass ExportLayerToClass(IHullComputer description, IFeatureLayer layerToAggregate, bool isWithin, object outputWorkspaceObject, string outputClassName, bool outputWithFields, double bufferDistance, esriUnits bufferUnit, ITrackCancel trackCancel = null)
        {
            // When the licence is bound to a host, it must carry a host ID equal to this machine's
            // code, or the export is refused before any argument is checked.
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if (!License.TimeLimitedLicense.Lic.HostID.HasValue || License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw new MemberAccessException();
                }
            }
            // The usage type picks the licence rule that applies; None and any unknown type both
            // end in an exception.
            ObriNo.Licensing.Core.LicenseUsageType usageType = License.TimeLimitedLicense.Lic.UsageType;

            switch (usageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                    // refDate is the protection date, or the earliest DateTime when none is set;
                    // it anchors both the start of the window and the day limit.
                    var refDate = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);

                    // Builds a validity window: fromDate moves forward to the latest of the
                    // reference, creation and activation dates, and toDate moves back to the
                    // earliest of the limits below.
                    DateTime fromDate = DateTime.MinValue;
                    DateTime toDate = DateTime.MaxValue;
                    if (fromDate < refDate)
                        fromDate = refDate;

                    if (License.TimeLimitedLicense.Lic.CreationDate.HasValue)
                    {
                        if (fromDate < License.TimeLimitedLicense.Lic.CreationDate.Value)
                            fromDate = License.TimeLimitedLicense.Lic.CreationDate.Value;
                    }

                    if (License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
                    {
                        if (fromDate < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                            fromDate = License.TimeLimitedLicense.Lic.ActivationDate.Value;

                        if (License.TimeLimitedLicense.Lic.ActivationLimit.HasValue)
                        {
                            if (License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                // The activation limit caps the window at activation plus N days,
                                // so activation on day 100 with a limit of 30 ends it on day 130;
                                // a zero or negative limit is ignored.
                                if (toDate > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                    toDate = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                        }
                    }

                    if (License.TimeLimitedLicense.Lic.ExpirationDate.HasValue)
                    {
                        // The expiration date caps the window only when the licence says to use
                        // it.
                        if (License.TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (toDate > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                                toDate = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }
                    }

                    if (License.TimeLimitedLicense.Lic.DayLimit.HasValue)
                    {
                        if (License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            // The day limit counts from refDate, not from activation; a zero or
                            // negative limit leaves toDate alone.
                            if (toDate > refDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                                toDate = refDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                        }
                    }

                    // One day of slack lets the current time fall up to a day before fromDate,
                    // while toDate is enforced with no slack; with fromDate at day 100, a UTC time
                    // of day 99.5 still passes.
                    var ticksStep = new TimeSpan(1, 0, 0, 0);
                    DateTime curTime = DateTime.Now;
                    DateTime utcTime = curTime.ToUniversalTime();
                    // The current local time is converted to UTC before being compared against
                    // both ends of the window.
                    if (!(fromDate <= utcTime + ticksStep) || !(utcTime <= toDate))
                    {
                        throw new GenericFault030();
                    }
                    if (License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                    {
                        throw new NotImplFault031();
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    // A subscription fails only when days left is known and used up and the extra
                    // days are missing or used up as well; an unknown days-left value passes.
                    if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null &&
                        License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0.0 &&
                        (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null ||
                         License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0.0))
                    {
                        throw new OutOfMemoryException();
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new MemberAccessFault032();
                default:
                    throw new InvalidCastFault033();
            }

            // Arguments are checked after the licence, so a licence failure is reported ahead of a
            // null argument.
            if (description == null)
                throw new ArgumentNullException("description");

            if (layerToAggregate == null)
                throw new ArgumentNullException("layerToAggregate");

            if (outputWorkspaceObject == null)
                throw new ArgumentNullException("outputWorkspaceObject");

            if (String.IsNullOrEmpty(outputClassName))
                throw new ArgumentNullException("outputClassName");

            // determine the workspace given the object (which can be a workspace or featuredataset)
            var dataset = outputWorkspaceObject as IFeatureDataset;
            // A workspace is used directly and a feature dataset yields its workspace;
            // outputWorkspaceObject itself, not the resolved workspace, is what CreateFeatureClass
            // receives.
            IWorkspace workspace = outputWorkspaceObject as IWorkspace ?? ((dataset != null) ? dataset.Workspace : null);
            if (workspace == null)
            {
                throw new NotSupportedException(Resource.ConvexHullCouldNotDetermineWorkspace);
            }

            IFeatureClass resultFC = null;

            // Wraps the optional tracker; the outer finally disposes it whatever happens below.
            TrackCancelHelper track = new TrackCancelHelper(trackCancel);

            try
            {
                //look up the spatial reference from the layer's feature class
                var spatialReference = ((IGeoDataset)layerToAggregate.FeatureClass).SpatialReference ?? _unknownSpatialReference;
                // The name is corrected for the workspace before the existence test, so the class
                // under the corrected name is the one that gets replaced.
                outputClassName = DatasetUtils.CorrectDatasetName(workspace, outputClassName, true);

                // Any feature class already under that name is deleted, so the export overwrites
                // it.
                if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, outputClassName))
                    DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, outputClassName);

                track.VerifyCancellation<OperationCanceledException>();

                //regular feature class without attributes
                resultFC = FeatureClassUtils.CreateFeatureClass(outputWorkspaceObject, outputClassName, spatialReference, esriFeatureType.esriFTSimple, esriGeometryType.esriGeometryPolygon, (IFields)null, true);

                // Hull geometry is built in the spatial reference read back from the created
                // class, so the shapes match the class that stores them.
                spatialReference = ((IGeoDataset)resultFC).SpatialReference;

                track.VerifyCancellation<OperationCanceledException>();

                // The editing state is started before any write and ended in the finally below,
                // which is told through errored whether the work failed.
                var workspaceEdit = new ShapefileWorkspaceEditor(workspace);
                bool errored = false;
                try
                {
                    workspaceEdit.SetEditingState(false);

                    // isWithin decides, as documented above, whether only the selected features
                    // are read.
                    var featuresToAggregate = LayerUtils.GetFeatures(layerToAggregate, (IQueryFilter)null, isWithin, true);

                    track.VerifyCancellation<OperationCanceledException>();

                    //write the features
                    GenerateConvexHullDataset(description, featuresToAggregate, resultFC, spatialReference, bufferDistance, bufferUnit, track);

                    // A cancel after writing skips the spatial index step, which runs only for
                    // shapefile output with outputWithFields set.
                    track.VerifyCancellation<OperationCanceledException>();

                    //index shapefiles after editings
                    if (outputWithFields && TableUtils.IsShapefileDataset((IDataset)resultFC))
                        FeatureClassUtils.CreateSpatialIndex(resultFC);
                }
                catch (Exception)
                {
                    // Marks the failure for the finally block, then rethrows the original
                    // exception with its stack trace intact.
                    errored = true;
                    throw;
                }
                finally
                {
                    // Runs on success and failure alike, passing whether an exception escaped.
                    workspaceEdit.SetEditingState(errored, "");
                }
            }
            finally
            {
                ((IDisposable)track).Dispose();
            }

            return resultFC;
        }

        /// <summary>
        /// Like ExportLayerToClass, but groups the features by the values of outputFieldNames and
        /// writes one hull per distinct value combination, with the key fields copied into the
        /// output class. Names not found in the layer are left out of the output schema.
        /// </summary>
        public IFeatureClass ExportLayerFieldsToClass(IHullComputer description, IFeatureLayer layerToAggregate, string[] outputFieldNames, bool isWithin, object outputWorkspaceObject, string outputClassName, bool outputWithFields, double bufferDistance, esriUnits bufferUnit, ITrackCancel trackCancel = null)
        {
            // Same host and licence window checks as ExportLayerToClass, ending in different
            // exception types.
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if (!License.TimeLimitedLicense.Lic.HostID.HasValue || License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw new MemberAccessException();
                }
            }
            ObriNo.Licensing.Core.LicenseUsageType usageType = License.TimeLimitedLicense.Lic.UsageType;

            switch (usageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                    var refDate = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);

                    DateTime fromDate = DateTime.MinValue;
                    DateTime toDate = DateTime.MaxValue;
                    if (fromDate < refDate)
                        fromDate = refDate;

                    if (License.TimeLimitedLicense.Lic.CreationDate.HasValue)
                    {
                        if (fromDate < License.TimeLimitedLicense.Lic.CreationDate.Value)
                            fromDate = License.TimeLimitedLicense.Lic.CreationDate.Value;
                    }

                    if (License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
                    {
                        if (fromDate < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                            fromDate = License.TimeLimitedLicense.Lic.ActivationDate.Value;

                        if (License.TimeLimitedLicense.Lic.ActivationLimit.HasValue)
                        {
                            if (License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                if (toDate > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                    toDate = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                        }
                    }

                    if (License.TimeLimitedLicense.Lic.ExpirationDate.HasValue)
                    {
                        if (License.TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (toDate > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                                toDate = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }
                    }

                    if (License.TimeLimitedLicense.Lic.DayLimit.HasValue)
                    {
                        if (License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            if (toDate > refDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                                toDate = refDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                        }
                    }

                    var ticksStep = new TimeSpan(1, 0, 0, 0);
                    DateTime curTime = DateTime.Now;
                    DateTime utcTime = curTime.ToUniversalTime();
                    if (!(fromDate <= utcTime + ticksStep) || !(utcTime <= toDate))
                    {
                        throw new NotSupportedException();
                    }
                    if (License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                    {
                        throw new OutOfMemoryFault034();
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null &&
                        License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0.0 &&
                        (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null ||
                         License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0.0))
                    {
                        throw new InvalidCastFault035();
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new Exception();
                default:
                    throw new InvalidOpFault036();
            }

            if (description == null)
                throw new ArgumentNullException("description");

            if (layerToAggregate == null)
                throw new ArgumentNullException("layerToAggregate");

            if (outputWorkspaceObject == null)
                throw new ArgumentNullException("outputWorkspaceObject");

            if (String.IsNullOrEmpty(outputClassName))
                throw new ArgumentNullException("outputClassName");

            // determine the workspace given the object (which can be a workspace or featuredataset)
            var dataset = outputWorkspaceObject as IFeatureDataset;
            IWorkspace workspace = outputWorkspaceObject as IWorkspace ?? ((dataset != null) ? dataset.Workspace : null);
            if (workspace == null)
            {
                throw new NotSupportedException(Resource.ConvexHullCouldNotDetermineWorkspace);
            }

            IFeatureClass resultFC = null;

            TrackCancelHelper track = new TrackCancelHelper(trackCancel);

            try
            {
                //look up the spatial reference from the layer's feature class
                var spatialReference = ((IGeoDataset)layerToAggregate.FeatureClass).SpatialReference ?? _unknownSpatialReference;
                outputClassName = DatasetUtils.CorrectDatasetName(workspace, outputClassName, true);

                // Cancellation is checked between the schema steps, so a cancel can stop before
                // the old class is deleted or the new one created.
                track.VerifyCancellation<OperationCanceledException>();

                if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, outputClassName))
                    DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, outputClassName);

                track.VerifyCancellation<OperationCanceledException>();

                //take required fields, but modify the geometry definition
                var requiredFieldsEdit = new FeatureClassDescriptionClass().RequiredFields;
                // The default required fields are reused; only their geometry field is changed, to
                // polygon in the layer's spatial reference.
                var geometryFieldIndex = requiredFieldsEdit.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0);
                IFieldEdit shapeFieldEdit = (IFieldEdit)requiredFieldsEdit.get_Field(geometryFieldIndex);
                ((IGeometryDefEdit)shapeFieldEdit.GeometryDef).GeometryType_2 = esriGeometryType.esriGeometryPolygon;
                ((IGeometryDefEdit)shapeFieldEdit.GeometryDef).SpatialReference_2 = spatialReference;

                //get field names for the output geodatabase
                //holds the position of the field in the layer so we can just get it out in the proper order later
                Dictionary<int, int> sortIndex = new Dictionary<int, int>();

                // Only names that exist in the layer pass the Where, and i counts the names that
                // passed, so sortIndex maps that filtered index to the layer position. Example:
                // names {NAME, MISSING, CODE} with NAME at layer position 5 and CODE at 2 give
                // sortIndex {0→5, 1→2}.
                var filteredOutputFields = outputFieldNames.Where(name => ((ITable)layerToAggregate).FindField(name) > -1).Select((s, i) =>
                {
                    var table = (ITable)layerToAggregate;
                    var position = table.FindField(s);
                    var field = table.Fields.get_Field(position);
                    // sortIndex is filled as a side effect while ToArray runs, so it is complete
                    // only after this statement.
                    sortIndex[i] = position;
                    // Each field is copied through MakeLocalFieldFixup with the source workspace's
                    // SQL syntax, or with none when that workspace has no such syntax.
                    return MakeLocalFieldFixup(field, ((IDataset)layerToAggregate.FeatureClass).Workspace as ISQLSyntax);
                }).ToArray();

                //start with the required fields, then add in the attributes, in the correct order
                var fieldsEdit = new FieldsClass();
                // Required fields come first and the attributes follow, keeping the attributes in
                // filtered order.
                foreach (IField field in requiredFieldsEdit.AsEnumerable())
                    fieldsEdit.AddField(field);

                foreach (var field in filteredOutputFields)
                    fieldsEdit.AddField(field);

                var ds = (IDataset)workspace;
                IFields outputEditFields = null;
                // For shapefile output the names are shortened on a clone of the field set, and
                // that clone is validated in place of fieldsEdit.
                if (TableUtils.IsShapefileDataset(ds))
                {
                    outputEditFields = ((IClone)fieldsEdit).Clone() as IFields;
                    foreach (IField field in outputEditFields.AsEnumerable())
                        MakeLocalFieldFixup(field);
                }

                // Aliases are validated for the workspace, then the field set is made valid for
                // SDE or for file, personal or in-memory geodatabases; other workspace types get
                // only the alias step.
                IFields outputFields = GeometryPointExtensions.ValidateFieldAliases(workspace, outputEditFields ?? fieldsEdit);
                if (TableUtils.IsSDEDataset(ds))
                {
                    outputFields.MakeSdeFieldsValid();
                }
                else if (TableUtils.IsFGDBDataset(ds) || TableUtils.IsPGDBDataset(ds) || TableUtils.IsInMemoryDataset(ds))
                {
                    outputFields.MakeLocalGdbFieldsValid();
                }
                // Object ID and geometry fields are dropped, leaving the columns whose positions
                // FillIndexArray reports. Those positions are used as sortIndex keys, so this list
                // must hold the attributes in filtered order with no other field ahead of them.
                var editFieldsArray = outputFields.AsEnumerable().Where(field => field.Type != esriFieldType.esriFieldTypeOID && field.Type != esriFieldType.esriFieldTypeGeometry).ToArray();
                var editableClassFields = new FieldsClass();
                foreach (var field in editFieldsArray)
                {
                    editableClassFields.AddField(field);
                }

                track.VerifyCancellation<OperationCanceledException>();

                //create empty dataset
                var orderShapeIndices = new List<int>();
                // Creates the empty output class from the validated fields.
                resultFC = FeatureClassUtils.CreateFeatureClass(outputWorkspaceObject, outputClassName, spatialReference, esriFeatureType.esriFTSimple, esriGeometryType.esriGeometryPolygon, outputFields, true);

                track.VerifyCancellation<OperationCanceledException>();

                //compile sort index
                FillIndexArray(editableClassFields, resultFC.Fields, workspace as ISQLSyntax, orderShapeIndices);
                // FillIndexArray gives, for each field of the created class, its index in
                // editableClassFields or -1, and this loop turns that index into a layer position.
                // Example with output fields {OBJECTID, SHAPE, NAME, CODE}: {-1, -1, 0, 1} becomes
                // {-1, -1, 5, 2}, so column 2 receives layer field 5.
                for (var i = 0; i < orderShapeIndices.Count; i++)
                    if (orderShapeIndices[i] >= 0)
                        orderShapeIndices[i] = sortIndex[orderShapeIndices[i]];

                // Hull geometry is built in the spatial reference the created class reports.
                spatialReference = ((IGeoDataset)resultFC).SpatialReference;

                // Editing is started on the workspace of the created class rather than on the
                // resolved workspace.
                var workspaceEdit = new ShapefileWorkspaceEditor(((IDataset)resultFC).Workspace);
                bool errored = false;
                try
                {
                    workspaceEdit.SetEditingState(false);

                    track.VerifyCancellation<OperationCanceledException>();

                    //write the features
                    GenerateConvexHullLayer(description, layerToAggregate, outputFieldNames, isWithin, resultFC, spatialReference, bufferDistance, bufferUnit, track, orderShapeIndices);

                    track.VerifyCancellation<OperationCanceledException>();

                    //index shapefiles after editings
                    if (outputWithFields && TableUtils.IsShapefileDataset((IDataset)resultFC))
                        FeatureClassUtils.CreateSpatialIndex(resultFC);
                }
                catch (Exception)
                {
                    errored = true;
                    throw;
                }
                finally
                {
                    workspaceEdit.SetEditingState(errored, "");
                }
            }
            finally
            {
                ((IDisposable)track).Dispose();
            }

            return resultFC;
        }

        /// <summary>
        /// Builds one hull over the features of all given layers together and writes it as a single
        /// feature; each layer contributes its selection when it has one, otherwise all its
        /// features.
        /// </summary>
        public IFeatureClass ExportLayersToClass(IHullComputer description, IFeatureLayer[] layersToAggregate, object outputWorkspaceObject, string outputClassName, bool outputWithFields, double bufferDistance, esriUnits bufferUnit, ITrackCancel trackCancel = null)
        {
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if (!License.TimeLimitedLicense.Lic.HostID.HasValue || License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw new MemberAccessException();
                }
            }
            ObriNo.Licensing.Core.LicenseUsageType usageType = License.TimeLimitedLicense.Lic.UsageType;

            switch (usageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                    var refDate = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);

                    DateTime fromDate = DateTime.MinValue;
                    DateTime toDate = DateTime.MaxValue;
                    if (fromDate < refDate)
                        fromDate = refDate;

                    if (License.TimeLimitedLicense.Lic.CreationDate.HasValue)
                    {
                        if (fromDate < License.TimeLimitedLicense.Lic.CreationDate.Value)
                            fromDate = License.TimeLimitedLicense.Lic.CreationDate.Value;
                    }

                    if (License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
                    {
                        if (fromDate < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                            fromDate = License.TimeLimitedLicense.Lic.ActivationDate.Value;

                        if (License.TimeLimitedLicense.Lic.ActivationLimit.HasValue)
                        {
                            if (License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                if (toDate > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                    toDate = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                        }
                    }

                    if (License.TimeLimitedLicense.Lic.ExpirationDate.HasValue)
                    {
                        if (License.TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (toDate > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                                toDate = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }
                    }

                    if (License.TimeLimitedLicense.Lic.DayLimit.HasValue)
                    {
                        if (License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            if (toDate > refDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                                toDate = refDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                        }
                    }

                    var ticksStep = new TimeSpan(1, 0, 0, 0);
                    DateTime curTime = DateTime.Now;
                    DateTime utcTime = curTime.ToUniversalTime();
                    if (!(fromDate <= utcTime + ticksStep) || !(utcTime <= toDate))
                    {
                        throw new OutOfMemoryException();
                    }
                    if (License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                    {
                        throw new NullReferenceException();
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null &&
                        License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0.0 &&
                        (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null ||
                         License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0.0))
                    {
                        throw new InvalidOperationException();
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new InvalidCastFault037();
                default:
                    throw new NotImplFault038();
            }

            if (description == null)
                throw new ArgumentNullException("description");

            // An empty array is rejected with the same exception as null.
            if (layersToAggregate == null || (!layersToAggregate.Any()))
                throw new ArgumentNullException("layersToAggregate");

            if (outputWorkspaceObject == null)
                throw new ArgumentNullException("outputWorkspaceObject");

            // determine the workspace given the object (which can be a workspace or featuredataset)
            var dataset = outputWorkspaceObject as IFeatureDataset;
            IWorkspace workspace = outputWorkspaceObject as IWorkspace ?? ((dataset != null) ? dataset.Workspace : null);
            if (workspace == null)
            {
                throw new NotSupportedException(Resource.ConvexHullCouldNotDetermineWorkspace);
            }

            // Unlike the other exports, the class name is checked after the workspace is resolved.
            if (String.IsNullOrEmpty(outputClassName))
                throw new ArgumentNullException("outputClassName");

            IFeatureClass resultFC = null;

            TrackCancelHelper track = new TrackCancelHelper(trackCancel);
            try
            {
                // The spatial reference comes from the last layer and is passed to point
                // extraction for the features of every layer.
                var spatialReference = ((IGeoDataset)layersToAggregate.Last().FeatureClass).SpatialReference ?? _unknownSpatialReference;
                outputClassName = DatasetUtils.CorrectDatasetName(workspace, outputClassName, true);

                track.VerifyCancellation<OperationCanceledException>();

                if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, outputClassName))
                    DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, outputClassName);

                track.VerifyCancellation<OperationCanceledException>();

                //no attributes
                resultFC = FeatureClassUtils.CreateFeatureClass(outputWorkspaceObject, outputClassName, spatialReference, esriFeatureType.esriFTSimple, esriGeometryType.esriGeometryPolygon, (IFields)null, true);

                spatialReference = ((IGeoDataset)resultFC).SpatialReference;

                track.VerifyCancellation<OperationCanceledException>();

                var workspaceEdit = new ShapefileWorkspaceEditor(workspace);
                bool errored = false;
                try
                {
                    workspaceEdit.SetEditingState(false);

                    // SelectMany is lazy, so each layer is queried only when
                    // GenerateConvexHullDataset enumerates it.
                    var featuresToAggregate = layersToAggregate.SelectMany(featureLayer => LayerUtils.GetFeatures(featureLayer, (IQueryFilter)null, LayerUtils.HasSelection(featureLayer), true));

                    track.VerifyCancellation<OperationCanceledException>();

                    //write the features
                    GenerateConvexHullDataset(description, featuresToAggregate, resultFC, spatialReference, bufferDistance, bufferUnit, track);

                    track.VerifyCancellation<OperationCanceledException>();

                    //index shapefiles after editings
                    if (outputWithFields && TableUtils.IsShapefileDataset((IDataset)resultFC))
                        FeatureClassUtils.CreateSpatialIndex(resultFC);
                }
                catch (Exception)
                {
                    errored = true;
                    throw;
                }
                finally
                {
                    workspaceEdit.SetEditingState(errored, "");
                }
            }
            finally
            {
                ((IDisposable)track).Dispose();
            }

            return resultFC;
        }

        /// <summary>
        /// Computes one hull geometry in memory from the given geometries, writing nothing. The
        /// sequence is enumerated up to three times (Any, First, SelectMany), so it should be a
        /// repeatable collection; empty input, or input that yields no points, gives an empty
        /// polygon with no spatial reference.
        /// </summary>
        public IGeometry ComputeConvexHull(IEnumerable<IGeometry> geometries, IHullComputer hullComputer, double bufferDistance, esriUnits bufferUnit)
        {
            IGeometry nullGeometry = GeometryUtils.CreateEmptyGeometry(esriGeometryType.esriGeometryPolygon, (ISpatialReference)null);

            if (!geometries.Any())
                return nullGeometry;

            // The first geometry's spatial reference is used for every point and for the result.
            ISpatialReference spatialReference = geometries.First().SpatialReference;

            var pointsArray = geometries
                .SelectMany(g => GeometryPointExtensions.HullPointsOfGeometry(g, spatialReference))
                .Distinct()
                .ToArray();

            if (!pointsArray.Any())
                return nullGeometry;

            // Null is passed as the per-point callback, so no progress or cancellation happens
            // here.
            var points = hullComputer.ComputeHull(pointsArray, null);

            return CreateHullGeometry(points, spatialReference, bufferDistance, bufferUnit);
        }

        /// <summary>
        /// Appends, for each field of resultFields in order, its index in groupedFields or -1 when
        /// absent; indexToOrder must be empty on entry for its positions to line up with the result
        /// field indexes.
        /// </summary>
        private static void FillIndexArray(IFields groupedFields, IFields resultFields, ISQLSyntax syntax, List<int> indexToOrder)
        {
            if (groupedFields == null)
                throw new ArgumentNullException("groupedFields");

            if (resultFields == null)
                throw new ArgumentNullException("resultFields");

            for (int i = 0, count = resultFields.FieldCount; i < count; i++)
            {
                string fieldName = resultFields.get_Field(i).Name;
                int index;
                // With SQL syntax the lookup ignores database and owner qualification, so a result
                // field with a different qualifier still matches its grouped field.
                if (syntax != null)
                {
                    ((IFields2)groupedFields).FindFieldIgnoreQualification(syntax, fieldName, out index);
                }
                else
                {
                    index = groupedFields.FindField(fieldName);
                }

                // Any negative index is stored as -1.
                indexToOrder.Add(index >= 0 ? index : -1);
            }
        }
        #endregion

        #region Field Fixup

        /// <summary>
        /// Checks to see if a field is of the appropriate type and fixes it if needed.
        /// </summary>
        /// <param name="field">The field to convert and clone.</param>
        /// <param name="syntax">The sytnax of the field if accessing a database entry.</param>
        /// <returns>A new cloned field that is not dependent on the input field.</returns>
        private static IField MakeLocalFieldFixup(IField field, ISQLSyntax syntax)
        {
            // A new field is built rather than the source being edited, so the layer's own schema
            // is only read.
            var fieldEdit = new FieldClass();

            fieldEdit.AliasName_2 = field.AliasName;
            fieldEdit.DefaultValue_2 = field.DefaultValue;
            // Copies are always editable, nullable and not required, so rows lacking a value can
            // still be inserted.
            fieldEdit.Editable_2 = true;
            fieldEdit.IsNullable_2 = true;
            fieldEdit.Length_2 = field.Length;
            fieldEdit.Name_2 = field.Name;
            fieldEdit.Precision_2 = field.Precision;
            fieldEdit.Required_2 = false;
            fieldEdit.Scale_2 = field.Scale;
            // An object ID source becomes a plain integer, because the output schema already takes
            // its object ID from the required fields.
            fieldEdit.Type_2 = field.Type == esriFieldType.esriFieldTypeOID ? esriFieldType.esriFieldTypeInteger : field.Type;
            if (syntax != null)
            {
                string dbName;
                string ownerName;
                string tableName;
                string columnName;
                // The name is split into its parts and rebuilt from only the table and column
                // parts, dropping the database and owner parts.
                syntax.ParseColumnName(field.Name, out dbName, out ownerName, out tableName, out columnName);
                fieldEdit.Name_2 = syntax.QualifyColumnName(tableName, columnName);
            }
            return fieldEdit;
        }

        /// <summary>
        /// Shortens a field name that is too long for a shapefile.
        /// </summary>
        /// <param name="field">The field to fix.</param>
        /// <returns>The same field, renamed if needed.</returns>
        private static IField MakeLocalFieldFixup(IField field)
        {
            // Leading and trailing dots and underscores are ignored when measuring; a field of 10
            // characters or fewer by that measure is returned with its name unchanged.
            var name = field.Name.Trim(@"._".ToCharArray());

            if (name.Length <= 10/* shape file shortname prefix fix up */)
                return field;

            // Keeps the part after the last dot, so parcels.OWNER_NAME becomes OWNER_NAME, which
            // at 10 characters is kept.
            var lastIndex = name.LastIndexOfAny(@".".ToCharArray());
            if (lastIndex > 0 && lastIndex < name.Length - 1)
            {
                name = name.Substring(lastIndex + 1);
            }

            if (name.Length > 10)
            {
                // Still too long: keep the part after the last underscore, so LONG_FIELD_NAME
                // becomes NAME. A name with neither separator stays over 10 characters, and
                // different fields can end up with the same name.
                lastIndex = name.LastIndexOfAny(@"_".ToCharArray());
                if (lastIndex > 0 && lastIndex < name.Length - 1)
                {
                    name = name.Substring(lastIndex + 1);
                }
            }

            ((IFieldEdit)field).Name_2 = name;
            // The field passed in is renamed in place and returned.
            return field;
        }

        #endregion

        #region Mix Geometries
        /// <summary>
        /// Turns hull points into a polygon, buffered by bufferDistance where the tolerance rules
        /// allow. One point becomes a buffered point; points with area go through the multipoint
        /// ConvexHull; otherwise the points are written into a polygon directly and, when that
        /// polygon is empty, buffered as a polyline.
        /// </summary>
        private IGeometry CreateHullGeometry(IEnumerable<HullPoint> points, ISpatialReference spatialReference, double bufferDistance, esriUnits bufferUnit)
        {
            // Points are consumed in the reverse of the order ComputeHull returned them.
            HullPoint[] pointArray = points.Reverse().ToArray();

            var tolerance = spatialReference as ISpatialReferenceTolerance;
            // Converts the distance from bufferUnit into the units of the spatial reference.
            double distance = SoldeVik.Utils.AL.UnitConverter.ConvertUnits(bufferDistance, bufferUnit, (ISpatialReferenceInfo)spatialReference);
            // Buffering needs a tolerance-aware spatial reference, and is then skipped only when
            // its XY tolerance is flagged too large and the distance is below that tolerance; a
            // tolerance of 0.001 flagged too large with a distance of 0.0005 skips buffering.
            bool requiresBuffer = tolerance != null &&
                (tolerance.XYToleranceValid != esriSRToleranceEnum.esriSRToleranceTooLarge || Math.Abs(distance) >= tolerance.XYTolerance);

            // A single point is buffered directly; when buffering is not required or throws a COM
            // error, it falls through to the general path.
            if (pointArray.Length == 1)
            {
                var point = new PointClass { X = pointArray[0].X, Y = pointArray[0].Y, SpatialReference = spatialReference };
                try
                {
                    if (requiresBuffer)
                        return BufferGeometry(point, distance);
                }
                catch (COMException)
                {
                }
            }

            IMultipoint multipoint = new MultipointClass { SpatialReference = spatialReference };
            IPointCollection nativePointCol = (IPointCollection)multipoint;
            for (int i = 0; i < pointArray.Length; i++)
            {
                var pt = new PointClass { SpatialReference = spatialReference, X = pointArray[i].X, Y = pointArray[i].Y };
                nativePointCol.AddPoint(pt);
            }

            IGeometry hull = GeometryUtils.CreateEmptyGeometry(esriGeometryType.esriGeometryPolygon, spatialReference);

            // Zero points give an empty multipoint, and the empty polygon is returned.
            if (GeometryUtils.IsNullOrEmpty((IGeometry)multipoint))
                return hull;

            // ConvexHull returns a polygon only for a hull with area; one point or collinear
            // points give a lower-dimension geometry, handled in the else branch.
            IGeometry result = ((ITopologicalOperator)multipoint).ConvexHull();
            bool hullCalulated = false;
            if (result is IPolygon)
            {
                hullCalulated = true;

                // A positive distance buffers the hull; otherwise, when the tolerance is flagged
                // too large, the hull is widened by ten times the XY tolerance, e.g. 0.01 for a
                // tolerance of 0.001.
                if (requiresBuffer && distance > 0)
                {
                    hull = BufferGeometry(result, distance);
                }
                else if (tolerance != null && tolerance.XYToleranceValid == esriSRToleranceEnum.esriSRToleranceTooLarge)
                {
                    hull = ((ITopologicalOperator)result).Buffer(tolerance.XYTolerance * 10);
                }
            }
            else
            {
                // Degenerate hulls: the points are written straight into a polygon through the
                // geometry bridge, which simplification may reduce to empty.
                hull = new PolygonClass { SpatialReference = spatialReference };

                var resultPoints = pointArray.Select(x => new WKSPoint { X = x.X, Y = x.Y }).ToArray();

                IGeometryBridge2 geomBridge = (IGeometryBridge2)GeometryUtils.GetGeometryEnvironment();

                WKSPoint[] array2 = resultPoints;
                geomBridge.SetWKSPoints((IPointCollection4)hull, ref array2);
            }
            // Simplify makes the polygon topologically correct before its emptiness is tested
            // below.
            GeometryUtils.Simplify(hull);

            // Single-point and area hulls are returned here; only the degenerate path goes on to
            // the buffering steps below.
            if (pointArray.Length == 1 || hullCalulated)
                return hull;

            if (!requiresBuffer)
                return hull;

            //if we have a good hull, return it
            if (!hull.IsEmpty)
            {
                // A buffer failure keeps the unbuffered hull.
                try
                {
                    //this might throw COMException, "Invalid Geometry: third-party error"
                    hull = BufferGeometry(hull, distance);
                }
                catch (COMException)
                {
                }

                return hull;
            }

            //degenerate hulls
            IPolyline degeneratePoly = new PolylineClass { SpatialReference = spatialReference };

            // For an empty degenerate polygon, the points except the last are set as a polyline
            // instead, and that line is buffered.
            WKSPoint[] resultPointsDegenerate = (pointArray.Select(x => new WKSPoint { X = x.X, Y = x.Y })).ToArray();

            IGeometryBridge2 degenerateGeomBridge = (IGeometryBridge2)GeometryUtils.GetGeometryEnvironment();

            WKSPoint[] newPoints = resultPointsDegenerate.Take(resultPointsDegenerate.Length - 1).ToArray();
            degenerateGeomBridge.SetWKSPoints((IPointCollection4)degeneratePoly, ref newPoints);

            GeometryUtils.Simplify(degeneratePoly);

            IGeometry buffered = null;
            try
            {
                buffered = BufferGeometry(degeneratePoly, distance);
            }
            catch (COMException)
            {
            }

            // If buffering failed or produced nothing, the empty polygon is returned.
            if (buffered != null && !buffered.IsEmpty)
                return buffered;

            return hull;
        }

        /// <summary>
        /// Buffers one geometry by bufferDistance with a BufferConstruction set to the right side,
        /// curved output and flat ends, and returns the first result, or the input itself when no
        /// buffer is produced. COM errors from the construction reach the caller.
        /// </summary>
        private static IGeometry BufferGeometry(IGeometry result, double bufferDistance)
        {
            // ConstructBuffers works on a geometry enumeration, so the single geometry is wrapped
            // in a bag that carries its spatial reference.
            IGeometryCollection geomCol = new GeometryBagClass { SpatialReference = result.SpatialReference };
            geomCol.AddGeometry(result);

            var _constructionOperator = new BufferConstructionClass();
            ((IBufferConstructionProperties)_constructionOperator).SideOption = esriBufferConstructionSideEnum.esriBufferRight;
            ((IBufferConstructionProperties)_constructionOperator).GenerateCurves = true;
            ((IBufferConstructionProperties)_constructionOperator).EndOption = esriBufferConstructionEndEnum.esriBufferFlat;

            var resultbag = new GeometryBagClass { SpatialReference = result.SpatialReference };

            _constructionOperator.ConstructBuffers((IEnumGeometry)geomCol, bufferDistance, resultbag);
            if (resultbag.GeometryCount > 0)
                return resultbag.get_Geometry(0);

            return result;
        }
        #endregion
    }
}
