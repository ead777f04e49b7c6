using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Editing;

namespace SoldeVik.Common.Converters
{
    /// <summary>
    /// Base for table conversions: Execute runs PrepareExecution, opens an edit session on the
    /// output workspace, reads the input cursor row by row through an Operator, then calls Fini.
    /// Subclasses must override GetOutputDataset, CreateInputCursor and MakeOperator, because the
    /// defaults return null and Execute dereferences the results.
    /// </summary>
    public class TableConverter
    {
        private readonly bool _skipEmptyLayers;

        private IAttributeTable _attrTable;
        private bool _skipLayer;

        public TableConverter(IAttributeTable table, bool skipEmptyLayers)
        {
            this._skipEmptyLayers = skipEmptyLayers;
            this.AttrTable = table;
            this.SkipLayer = false;
        }

        public IAttributeTable AttrTable
        {
            get { return this._attrTable; }
            protected set { this._attrTable = value; }
        }

        public ITable Table
        {
            get
            {
                IDisplayTable dispatTable = this.AttrTable as IDisplayTable;
                // A source that exposes IDisplayTable yields its display table; any other yields
                // its plain attribute table.
                return dispatTable == null ? this.AttrTable.AttributeTable : dispatTable.DisplayTable;
            }
        }

        public bool SkipLayer
        {
            get { return this._skipLayer; }
            protected set { this._skipLayer = value; }
        }

        #region Overriden by children

        protected virtual void PrepareExecution(TrackCancelHelper tracker) { }

        protected virtual IDataset GetOutputDataset()
        {
            return null;
        }

        protected virtual ICursor CreateInputCursor(TrackCancelHelper tracker, out int count)
        {
            count = -1;
            return null;
        }

        protected virtual Operator MakeOperator(ICursor inputCursor)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Setting IsKnownSimple to false makes Simplify run even on geometry already flagged as
        /// simple. A null input returns null.
        /// </summary>
        public static ITopologicalOperator SimplifyGeometry(ITopologicalOperator topoOp, bool forceSimplify = true)
        {
            if (topoOp == null)
                return null;

            var topoOper = topoOp as ITopologicalOperator2;
            if (topoOper != null && forceSimplify)
                topoOper.IsKnownSimple = false;

            try
            {
                topoOp.Simplify();
            }
            catch (Exception)
            {
                throw;
            }

            return topoOp;
        }

        /// <summary>
        /// The simplify call is chosen by geometry type; other types, points among them, come back
        /// unchanged apart from the flag reset. Returns null when topoOp is not an IGeometry.
        /// </summary>
        public static ITopologicalOperator SimplifyGeometry2(ITopologicalOperator topoOp, bool forceSimplify = true)
        {
            var g = topoOp as IGeometry;

            if (g == null)
                return (ITopologicalOperator)null;

            var topoOper = topoOp as ITopologicalOperator2;
            if (topoOper != null && forceSimplify)
                topoOper.IsKnownSimple = false;

            switch (g.GeometryType)
            {
                case esriGeometryType.esriGeometryMultipoint:
                    topoOp.Simplify();
                    break;
                case esriGeometryType.esriGeometryPolyline:
                    ((IPolyline)g).SimplifyNetwork();
                    break;
                case esriGeometryType.esriGeometryPolygon:
                    ((IPolygon)g).SimplifyPreserveFromTo();
                    break;
                default:
                    break;
            }

            return (ITopologicalOperator)topoOp;
        }


        public void Execute(ITrackCancel trackCancel)
        {
            using (TrackCancelHelper tracker = new TrackCancelHelper(trackCancel))
            {
                // Cancellation is checked before each costly step and before every row; the
                // UserCancelException it throws passes through the catch, which marks the session
                // as failed.
                ThrowIfUserCancelled(tracker);

                this.PrepareExecution(tracker);
                // PrepareExecution runs before the edit session starts. A null dataset throws
                // here, outside the try, so no session is left open.
                var wsEdit = new AttributeTable.EditSession();
                wsEdit.StartWorkspaceEdit(this.GetOutputDataset().Workspace, false);

                ICursor inputCursor = null;
                bool error = false;

                try
                {
                    ThrowIfUserCancelled(tracker);

                    int count;
                    inputCursor = this.CreateInputCursor(tracker, out count);

                    // Only an exact zero skips. The count of -1 that the base CreateInputCursor
                    // reports never does. The finally block still releases the cursor and stops
                    // editing with error false.
                    if (_skipEmptyLayers && count == 0)
                    {
                        this.SkipLayer = true;
                        return;    // Inside of a try block, so the finally block will still clean up.
                    }

                    ThrowIfUserCancelled(tracker);

                    Operator op = this.MakeOperator(inputCursor);
                    tracker.Message = op.GetDescription(count);

                    tracker.SetProgressorValues(0, count, 1);

                    IRow row;
                    while ((row = inputCursor.NextRow()) != null)
                    {
                        ThrowIfUserCancelled(tracker);

                        op.Operate(row);

                        tracker.Step();
                    }

                    ThrowIfUserCancelled(tracker);

                    // Fini runs after the last row and while the edit session is still open, so an
                    // operator can flush pending output here.
                    op.Fini(tracker);
                }
                catch (Exception)
                {
                    error = true;
                    throw;
                }
                finally
                {
                    // The COM cursor is released before the edit session stops, on success, on
                    // error and on the early return. A cursor that is no COM object has nothing to release.
                    if (inputCursor != null && Marshal.IsComObject(inputCursor))
                        Marshal.ReleaseComObject(inputCursor);

                    // error tells StopEditing whether the conversion failed or was cancelled.
                    wsEdit.StopEditing(error, "");
                }
            }
        }

        private static void ThrowIfUserCancelled(TrackCancelHelper tracker)
        {
            if (tracker.CancellationPending)
                throw new UserCancelException();
        }

        /// <summary>
        /// Handles the heavy lifting of processing the input cursor.
        /// This allows expansion of what this class can do without
        /// breaking the code originally set up in the main class.
        /// </summary>
        /// <remarks>
        /// <para>
        /// <see cref="Operator"/> is the abstract base class that should
        /// be extended by all TableConverter operator implementations.
        /// </para>
        /// <para>
        /// Any state information required by your processing class should
        /// be set on the processing class and base the conversion off
        /// of that information in the child <see cref="Operator.DoOperate"/>
        /// implemention. Modifying the properties of
        /// your parent <see cref="TableConverter"/>
        /// may not accomplish your purpose, since your parent may have
        /// already finished executed by the time the operator runs.
        /// </para>
        /// </remarks>
        public abstract class Operator
        {
            /// <summary>
            /// Required implementation that should process a single row
            /// of input and prepare it for the output.
            /// </summary>
            protected abstract void DoOperate(IRow row);

            protected Operator() { }

            public void Operate(IRow row)
            {
                // These public wrappers are not virtual, so subclasses change behaviour only
                // through the protected Do* hooks.
                this.DoOperate(row);
            }

            public void Fini(TrackCancelHelper tracker)
            {
                this.DoFini(tracker);
            }

            public string GetDescription(long count)
            {
                return this.DoDescription(count);
            }

            /// <summary>
            /// Optionally override this to perform final cleanup before
            /// the edit session is ended.
            /// </summary>
            protected virtual void DoFini(TrackCancelHelper tracker) { }

            /// <summary>
            /// Optionally override this to specify
            /// the starting message to be set on <see cref="TrackCancelHelper"/>.
            /// </summary>
            protected virtual string DoDescription(long count)
            {
                return string.Empty;
            }
        }
    }
}
