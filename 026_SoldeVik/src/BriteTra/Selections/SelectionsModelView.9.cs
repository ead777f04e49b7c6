/*
 * Narrows, removes and exports feature selections on map layers using saved selections, each made
 * of layer query items that pair a layer with stored feature IDs and an optional where-clause
 * expression. A query item's feature set is the union of its stored IDs and the object IDs
 * matching its expression. The select methods intersect that set with the layer's current
 * selection, and the deactivate methods subtract it. The export method writes that set from a
 * layer to a new feature class chosen in a save dialog.
 */
namespace BriteTra.Selections
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using SoldeVik.Common.UI;
    using System.Windows.Forms;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.ArcMapUI;
    using System.Windows.Interop;
    using ESRI.ArcGIS.Catalog;
    using SoldeVik.Common.Extensions;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.GeoDatabaseUI;
    using ESRI.ArcGIS.esriSystem;
    using SoldeVik.IxdaVan.Logging;
    using SoldeVik.Common.Licensing;
    using IxdaVan;
    using EnumExtensionMethods = SoldeVik.Utils.AL.EnumExtensionMethods;
    using MessageBox = System.Windows.Forms.MessageBox;

    internal sealed partial class SelectionsModelView : DependencyObject, IDisposable, System.ComponentModel.INotifyPropertyChanged, IDragSource2, IDropTarget2
    {
        /// <summary>
        /// Keeps only the records the saved selection covers on each feature layer that already has
        /// a non-empty selection, and clears the selection on layers the saved selection does not
        /// cover. For example, current IDs {1,2,3,4}, stored IDs {2} and expression matches {4,7}
        /// leave {2,4}. A layer whose display table is not a feature class is skipped before
        /// SelectionChanged is raised, so its selection stays untouched.
        /// </summary>
        private void SelectFromCurrentSelection(SelectionExtensionItemWrapper selection)
        {
            if (selection == null) return;

            foreach (var featLayer in Layers.Select(x => x.Layer).OfType<IFeatureLayer>())
            {
                var fSelection = featLayer as IFeatureSelection;
                if (fSelection == null || fSelection.SelectionSet.Count <= 0) continue;
                //if we don't have a layer matching the selection, deselect all records
                var lqi = selection.LayersQueryItems.FirstOrDefault(x => (x.Layer == featLayer));
                if (lqi != null)
                {
                    // Invalidates only the selection drawing phase for this layer rather than
                    // redrawing the whole view.
                    _mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, fSelection, null);
                    var featClass =((IDisplayTable)(featLayer)).DisplayTable as IFeatureClass;
                    if (featClass == null) continue;
                    var selIds = lqi.QueryItem.FeatureIDs.Union(SelectionHelpers.GetObjectIdsWhere(featClass, lqi.QueryItem.Expression));
                    // The current IDs are read before Clear, because Clear would empty the set
                    // being enumerated.
                    var ids = EnumExtensionMethods.AsEnumerable(fSelection.SelectionSet.IDs).Where(x => selIds.Contains(x)).ToArray();
                    fSelection.Clear();
                    GeodatabaseBridge.AddList(fSelection.SelectionSet, ref ids);
                }
                else
                    fSelection.Clear();
                fSelection.SelectionChanged();
            }
        }

        /// <summary>
        /// Applies the same intersection as SelectFromCurrentSelection to a single layer query
        /// item, without first checking for an empty selection. A display table that is not a
        /// feature class throws here instead of being skipped.
        /// </summary>
        private void SelectQueryFromCurrentSelection(LayerQueryItem layerQueryItem)
        {
            if (layerQueryItem == null) return;
            var featLayer = layerQueryItem.Layer as IFeatureSelection;
            _mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featLayer, null);
            var featClass = ((IDisplayTable) (layerQueryItem.Layer)).DisplayTable as IFeatureClass;
            if (featClass == null) throw new ArgumentNullException(NotAnArcGISSupportedLayer);
            var selIds = layerQueryItem.QueryItem.FeatureIDs.Union(SelectionHelpers.GetObjectIdsWhere(featClass, layerQueryItem.QueryItem.Expression));
            var ids = EnumExtensionMethods.AsEnumerable(featLayer.SelectionSet.IDs).Where(x => selIds.Contains(x)).ToArray();
            featLayer.Clear();
            GeodatabaseBridge.AddList(featLayer.SelectionSet, ref ids);
            featLayer.SelectionChanged();
        }


        /// <summary>
        /// Removes each layer query item's features from its layer's selection in two steps.
        /// Features matching the expression are subtracted with a query filter, then the stored IDs
        /// are removed. Unlike the select methods, this does not look up object IDs through
        /// SelectionHelpers.
        /// </summary>
        private void DeactivateSelection(SelectionExtensionItemWrapper selection)
        {
            if (selection == null) return;
            foreach (var lqi in selection.LayersQueryItems)
            {
                var featLayer = lqi.Layer as IFeatureSelection;
                _mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featLayer, null);
                //If there is a filter clear it
                if (!string.IsNullOrEmpty(lqi.QueryItem.Expression))
                {
                    var query = new QueryFilterClass {WhereClause = lqi.QueryItem.Expression};
                    // The final false lets SelectFeatures subtract from the existing selection
                    // instead of replacing it, which esriSelectionResultSubtract needs.
                    featLayer.SelectFeatures(query, esriSelectionResultEnum.esriSelectionResultSubtract, false);
                }
                var ids = lqi.QueryItem.FeatureIDs.ToArray();
                //Remove the selections
                GeodatabaseBridge.RemoveList(featLayer.SelectionSet, ref ids);
                featLayer.SelectionChanged();
            }
        }

        
        /// <summary>
        /// Single-item counterpart of DeactivateSelection, with the same subtract-then-remove
        /// order.
        /// </summary>
        private void DeactivateLayerQuery(LayerQueryItem layerQueryItem)
        {
            if (layerQueryItem == null) return;
            var featLayer = layerQueryItem.Layer as IFeatureSelection;
            _mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featLayer,null);
            //If there is a filter clear it
            if (!string.IsNullOrEmpty(layerQueryItem.QueryItem.Expression))
            {
                var query = new QueryFilterClass {WhereClause = layerQueryItem.QueryItem.Expression};
                featLayer.SelectFeatures(query, esriSelectionResultEnum.esriSelectionResultSubtract, false);
            }
            var ids = layerQueryItem.QueryItem.FeatureIDs.ToArray();
            //Remove the selections
            GeodatabaseBridge.RemoveList(featLayer.SelectionSet, ref ids);
            featLayer.SelectionChanged();
        }
        
        #region [ExportSelectionCommand]
        /// <summary>
        /// Exports a layer query item's features to a new feature class, shapefile or SDE feature
        /// class. It returns quietly if the license check fails, the extension is disabled, the
        /// display table is not a feature class, or the dialog is cancelled. Any exception thrown
        /// along the way, including from a param that is not a LayerQueryItem, is logged rather
        /// than rethrown.
        /// </summary>
        private void ExportSelectionToFeatureClass(object param)
        {
            IDataset outputDataset;
            Logger.Info(MethodBase.GetCurrentMethod().Name);
            try
            {
                if (!License.TimeLimitedLicense.Check(show: false, supress: false) || !_ixdaVanExtensionHelper.Enabled)
                    return;
                var layer = param as LayerQueryItem;
                var featureClass = ((IDisplayTable)layer.Layer).DisplayTable as IFeatureClass;
                if (featureClass == null) return;
                var gxDialog = new GxDialogProvider()
                {
                    ButtonText = BriteTra.Resources.Resource.Save,
                    Title = BriteTra.Resources.Resource.SelectOutputStorage,
                    Multiselect = false,
                };
                gxDialog.Filters.RemoveAllFilters();

                gxDialog.Filters.AddFilter(new FeatureClassFilter(), true);
                gxDialog.Filters.AddFilter(new ShapefileFilter(), false);
                gxDialog.Filters.AddFilter(new SdeFeatureClassFilter(), false);
                var txtFc = new GxDatasetSaveResult();
                // Overwriting an existing dataset is refused with a warning, so the export only
                // ever creates a new output.
                if (!gxDialog.ShowSaveDialog(Owner, txtFc, "")) return;
                if (txtFc.ReplacingObject)
                {
                    MessageBox.Show(
                        BriteTra.Resources.Resource.ErrorCannotOverwriteGeodatabase,
                        BriteTra.Resources.Resource.IxdaVanName,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (txtFc.Workspace == null) return;
                // Describes the output by name only: the trimmed dialog name inside the chosen
                // workspace, and inside a feature dataset when one was picked.
                var outputWorkspace = new FeatureClassNameClass();
                outputWorkspace.Name = txtFc.Name.Trim();
                outputDataset = (IDataset)txtFc.Workspace;
                outputWorkspace.WorkspaceName = outputDataset.FullName as IWorkspaceName;
                if (txtFc.FeatureDataset != null)
                {
                    outputWorkspace.FeatureDatasetName =  txtFc.FeatureDataset.FullName as IDatasetName;
                }

                // The selection set edited below comes from the layer returned by
                // CopyPersistStream, not from layer.Layer itself.
                var tempLayer = ArcGisExtensions.CopyPersistStream((IPersistStream)layer.Layer) as IFeatureLayer;
                var selectedIds = ((IFeatureSelection) (tempLayer)).SelectionSet;

                var selectedIdsList = EnumExtensionMethods.AsEnumerable(selectedIds.IDs).ToArray();
                // Empties the set by removing every ID it currently holds, so the export does not
                // depend on the user's current selection.
                GeodatabaseBridge.RemoveList(selectedIds, ref selectedIdsList);

                // The union ignores the current selection. For example, stored IDs {2} and
                // expression matches {4,7} export {2,4,7}, whatever is currently selected.
                var outIds = layer.QueryItem.FeatureIDs.Union(SelectionHelpers.GetObjectIdsWhere(featureClass,
                    layer.QueryItem.Expression)).ToArray();
                GeodatabaseBridge.AddList(selectedIds, ref outIds);

                var worker = new ExportOperationClass();
                // The window handle is passed as the parent window for the export operation.
                var handle = new WindowInteropHelper(_window).Handle;
                var exportHandle = handle.ToInt32();
                var input = ((IDisplayTable)(layer.Layer)).DisplayTable as IDataset;
                
                worker.ExportFeatureClass(input.FullName as IDatasetName, null, selectedIds, null, outputWorkspace, exportHandle);
            }
            catch (Exception e)
            {
                Logger.Error(e, Localization.LogFileErrorText);
            }
        }

        #endregion
    }
}
