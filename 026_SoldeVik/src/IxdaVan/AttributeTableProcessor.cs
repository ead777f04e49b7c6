/*
 * Runs a row-by-row processing pass over an attribute table with progress reporting, cancellation
 * checks and an edit session around the output. Subclasses supply the input cursor, the output
 * dataset and a RowOperator through the virtual hooks. Run calls PrepareExecution, switches the
 * output into load-only mode under a schema lock, and calls ProcessRows inside the edit session.
 * It then restores load-only mode in a finally block and calls AfterExecution. ProcessRows pulls
 * each row from the cursor and hands it to the operator. The static helpers simplify geometries
 * through the ArcObjects topological interfaces.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
    public class AttributeTableProcessor
    {
        /// <summary>
        /// Fixed at construction; ProcessRows reads it only to decide whether an empty input ends
        /// the run early.
        /// </summary>
        private readonly bool _bMultiThreadEnabled;

        private IAttributeTable _input;
        private bool _bStopWork;
        private bool _bSuccessful;

        /// <summary>
        /// Starts at -1, meaning not yet counted; Execute2 caches the count here and ProcessRows
        /// overwrites it.
        /// </summary>
        private int _inputCount = -1;
        /// <summary>
        /// Upper bound of the progressor; -1 until SetTotalSteps sets it or ProcessRows copies the
        /// input count into it.
        /// </summary>
        private int _outputCount = -1;

        public AttributeTableProcessor(IAttributeTable input, bool bMultiThreadEnabled)
        {
            _bMultiThreadEnabled = bMultiThreadEnabled;
            SourceTable          = input;
            // A new processor starts not complete and with load-only mode requested for the
            // output.
            IsComplete           = false;
            LoadOnlyMode         = true;
        }

        #region Properities

        public IAttributeTable SourceTable {
            get { return _input; }
            protected set { _input = value; }
        }

        /// <summary>
        /// Uses the display table when the source exposes IDisplayTable, and otherwise the source's
        /// own attribute table.
        /// </summary>
        public ITable Table {
            get
            {
                IDisplayTable dt = _input as IDisplayTable;
                return dt == null ? _input.AttributeTable : dt.DisplayTable;
            }
        }

        public bool IsComplete {
            get { return _bStopWork; }
            protected set { _bStopWork = value; }
        }

        public bool LoadOnlyMode {
            get { return _bSuccessful; }
            set { _bSuccessful = value; }
        }

        #endregion

        /// <summary>
        /// Returns the input row count and caches it, so the cursor is created only the first time.
        /// The cursor exists just to obtain the count and is released at once. With the base
        /// CreateInputCursor the count stays -1, so each call repeats the work.
        /// </summary>
        public int Execute2(ITrackCancel trackCancel)
        {
            using (TrackCancelHelper tracker = new TrackCancelHelper(trackCancel))
            {
                if (_inputCount < 0)
                {
                    ICursor c = null;
                    try
                    {
                        c = CreateInputCursor(tracker, out _inputCount);
                    }
                    finally
                    {
                        if (c != null && Marshal.IsComObject(c))
                        {
                            Marshal.ReleaseComObject(c);
                        }
                    }
                }
                return _inputCount;
            }
        }

        /// <summary>
        /// A value set here before ProcessRows runs is kept as the progressor maximum instead of
        /// the input count.
        /// </summary>
        public void SetTotalSteps(int value)
        {
            _outputCount = value;
        }


        protected virtual void PrepareExecution(TrackCancelHelper tracker) { }
        
        protected virtual void AfterExecution(TrackCancelHelper tracker) { }


        protected virtual IDataset GetOutputDataset()
        {
            return null;
        }

        /// <summary>
        /// Base hook returns no cursor and a count of -1; subclasses supply the real input.
        /// </summary>
        protected virtual ICursor CreateInputCursor(TrackCancelHelper tracker, out int count)
        {
            count = -1;
            return null;
        }

        /// <summary>
        /// The cursor is released in the finally block on every exit path, including the early
        /// return for an empty input.
        /// </summary>
        protected virtual void ProcessRows(TrackCancelHelper tracker, IGPMessages messageOut = null)
        {
            ICursor cursor = null;
            try
            {
                cursor = CreateInputCursor(tracker, out _inputCount);
                if (_outputCount < 0) _outputCount = _inputCount;
                // Only with multithreading enabled does an empty input mark the processor complete
                // and skip the operator entirely.
                if (_bMultiThreadEnabled && _inputCount == 0) { IsComplete = true; return; }

                ThrowIfCancelled(tracker);
                using (RowOperator worker = MakeOperator(cursor))
                {
                    // description initial
                    string message = worker.Describe(_outputCount);
                    if (messageOut != null)
                    {
                        messageOut.AddMessage(message);
                    }
                    else
                    {
                        tracker.Message = message;
                    }
                    
                    // setup progressor
                    int step = _outputCount / 100;
                    if (step == 0) step = 1;
                    
                    tracker.SetProgressorValues(0, _outputCount, step);

                    // IO for features
                    if (cursor != null) {
                        // Counting starts from the tracker's current position and is reset to 0
                        // after each step. Only the first step can come early when the position is
                        // not zero.
                        int pos = tracker.Position;
                        IRow row;
                        while ((row = cursor.NextRow()) != null) {
                            ThrowIfCancelled(tracker);

                            worker.OperateRow(row, tracker);

                            pos++;
                            if (pos % step == 0)
                            {
                                tracker.Step();
                                pos = 0;
                            }
                        }
                    }

                    // Finish runs only after every row has been read; a cancellation or an
                    // exception skips it, but the operator is still disposed.
                    worker.Finish(tracker);
                }
            }
            finally
            {
                if (cursor != null && Marshal.IsComObject(cursor))
                {
                    Marshal.ReleaseComObject(cursor);
                }
            }
        }

        protected virtual RowOperator MakeOperator(ICursor inputCursor) { return null; }

        #region Helper Methods

        /// <summary>
        /// A null operator is returned unchanged. Clearing IsKnownSimple makes Simplify do its work
        /// instead of trusting a flag that says the shape is already simple.
        /// </summary>
        public static ITopologicalOperator SimplifyGeometry(ITopologicalOperator topoOperator, bool IsUnknownSimple = true)
        {
            if (topoOperator == null)
            {
                return topoOperator;
            }
            if (IsUnknownSimple)
            {
                ITopologicalOperator2 operator2 = topoOperator as ITopologicalOperator2;
                if (operator2 != null)
                {
                    operator2.IsKnownSimple = false;
                }
            }
            try {
                topoOperator.Simplify();
            }
            catch (Exception ex) {
                // Only the low 16 bits of the HResult are compared. Codes 574 and 556 are
                // swallowed and the geometry is returned as it is, while any other error is
                // rethrown.
                switch (ex.HResult & 0xFFFF) {
                    case 574:
                    case 556:
                        break;
                    default:
                        throw;
                }
            }
            return topoOperator;
        }

        public static ITopologicalOperator PrepareGeometry(ITopologicalOperator topoOperator, bool IsUnknownSimple = true)
        {
            if (topoOperator != null)
            {
                ITopologicalOperator2 operator2 = topoOperator as ITopologicalOperator2;
                if (operator2 != null && IsUnknownSimple)
                {
                    operator2.IsKnownSimple = false;
                }
                SimplifyAsGeometry(topoOperator);
            }
            return topoOperator;
        }

        /// <summary>
        /// Prefers SimplifyAsFeature when ITopologicalOperator6 is available. Otherwise it falls
        /// back to the type-specific simplification in SimplifyAsGeometry.
        /// </summary>
        public static ITopologicalOperator SimplifyForFeatures(ITopologicalOperator topoOperator, bool IsUnknownSimple = true)
        {
            if (topoOperator != null)
            {
                ITopologicalOperator2 operator2 = topoOperator as ITopologicalOperator2;
                if (operator2 != null && IsUnknownSimple)
                {
                    operator2.IsKnownSimple = false;
                }
                ITopologicalOperator6 operator6 = topoOperator as ITopologicalOperator6;
                if (operator6 != null)
                {
                    operator6.SimplifyAsFeature();
                    return topoOperator;
                }
                SimplifyAsGeometry(topoOperator);
            }
            return topoOperator;
        }

        /// <summary>
        /// Does nothing if the operator is not also an IGeometry or is not a polygon, polyline or
        /// multipoint, so points and other types pass through untouched.
        /// </summary>
        private static void SimplifyAsGeometry(ITopologicalOperator topoOperator)
        {
            IGeometry geometry = topoOperator as IGeometry;
            if (geometry == null)
            {
                return;
            }
            switch (geometry.GeometryType)
            {
            case esriGeometryType.esriGeometryPolygon:
                (geometry as IPolygon).SimplifyPreserveFromTo();
                break;
            case esriGeometryType.esriGeometryPolyline:
                // Polylines that support IPolyline6 get SimplifyNonPlanar; other polylines fall
                // back to SimplifyNetwork.
                IPolyline6 polyline = geometry as IPolyline6;
                if (polyline != null)
                {
                    polyline.SimplifyNonPlanar();
                    break;
                }
                (geometry as IPolyline).SimplifyNetwork();
                break;
            case esriGeometryType.esriGeometryMultipoint:
                topoOperator.Simplify();
                break;
            }
        }

        #endregion

        /// <summary>
        /// AfterExecution runs only if everything before it succeeds, because exceptions propagate
        /// out of the try blocks above it.
        /// </summary>
        public void Run(ITrackCancel trackCancel, IGPMessages messageOut = null)
        {
            using (TrackCancelHelper tracker = new TrackCancelHelper(trackCancel))
            {
                ThrowIfCancelled(tracker);

                PrepareExecution(tracker);

                // schema lock for output
                IDataset rawOutput = GetOutputDataset();
                
                IFeatureClassLoad loadClass = rawOutput as IFeatureClassLoad;
                bool IsUseLoadOnly = LoadOnlyMode;
                // Load-only mode is changed while a schema lock is held, and any failure is
                // ignored, so processing continues without load-only mode. The same check in the
                // finally block turns it off again.
                if (loadClass != null && IsUseLoadOnly) {
                    try {
                        using (var dsLock = new SchemaLockScope(rawOutput as ISchemaLock))
                            loadClass.LoadOnlyMode = true;
                    }
                    catch { ; }
                }

                try
                {
                    // edit session
                    ShapefileWorkspaceEditor workspaceEdit = new ShapefileWorkspaceEditor(rawOutput.Workspace);
                    bool failed = false;
                    // The edit state is set to false before processing. The finally block then
                    // reports whether ProcessRows threw, and the original exception is still
                    // rethrown.
                    workspaceEdit.SetEditingState(false);
                    try
                    {
                        ThrowIfCancelled(tracker);

                        ProcessRows(tracker, messageOut);

                        ThrowIfCancelled(tracker);
                    }
                    catch (Exception)
                    {
                        failed = true;
                        throw;
                    }
                    finally { workspaceEdit.SetEditingState(failed, ""); }
                }
                finally
                {
                    // schema unlock for output
                    if (loadClass != null && IsUseLoadOnly) {
                        try {
                            using (var dsLock = new SchemaLockScope(rawOutput as ISchemaLock))
                                loadClass.LoadOnlyMode = false;
                        }
                        catch { ; }
                    }
                }

                AfterExecution(tracker);
            }
        }

        #region Helper Methods
        /// <summary>
        /// A null tracker means no cancellation checks. Otherwise the tracker is asked to raise
        /// UserCancelException when cancellation was requested.
        /// </summary>
        protected internal static void ThrowIfCancelled(TrackCancelHelper tracker)
        {
            if (tracker != null) tracker.VerifyCancellation<UserCancelException>();
        }
        #endregion
        /// <summary>
        /// Each subclass handles one row at a time through DoOperate. ProcessRows calls Describe
        /// once before the rows, OperateRow for each row and Finish once after them, all inside a
        /// using block.
        /// </summary>
        public abstract class RowOperator : IDisposable
        {
            private bool _bDisposed;

            protected RowOperator() {  }

            /// <summary>
            /// The finalizer calls Dispose(false), and Dispose() suppresses it after Dispose(true).
            /// Overrides of Dispose(bool) should call this base so that IsDisposed is set.
            /// </summary>
            ~RowOperator() { Dispose(false); }

            #region IDisposable Members
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            #endregion

            #region Protected methods
            protected abstract void DoOperate(IRow row, TrackCancelHelper tracker);
            #endregion

            #region Internals
            protected bool IsDisposed { get { return _bDisposed; } private set { _bDisposed = value; } }

            public string Describe(long count) { return DoDescription(count); }
            public void OperateRow(IRow row, TrackCancelHelper tracker) { DoOperate(row, tracker); }
            public void Finish(TrackCancelHelper tracker) { DoFinish(tracker); }
            #endregion

            #region Protected Methods
            /// <summary>
            /// The base description is empty, so ProcessRows would post an empty message unless a
            /// subclass overrides it.
            /// </summary>
            protected virtual string DoDescription(long count) { return String.Empty; }

            protected virtual void DoFinish(TrackCancelHelper tracker) { ; }

            protected virtual void Dispose(bool disposing) { IsDisposed = true; }
            #endregion
        }

    }
}
