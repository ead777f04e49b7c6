/*
 * Undoable operation that batches shape replacements grouped by feature class. Add builds the
 * groups. Do writes each group inside its own workspace edit operation by setting the shape field
 * and storing the feature, then refreshes the document. Undo and Redo step that workspace's edit
 * stack back or forward once for each feature class and then refresh. CanUndo and CanRedo depend
 * on whether the workspace of the first stored feature class is still being edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace SoldeVik.IxdaVan.Tools.Interactive
{
    public sealed class UpdateGeometryOperation : IOperation
    {
        private readonly IMxDocument _mxDocument;
        private readonly string _operationName;

        /// <summary>
        /// Maps each feature class to its (OID, new geometry) pairs in insertion order. Repeated
        /// OIDs are kept, and because Do writes them in order, the last geometry added wins.
        /// </summary>
        private Dictionary<IFeatureClass, List<Tuple<int, IGeometry>>> _geometries =
            new Dictionary<IFeatureClass, List<Tuple<int, IGeometry>>>();

        public UpdateGeometryOperation(IMxDocument mxDocument, string operationName)
        {
            _mxDocument = mxDocument;
            _operationName = operationName;
        }

        public void Add(IFeatureClass featureClass, int oid, IGeometry geometry)
        {
            // Example: Add(fcA,5,g1), Add(fcA,7,g2), Add(fcB,5,g3) produce two keys, fcA →
            // [(5,g1),(7,g2)] and fcB → [(5,g3)].
            if (_geometries.TryGetValue(featureClass, out List<Tuple<int, IGeometry>> list))
                list.Add(Tuple.Create(oid, geometry));
            else
            {
                list = new List<Tuple<int, IGeometry>> {Tuple.Create(oid, geometry)};
                _geometries.Add(featureClass, list);
            }
        }

        string IOperation.MenuString => _operationName;

        bool IOperation.CanRedo => IsBeingEdited();

        bool IOperation.CanUndo => IsBeingEdited();

        public void Do()
        {
            foreach (var fc in _geometries.Keys)
            {
                var editWorkspace = ((IDataset)fc).Workspace as IWorkspaceEdit;
                // Feature classes whose workspace lacks IWorkspaceEdit are skipped, so their
                // collected geometries are never written.
                if (editWorkspace == null)
                    continue;

                // Each feature class gets its own Start/StopEditOperation pair, so two classes in
                // the same workspace become two separate entries on its undo stack.
                editWorkspace.StartEditOperation();

                // The shape field index is looked up once per class and reused for every feature
                // in it.
                var shapeIndex = fc.Fields.FindField(fc.ShapeFieldName);
                foreach (var tuple in _geometries[fc])
                    UpdateFeature(fc, tuple.Item2, shapeIndex, tuple.Item1);

                editWorkspace.StopEditOperation();
            }

            RefreshView();
        }

        void IOperation.Redo()
        {
            foreach (IFeatureClass fc in _geometries.Keys)
            {
                var editWorkspace = ((IDataset)fc).Workspace as IWorkspaceEdit;
                if (editWorkspace == null)
                    continue;

                // One redo per feature class, matching the one edit operation per class that Do
                // opened.
                editWorkspace.RedoEditOperation();
            }

            RefreshView();
        }

        void IOperation.Undo()
        {
            foreach (IFeatureClass fc in _geometries.Keys)
            {
                var editWorkspace = ((IDataset)fc).Workspace as IWorkspaceEdit;
                if (editWorkspace == null)
                    continue;

                // One undo per feature class, which steps back the same number of edit operations
                // that Do created.
                editWorkspace.UndoEditOperation();
            }

            RefreshView();
        }

        public bool IsEmpty => _geometries.Count == 0;

        private bool IsBeingEdited()
        {
            if (_geometries.Count == 0)
                return false;

            // The loop returns on its first pass, so only the first key's workspace is checked. An
            // empty dictionary returns false above.
            foreach (var fc in _geometries.Keys)
            {
                var asEditor = ((IDataset)fc).Workspace as IWorkspaceEdit;
                return asEditor != null && asEditor.IsBeingEdited();
            }

            return false;
        }

        private void UpdateFeature(IFeatureClass featureClass, IGeometry geometry, int shapeIndex, int oid)
        {
            // The feature is fetched again by OID when Do runs, so the update is applied to the
            // row as it exists at that moment.
            var feature = featureClass.GetFeature(oid);
            feature.set_Value(shapeIndex, geometry);
            feature.Store();
        }

        /// <summary>
        /// Returns one freshly fetched feature per stored entry, so an OID added twice appears
        /// twice.
        /// </summary>
        public IFeature[] GetFeatures() => 
            _geometries.SelectMany(x => x.Value.Select(a => x.Key.GetFeature(a.Item1))).ToArray();

        private void RefreshView()
        {
            _mxDocument.UpdateContents();
            _mxDocument.ActivatedView.Refresh();
        }
    }
}
