/*
 * Copies source rows into an output feature class and records each inserted feature's geometry and
 * object ID with an OverlapChecker for later overlap handling. The outer converter holds the
 * tolerance and error-handling mode. The nested operation reads them once, when it is built. For
 * each row it copies the shape, inserts the row buffer unless ProcessRow reports the row handled,
 * and registers the envelope. DoFinish flushes the cursor and then prepares the collected
 * envelopes.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using IxdaVan;

namespace SoldeVik.Common.Converters
{
    public abstract class FeatureRestructurer : DecomposeConverter
    {
        private HandlingTopologicalErrors _handlingTopologicalErrors;
        private double tolerance;

        public FeatureRestructurer(IAttributeTable attributeTable, bool useSelection, IQueryFilter filter = null)
            : base(attributeTable, useSelection, filter)        
        {

        }

        /// <summary>
        /// Read only when a FeatureRestructurerOper is constructed, so set it before the operation
        /// is created.
        /// </summary>
        public HandlingTopologicalErrors HandlingErrors
        {
            get { return _handlingTopologicalErrors; }
            set { _handlingTopologicalErrors = value; }
        }

        public double Tolerance
        {
            get { return tolerance; }
            set { tolerance = value; }
        }

        public abstract class FeatureRestructurerOper : DecomposeConverter.DecomposeConverterOper
        {
            protected FeatureRestructurer _rConverter;
            protected IGeometry _geometry;
            protected int _oid;
            protected IFeatureClass _featureClass;
            protected OverlapChecker _topologyErrorHandler;

            /// <summary>
            /// Tolerance and error mode are copied into the checker here, so later changes on the
            /// converter do not reach this operation.
            /// </summary>
            public FeatureRestructurerOper(FeatureRestructurer rc)
                : base(rc)
            {
                _rConverter = rc;
                // The output table must be a feature class; otherwise _featureClass is null and
                // DoFinish fails.
                _featureClass = _rConverter.OutputTable as IFeatureClass;
                _topologyErrorHandler = new OverlapChecker();
                _topologyErrorHandler.Tolerance = rc.Tolerance;
                _topologyErrorHandler.SourceFeatureClass = _featureClass;
                _topologyErrorHandler.ErrorHandling = rc.HandlingErrors;
            }

            /// <summary>
            /// Tries SimplifyGeometry first and falls back to SimplifyForFeatures on any exception;
            /// an exception from the fallback propagates.
            /// </summary>
            public static void TrySimplifyGeometry(ITopologicalOperator2 topOper)
            {
                try
                {
                    AttributeTableProcessor.SimplifyGeometry(topOper, true);
                }
                catch (Exception ex)
                {
                    AttributeTableProcessor.SimplifyForFeatures(topOper, true);
                }
            }

            protected override void PreprocessRow(IRow row, TrackCancelHelper tracker)
            {
                // ShapeCopy gives a separate geometry that is kept for PostprocessRow.
                _geometry = ((IFeature)row).ShapeCopy;
            }

            protected override bool ProcessRow(IRow row, TrackCancelHelper tracker)
            {
                // Returning false makes DoOperate insert the row buffer; an override returns true
                // when it has already handled the row.
                return false;
            }

            protected override void PostprocessRow(IRow row, TrackCancelHelper tracker)
            {
                // Registers the copied geometry under the most recently inserted object ID.
                _topologyErrorHandler.AddEnvelope(_geometry, _oid);
            }

            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                PreprocessRow(row, tracker);
                if (!ProcessRow(row, tracker))
                    _oid = (int)Cursor.InsertRow(RowBuffer);
                PostprocessRow(row, tracker);
            }


            protected override void DoFinish(TrackCancelHelper tracker)
            {
                // Pending inserts are written before any edit session is stopped.
                Cursor.Flush();

                IDataset dataset = _featureClass as IDataset;
                if (dataset.IsPGDBDataset())
                {
                    if (((IDatasetEdit)dataset).IsBeingEdited())
                    {
                        IWorkspaceEdit workspaceEdit = dataset.Workspace as IWorkspaceEdit;
                        workspaceEdit.StopEditOperation();
                        // Passing true saves the edits.
                        workspaceEdit.StopEditing(true);
                    }

                    Marshal.ReleaseComObject(Cursor);
                    Marshal.ReleaseComObject(RowBuffer);
                    // Collecting twice around WaitForPendingFinalizers lets the released COM
                    // objects be finalized before the envelopes are prepared.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }

                _topologyErrorHandler.PrepareEnvelopes();
            }

            protected override void Dispose(bool disposing)
            {
                // For PGDB datasets DoFinish has already released Cursor and RowBuffer, so base
                // disposal is skipped.
                if (!((IDataset)_featureClass).IsPGDBDataset())
                    base.Dispose(disposing);
            }
        }
    }
}
