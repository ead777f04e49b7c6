/*
 * Splits the overlapping polygons of an input feature layer into a new feature class, after it
 * checks the time-limited license and the required parameters. Execute resolves the output
 * workspace and spatial reference, replaces any existing class with the same name, clones the
 * input fields (plus an optional id field) and creates the result class. It then runs
 * PerformProcessing inside a load-only scope and an editing state. PerformProcessing gives a
 * search cursor and the total envelope to a ShapeBufferWriter and reads back geometries tagged
 * with a source OID. Each run of consecutive geometries with the same OID is merged and written as
 * one feature that carries that source feature's attributes, while progress and cancellation pass
 * through Callback using the static _monitor and _stepsCount fields.
 */
using System;
using System.Collections.Generic;
using SoldeVik.Common.Converters;
using SoldeVik.Common;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils.AL;
using System.Runtime.InteropServices;
using BriteTra.Resources;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Set the properties, then call Execute. Besides the result it returns, Execute only writes
    /// back the resolved OutputSpatialReference.
    /// </summary>
    public class SplitOverlappingPolygonsExecutor
    {
        #region Inner fields

        private IFeatureLayer _inputFeatureLayer;
        private bool _useSelectedFeatures;
        private object _outputStorage; // IWorkspace or IFeatureDataset
        private string _outputFeatureClassName;
        private ISpatialReference _outputSpatialReference;
        private bool _fillInHoles;
        private bool _addIdField;
        private string _idFieldName;
        /// <summary>
        /// Static, so it is shared by all instances. PerformProcessing assigns it before the writer
        /// starts calling Callback, which reads it on every report.
        /// </summary>
        private static TrackCancelHelper _monitor;
        /// <summary>
        /// Features per progressor step, computed as total / 100 and raised to at least 1 so the
        /// modulo in Callback never divides by zero. For example, 250 features give 2, and 50
        /// features give 0, which is then raised to 1.
        /// </summary>
        private int _stepsCount;

        #endregion

        #region Properties

        /// <summary>
        /// Input (reserved) layer
        /// </summary>
        public IFeatureLayer InputFeatureLayer
        {
            get
            {
                return _inputFeatureLayer;
            }
            set
            {
                _inputFeatureLayer = value;
            }
        }

        /// <summary>
        /// Use only selected features for processing
        /// </summary>
        public bool UseSelectedFeatures
        {
            get
            {
                return _useSelectedFeatures;
            }
            set
            {
                _useSelectedFeatures = value;
            }
        }

        /// <summary>
        /// Output storage - can be IWorkspace or IFeatureDataset
        /// </summary>
        public object OutputStorage
        {
            get
            {
                return _outputStorage; 
            }
            set
            {
                _outputStorage = value; 
            }
        }

        /// <summary>
        /// Output feature class name
        /// </summary>
        public string OutputFeatureClassName
        {
            get
            {
                return _outputFeatureClassName; 
            }
            set
            {
                _outputFeatureClassName = value; 
            }
        }

        /// <summary>
        /// Output spatial reference
        /// </summary>
        public ISpatialReference OutputSpatialReference
        {
            get
            {
                return _outputSpatialReference; 
            }
            set
            {
                _outputSpatialReference = value; 
            }
        }

        /// <summary>
        /// Flag that indicates whether we should try to fill in holes in the output polygons
        /// </summary>
        public bool FillInHoles
        {
            get
            {
                return _fillInHoles;
            }
            set
            {
                _fillInHoles = value;
            }
        }

        /// <summary>
        /// Flag that indicates whether to add an id field in output featrue class
        /// </summary>
        public bool AddIdField
        {
            get
            {
                return _addIdField; 
            }
            set
            {
                _addIdField = value; 
            }
        }

        /// <summary>
        /// Name of the id field in output featrue class
        /// </summary>
        public string IdFieldName
        {
            get
            {
                return _idFieldName;
            }
            set
            {
                _idFieldName = value;
            }
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Maps the negative codes returned by the writer to user messages, and several codes share
        /// the internal-error text. A code missing from this map falls back to the CHECK_FAILED
        /// message in PerformProcessing.
        /// </summary>
        private static Dictionary<ResultCode, string> _errorMessages = new Dictionary<ResultCode, string>
        {
            {ResultCode.CHECK_FAILED, Resource.SplitOverlappingPolygonsExecutor_InternalError},
            {ResultCode.INVALID_INPUT, Resource.SplitOverlappingPolygonsExecutor_InternalError},
            {ResultCode.DEGENERATED_POLYGON, Resource.SplitOverlappingPolygonsExecutor_DegeneratedPolygon},
            {ResultCode.NO_DECOMPOSE, Resource.SplitOverlappingPolygonsExecutor_InternalError},
            {ResultCode.FIXGEOMETRY_FAILED, Resource.SplitOverlappingPolygonsExecutor_FixGeometryFailed},
            {ResultCode.INCOMPATIBLE_GEOMETRIES, Resource.SplitOverlappingPolygonsExecutor_InternalError},
            {ResultCode.TOO_BIG_GEOMETRY, Resource.SplitOverlappingPolygonsExecutor_TooBigGeometry},
            {ResultCode.PREVENT_CYCLING, Resource.SplitOverlappingPolygonsExecutor_PreventCycling},
            {ResultCode.SIMPLEPOLYGON_FAILED, Resource.SplitOverlappingPolygonsExecutor_InternalError},
            {ResultCode.NTS_FAILURE, Resource.SplitOverlappingPolygonsExecutor_InternalError}
        };

        /// <summary>
        /// Gets error description for specified error status code
        /// </summary>
        public static Dictionary<ResultCode, string> ErrorMessages
        {
            get
            {
                return _errorMessages;
            }
        }

        #endregion

        #region Utility methods

        private IWorkspace Workspace
        {
            get
            {
                // based on *known* storage types (IWorkspace, IFeatureDataset) find actual workspace
                IWorkspace ws = OutputStorage as IWorkspace;
                // if it is not a workspace, then it must be a feature dataset
                if (ws == null)
                {
                    // Storage that is neither type fails this cast with an InvalidCastException. A
                    // null storage is rejected earlier by VerifyInput, because Execute only reads
                    // this property after verification.
                    ws = ((IFeatureDataset)OutputStorage).Workspace;
                }
                return ws;
            }
        }

        #endregion

        /// <summary>
        /// Executes splitting of overlapping polygons using current parameters and returns resulted feature class
        /// </summary>
        public IFeatureClass Execute(ITrackCancel trackCancel = null)
        {
            // The license check runs before input verification, so a failing license throws even
            // when parameters are missing. When the license is bound to a host, its stored id must
            // be present and equal this machine's code.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                int? hostId = TimeLimitedLicense.Lic.HostID;
                if (!hostId.HasValue || hostId.Value != MachineIdentity.MachineCode)
                    throw new InvalidCastFault152();
            }

            // Perpetual and trial licenses are tested against a computed validity window, and
            // subscriptions against their remaining days. None and any other usage type throw.
            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                {
                    DateTime? protectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
                    // Without a protection date, the capture time is year 1, so this source does
                    // not narrow the window start.
                    DateTime effective_capture_time = protectionDate.HasValue
                        ? protectionDate.Value
                        : new DateTime(1, 1, 1);
                    // The window starts fully open and each known date narrows it. The start moves
                    // to the latest of the capture, creation and activation dates. The end moves
                    // to the earliest of activation plus the activation limit, the expiration date
                    // when it is enabled, and capture plus the day limit.
                    DateTime effective_start = DateTime.MinValue;
                    DateTime effective_end = DateTime.MaxValue;

                    if (effective_start < effective_capture_time)
                        effective_start = effective_capture_time;

                    DateTime? creationDate = TimeLimitedLicense.Lic.CreationDate;
                    if (creationDate.HasValue && effective_start < creationDate.Value)
                        effective_start = creationDate.Value;

                    DateTime? activationDate = TimeLimitedLicense.Lic.ActivationDate;
                    if (activationDate.HasValue)
                    {
                        if (effective_start < activationDate.Value)
                            effective_start = activationDate.Value;

                        int? activationLimit = TimeLimitedLicense.Lic.ActivationLimit;
                        if (activationLimit.HasValue && activationLimit.Value > 0)
                        {
                            // For example, activation on day D with a 30-day limit ends the window
                            // at D + 30 days, unless an earlier end is already set.
                            if (effective_end > activationDate.Value.AddDays(activationLimit.Value))
                                effective_end = activationDate.Value.AddDays(activationLimit.Value);
                        }
                    }

                    DateTime? expirationDate = TimeLimitedLicense.Lic.ExpirationDate;
                    if (expirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate)
                    {
                        if (effective_end > expirationDate.Value)
                            effective_end = expirationDate.Value;
                    }

                    int? dayLimit = TimeLimitedLicense.Lic.DayLimit;
                    // A day limit of zero or less is ignored, as is an activation limit of zero or
                    // less.
                    if (dayLimit.HasValue && dayLimit.Value > 0)
                    {
                        if (effective_end > effective_capture_time.AddDays(dayLimit.Value))
                            effective_end = effective_capture_time.AddDays(dayLimit.Value);
                    }

                    // The one-day grace applies only to the start: the check passes when now is no
                    // more than one day before the start and not after the end. Now is taken in
                    // UTC.
                    var extra_days = new TimeSpan(1, 0, 0, 0);
                    DateTime now = DateTime.Now.ToUniversalTime();

                    if (!(effective_start <= now + extra_days && now <= effective_end))
                        throw new InvalidCastException();

                    if (TimeLimitedLicense.Lic.UsageType == default(ObriNo.Licensing.Core.LicenseUsageType))
                        throw new GenericFault153();
                    break;
                }
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                {
                    // A subscription passes while days remain, or after they run out if extra days
                    // remain. A missing days-left value also passes.
                    TimeSpan? daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0)
                    {
                        TimeSpan? extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0)
                            throw new OutOfMemoryFault154();
                    }
                    break;
                }
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new OutOfMemoryException();
                default:
                    throw new NotSupportedException();
            }

            // Parameters are checked after licensing and before anything in the output workspace
            // is touched.
            VerifyInput();

            // The helper wraps the optional ITrackCancel and is disposed when Execute returns or
            // throws.
            using (TrackCancelHelper monitor = new TrackCancelHelper(trackCancel))
            {
                monitor.Message = Properties.Resources.LocalizedText0411;
                
                // For the spatial reference, an explicit value wins, then the feature class's,
                // then the layer's, and the chosen one is stored back into OutputSpatialReference.
                IFeatureClass inputFC = InputFeatureLayer.FeatureClass;

                // spatial reference
                OutputSpatialReference = OutputSpatialReference 
                    ?? ((IGeoDataset)inputFC).SpatialReference 
                    ?? ((IGeoDataset)InputFeatureLayer).SpatialReference;

                // output workspace and feature class name
                IWorkspace outputWorkspace = Workspace;
                // The name is first adjusted to the workspace's rules. An existing feature class
                // with that name is then deleted, so a second run with the same name overwrites
                // the earlier result.
                string outputFCName = outputWorkspace.CorrectDatasetName(OutputFeatureClassName, true);
                if (outputWorkspace.NameExists(esriDatasetType.esriDTFeatureClass, outputFCName))
                {
                    outputWorkspace.RemoveDatasetForcibly(esriDatasetType.esriDTFeatureClass, outputFCName);
                }

                // Calculate type of target feature class. We must check it, because not all data formats support exact numeric and float types.
                GxTableType tableType = TableUtils.DetectGxTableType((IDataset)outputWorkspace);
                // Shape type
                esriGeometryType shapeType = inputFC.ShapeType;
                // Field list
                IFields inputFields = inputFC.Fields;
                // Indices of input fields treated as service fields, filled by CloneFields. With
                // the id option, the input OID field index is appended after the id field is
                // added. The list then drives the field mapping that CopyFieldValues uses for each
                // output feature.
                List<int> servieFieldsIndices = new List<int>();

                IFields targetFields = inputFields.CloneFields(tableType, shapeType, servieFieldsIndices, null, new int[0]);
                targetFields.UpdateAliases(InputFeatureLayer as ILayerFields);
                
                // Add ID field if such an option is checked
                if (this.AddIdField)
                {
                    IField idField = SoldeVik.Utils.AL.FieldExtensionMethods.CreateIdField(IdFieldName);
                    ((IFieldsEdit)targetFields).AddField(idField);

                    servieFieldsIndices.Add(inputFields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0));
                }

                // The mapping is set once all target fields exist. It is updated again after the
                // class is created, because CorrectFieldNames and the workspace may change the
                // field names.
                targetFields.ResetServiceFieldsMapping(servieFieldsIndices);

                // Create compatible field names for a new class
                ((IDataset)inputFC).Workspace.CorrectFieldNames(outputWorkspace, tableType, ref targetFields).AsReadOnly();
                // The class is created in OutputStorage, so it lands inside the feature dataset
                // when one was given, otherwise directly in the workspace.
                IFeatureClass resultFC = FeatureClassUtils.CreateFeatureClass(OutputStorage, outputFCName, OutputSpatialReference, inputFC.FeatureType, shapeType, targetFields, true);

                targetFields.UpdateFieldMappingEx(resultFC.Fields, outputWorkspace as ISQLSyntax, servieFieldsIndices);

                // Load-only mode and the editing state wrap the whole insert pass. On any
                // exception, failed is set before the finally block runs, so the editing state is
                // closed with the failure flag and the exception still propagates.
                using (LoadOnlyScope loadOnlyScope = new LoadOnlyScope(resultFC))
                {
                    ShapefileWorkspaceEditor editor = new ShapefileWorkspaceEditor(outputWorkspace);
                    bool failed = false;
                    editor.SetEditingState(false);
                    try
                    {
                        this.PerformProcessing(resultFC, servieFieldsIndices, monitor);
                    }
                    catch (Exception)
                    {
                        failed = true;
                        throw;
                    }
                    finally
                    {
                        editor.SetEditingState(failed, "");
                    }
                }
                // Cancellation is checked again after the edit scope closes, so a cancel near the
                // end stops Execute before the spatial index is built.
                monitor.VerifyCancellation<OperationCanceledException>();

                // create spatial index
                if (((IDataset)resultFC).IsShapefileDataset())
                {
                    // Only shapefile outputs get an explicit spatial index here.
                    monitor.Message = Properties.Resources.LocalizedText0511;
                    resultFC.CreateSpatialIndex();
                }
                return resultFC;
            }
        }

        /// <summary>
        /// Counts the features to process, sets up the progressor, and then streams the writer's
        /// output into the result class. Inner computations use the input class's spatial
        /// reference, not the output's. Each source OID's run of geometries becomes one inserted
        /// feature.
        /// </summary>
        private void PerformProcessing(IFeatureClass resultFC, IList<int> servieFieldsIndices, TrackCancelHelper monitor)
        {
            // determine count of polygons to process
            int featureCountAll, featureCountSelected;
            this.InputFeatureLayer.CountLayerFeatures(out featureCountSelected, out featureCountAll);

            // The total reflects the selection only when UseSelectedFeatures is set, which matches
            // the cursor that GetSearchCursor returns.
            int total = UseSelectedFeatures ? featureCountSelected : featureCountAll;

            // calculate underlying spatial reference, that will be used for inner computations (target feature class SR may be not the best one)
            ISpatialReference sr = ((IGeoDataset)InputFeatureLayer.FeatureClass).SpatialReference;

            _monitor = monitor;
            _stepsCount = total / 100;
            
            if (_stepsCount == 0) _stepsCount = 1;
            
            // set page to count of polygons to process, initialize progressor
            _monitor.SetProgressorValues(0, total, _stepsCount);

            // messages
            monitor.Message = Resource.SplitOverlappingPolygonsExecutor_SplittingFeatures;

            IFeatureCursor outCursor = null;
            IFeatureCursor inCursor = null;
            ShapeBufferWriter executor = null;
            try
            {
                // One buffer is reused for every inserted feature, and the insert cursor is opened
                // with buffering on.
                IFeatureBuffer featureBuffer = resultFC.CreateFeatureBuffer();

                // create output feature cursor
                outCursor = resultFC.Insert(true);

                // prepare to run
                executor = new ShapeBufferWriter(sr, new ShapeBufferWriter.ProgressCallback(this.Callback), FillInHoles);

                // get total boundary of all geometries
                inCursor = GetSearchCursor(InputFeatureLayer, UseSelectedFeatures);
                // The first cursor only feeds the boundary calculation and is then released. A
                // fresh cursor over the same features goes to the writer, since the first one may
                // have been read to its end.
                IEnvelope boundaryEnvelope = this.CalculateBoundary(inCursor);
                Marshal.ReleaseComObject(inCursor);

                inCursor = GetSearchCursor(InputFeatureLayer, UseSelectedFeatures);
                executor.SetCursor(inCursor);

                // A negative return is an error code. Known codes throw their mapped message, and
                // unknown codes throw the CHECK_FAILED text.
                int error = executor.WriteEnvelopeBuffer(boundaryEnvelope);
                if (error < 0)
                {
                    string errorMsg;
                    if (_errorMessages.TryGetValue((ResultCode)error, out errorMsg))
                    {
                        throw new Exception(errorMsg);
                    }
                    throw new Exception(_errorMessages[ResultCode.CHECK_FAILED]);
                }

                // prepare output 
                List<IGeometry> outputGeometries = new List<IGeometry>();
                // Geometries are buffered until the reported OID changes, and each run is then
                // written as one feature. Starting at -1 means the first change flushes an empty
                // list, which WriteGeometry ignores. For example, OIDs 5, 5, 7 write feature 5
                // with two parts when 7 arrives, then feature 7 after the loop. An OID that
                // appears again after a different one is written as a separate feature.
                int previousOID = -1;
                while (true)
                {
                    int outputOID;
                    IGeometry currentGeometry = executor.ReadGeometry(out outputOID);
                    // A null geometry ends the stream.
                    if (currentGeometry == null) break;

                    // A negative OID carries an error code instead of a source feature id, and it
                    // is translated the same way as the envelope error.
                    if (outputOID < 0) // error occurred
                    {
                        ResultCode error2 = (ResultCode)outputOID;
                        string errorMsg;
                        if (_errorMessages.TryGetValue(error2, out errorMsg))
                        {
                            throw new Exception(errorMsg);
                        }
                        throw new Exception(_errorMessages[ResultCode.CHECK_FAILED]);
                    }
                    if (outputOID != previousOID)
                    {
                        WriteGeometry(outputGeometries, servieFieldsIndices, featureBuffer, outCursor, previousOID);
                        outputGeometries.Clear();
                        previousOID = outputOID;
                    }
                    outputGeometries.Add(currentGeometry);
                }

                // process last feature
                WriteGeometry(outputGeometries, servieFieldsIndices, featureBuffer, outCursor, previousOID);

            }
            finally
            {
                // Cursors are released, and the writer is cleared and disposed, even when an error
                // or a cancel aborts the loop.
                if (outCursor != null) Marshal.ReleaseComObject(outCursor);
                if (inCursor != null) Marshal.ReleaseComObject(inCursor);
                if (executor != null)
                {
                    executor.ClearConverter();
                    executor.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the area the writer must cover. For all features this is the class extent. For a
        /// selection it is the min/max over the features the cursor yields. It returns null when
        /// the layer or cursor is missing.
        /// </summary>
        private IEnvelope CalculateBoundary(IFeatureCursor cursor)
        {
            IFeatureLayer layer = InputFeatureLayer;

            // all features are processed - extent of the whole feature class
            if (!UseSelectedFeatures && layer != null)
                return ((IGeoDataset)layer.FeatureClass).Extent;

            if (layer == null || cursor == null)
                return null;

            // The class extent supplies an envelope object, and its coordinates are then replaced
            // with the bounds gathered from the cursor.
            IEnvelope envelope = ((IGeoDataset)layer.FeatureClass).Extent;

            // The bounds start inverted so that the first feature's extent replaces them.
            double xMin = double.MaxValue;
            double yMin = double.MaxValue;
            double xMax = double.MinValue;
            double yMax = double.MinValue;

            IFeature feature;
            while ((feature = cursor.NextFeature()) != null)
            {
                double featureXMin, featureYMin, featureXMax, featureYMax;
                feature.Extent.QueryCoords(out featureXMin, out featureYMin, out featureXMax, out featureYMax);
                if (featureXMin < xMin) xMin = featureXMin;
                if (featureYMin < yMin) yMin = featureYMin;
                if (featureXMax > xMax) xMax = featureXMax;
                if (featureYMax > yMax) yMax = featureYMax;
            }

            envelope.PutCoords(xMin, yMin, xMax, yMax);
            return envelope;
        }

        /// <summary>
        /// Both paths use an empty query filter and a recycling cursor, which reuses one feature
        /// object per row. Callers must therefore not keep feature references across NextFeature
        /// calls.
        /// </summary>
        private static IFeatureCursor GetSearchCursor(IFeatureLayer layer, bool useSelectedFeatures)
        {
            IQueryFilter filter = new QueryFilterClass();
            bool recycling = true;

            // With a selection, the cursor comes from the layer's selection set.
            if (useSelectedFeatures)
            {
                ICursor cursor;
                LayerUtils.GetSelectionSet(layer).Search(filter, recycling, out cursor);
                return (IFeatureCursor)cursor;
            }

            // Without a selection, the display table search is used when the layer provides one,
            // with a plain layer search as the fallback.
            IDisplayTable displayTable = layer as IDisplayTable;
            if (displayTable != null)
                return (IFeatureCursor)displayTable.SearchDisplayTable(filter, recycling);

            return layer.Search(filter, recycling);
        }

        /// <summary>
        /// Merges polygons into one. For each input, its first ring is copied as a new ring. Every
        /// later ring is copied and, if it is exterior, reversed so it is added as a hole. The
        /// spatial reference is taken from the first element, so the list must not be empty;
        /// WriteGeometry only calls this with two or more geometries.
        /// </summary>
        public static IGeometry BuildMultipartPolygon(List<IGeometry> outputGeometries)
        {
            IPolygon outPolygon = new PolygonClass();
            outPolygon.SpatialReference = outputGeometries[0].SpatialReference;
            for (int i=0;i<outputGeometries.Count;++i)
            {
                IGeometryCollection polygon = (IGeometryCollection)outputGeometries[i];
                int j = 0;
                IPointCollection pts = (IPointCollection)polygon.Geometry[j];
                // first polygon
                IPointCollection ptsRet = new RingClass();
                ptsRet.AddPointCollection(pts);
                IGeometry[] geoms = { (IGeometry)ptsRet };
                ShapeReader.GeometryCollectionHelpers.AddGeometries(outPolygon as IGeometryCollection, ref geoms);
                
                // additional parts
                
                ++j;
                while (j < polygon.GeometryCount)
                {
                    pts = (IPointCollection)polygon.Geometry[j];
                    IPointCollection ptsHole = new RingClass();
                    ptsHole.AddPointCollection(pts);
                    IGeometry[] holeGeoms = new IGeometry[1];
                    holeGeoms[0] = (IGeometry)ptsHole;
                    if (((IRing)ptsHole).IsExterior) ((IRing2)ptsHole).ReverseOrientation();
                    ShapeReader.GeometryCollectionHelpers.AddGeometries(outPolygon as IGeometryCollection, ref holeGeoms);
                    ++j;
                }
            }
            return outPolygon;
        }

        /// <summary>
        /// Writes nothing for an empty list, writes a single geometry directly, and merges several
        /// geometries into one multipart polygon first.
        /// </summary>
        private void WriteGeometry(List<IGeometry> outputGeometries, IList<int> servieFieldsIndices, IFeatureBuffer featureBuffer, IFeatureCursor outCursor, int previousOID)
        {
            if (outputGeometries.Count == 0)
                return;

            if (outputGeometries.Count == 1)
            { // no need to combine multipart geometry
                WriteGeometry(outputGeometries[0], servieFieldsIndices, featureBuffer, outCursor, previousOID);
                return;
            }
            var multipartGeometry = BuildMultipartPolygon(outputGeometries);
            WriteGeometry(multipartGeometry, servieFieldsIndices, featureBuffer, outCursor, previousOID);
        }

        /// <summary>
        /// Attributes come from the source feature fetched by previousOID, copied through the
        /// service-field mapping onto the shared buffer before the insert.
        /// </summary>
        private void WriteGeometry(IGeometry outputGeometry, IList<int> servieFieldsIndices, IFeatureBuffer featureBuffer, IFeatureCursor outCursor, int previousOID)
        {
            // create and fill output feature buffer
            IFeature originalFeature = InputFeatureLayer.FeatureClass.GetFeature(previousOID);
            featureBuffer.Shape = outputGeometry;
            RowBufferExtensions.CopyFieldValues((IRowBuffer)featureBuffer, servieFieldsIndices, (IRow)originalFeature);

            // insert feature
            outCursor.InsertFeature(featureBuffer);
        }

        /// <summary>
        /// Called by the writer for progress. A pending cancel throws OperationCanceledException
        /// from here, which unwinds through PerformProcessing's cleanup. It always returns true.
        /// </summary>
        private bool Callback(int featureReported)
        {
            var monitor = _monitor;

            // do the following only in case if cancel button was pressed:
            monitor.VerifyCancellation<OperationCanceledException>();

            // Negative reports skip stepping but still get the cancellation check.
            if (featureReported < 0)
                return true;

            // Steps once every _stepsCount features. For example, with 250 features the step size
            // is 2, so every even report advances the progressor.
            if (featureReported % _stepsCount == 0)
                _monitor.Step();

            return true;
        }

        #region Verification

        /// <summary>
        /// Checks only that the parameters are present. An empty output name is rejected with a
        /// different exception than a null one. The type of OutputStorage is not checked here and
        /// only surfaces in the Workspace property.
        /// </summary>
        private void VerifyInput()
        {
            if (InputFeatureLayer == null)
                throw new RequiredParameterNullException("inFeatureLayer");
            if (OutputStorage == null)
                throw new RequiredParameterNullException("outputStorage");
            if (OutputFeatureClassName == null)
                throw new RequiredParameterNullException("outFeatureClassName");
            if (OutputFeatureClassName.Length == 0)
                throw new InvalidRequiredParameterException("outFeatureClassName");
        }

        #endregion
    }
}
