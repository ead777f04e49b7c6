/*
 * Defines three commands on the selections view model: unite two stored selections, subtract one
 * stored selection from another, and clear the live feature selection of one layer. Unite and
 * subtract take a DraggedDataSelection. Its Selection property supplies one wrapper, and its
 * DraggedData supplies the other, keyed by the wrapper type's full name. From these the command
 * registers a new SelectionExtensionItem with _selectionManagerExtension and attaches one
 * SelectionQueryItem per layer, created through that layer's selections extension. It then wraps
 * the item and appends it to Selections. Each command does nothing when the licence check returns
 * true or the extension helper is disabled, and it logs exceptions rather than letting them
 * escape.
 */
namespace BriteTra.Selections
{
    #region Using Directives
    
    using System;
    using System.Data;
    using System.Linq;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using SoldeVik.IxdaVan.Logging;
    using SoldeVik.Common.Licensing;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Display;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.Geodatabase;
    using SoldeVik.Common.Extensions;
    using SoldeVik.IxdaVan.Utilities;
    using IxdaVan;
    using BriteTra.Common;
    using BriteTra.Resources;

#endregion

    internal sealed partial class SelectionsModelView : DependencyObject, IDisposable, INotifyPropertyChanged, IDragSource2, IDropTarget2
    {
        #region ICommands

        public ICommand UniteSelectionsCommand
        {
            get
            {
                // The command is built on the first get and cached in the field, so every later
                // binding receives the same instance.
                if (_uniteSelectionCommand == null)
                    _uniteSelectionCommand = new RelayCommand((param) =>
                    {
                        Logger.Info("SelectionManager : SelectionsModelView : UniteSelectionsCommand");
                        try
                        {
                            // This gate runs before any argument is inspected, so a blocked
                            // command neither logs an error nor marks the document dirty.
                            if (License.TimeLimitedLicense.Check(false, false) || !this._ixdaVanExtensionHelper.Enabled)
                                return;

                            // The argument checks below throw, but the catch at the end of the
                            // lambda swallows and logs them, so a bad drop has no visible effect
                            // beyond the log.
                            DraggedDataSelection dds = param as DraggedDataSelection;
                            if (dds == null)
                                throw new System.ArgumentNullException("DraggedDataSelection");
                            if (dds.Selection == null) throw new System.ArgumentNullException("DraggedDataSelection.Selection");
                            if (dds.DraggedData == null) throw new ArgumentNullException("DraggedDataSelection.DraggedData");
                            object eds2 = null;
                            // If the other wrapper is absent under this key, no selection is
                            // created, yet the document is still marked dirty below.
                            if (dds.DraggedData.Values.TryGetValue(typeof(SelectionExtensionItemWrapper).FullName, out eds2) &&
                                eds2 != null)

                            {
                                SelectionExtensionItemWrapper fsource = dds.Selection;
                                SelectionExtensionItemWrapper otarget = eds2 as SelectionExtensionItemWrapper;

                                if (fsource == null) throw new System.ArgumentNullException("SourceSelectionExtensionItemWrapper");
                                if (otarget == null) throw new System.ArgumentNullException("TargetSelectionExtensionItemWrapper");

                                // The new name is made unique against the names already present in
                                // Selections, using the union name template.
                                var uniteSelectionsName = SelectionHelpers.GenerateUniqueName(this.Selections.Select(s => s.Name), Resource.SelectionManagerUnionsSelectionNameTemplate);

                                // The item is created empty and receives its per-layer query items
                                // one UID at a time in the two loops that follow.
                                SelectionExtensionItem uniteSelection = this._selectionManagerExtension.Add(uniteSelectionsName, new List<string>());

                                foreach (var sourceLayerQI in fsource.LayersQueryItems)
                                {
                                    var layer = sourceLayerQI.Layer;
                                    // A layer without a selections extension cannot own a query
                                    // item, so it is left out of the result.
                                    var layerSelExt = SelectionHelpers.GetLayerSelectionsExtension(layer);
                                    if (layerSelExt == null)
                                        continue;

                                    // This check also applies to the source-only branch below,
                                    // even though that branch never queries the feature class.
                                    var featureClass = ((IDisplayTable)layer).DisplayTable as IFeatureClass;
                                    if (featureClass == null)
                                        continue;

                                    string expression = string.Empty;
                                    IEnumerable<int> ids;
                                    int featuresCount;
                                    // Layers are matched by comparing the Layer references held by
                                    // the two wrappers.
                                    var targetLayerQI = otarget.LayersQueryItems.FirstOrDefault(qi => qi.Layer == sourceLayerQI.Layer);
                                    if (targetLayerQI != null)
                                    {
                                        // When both selections cover the layer, the result holds
                                        // explicit IDs plus the IDs each expression matches, with
                                        // Union removing duplicates. For example, target {1,2}
                                        // with an expression matching {3}, plus source {2} with an
                                        // expression matching {4,5}, gives {1,2,3,4,5} and a count
                                        // of 5. The expression stays empty, so the merged result
                                        // is stored purely as IDs.
                                        ids = targetLayerQI.QueryItem.FeatureIDs.Union(SelectionHelpers.GetObjectIdsWhere(featureClass, targetLayerQI.QueryItem.Expression)).Union(
                                            sourceLayerQI.QueryItem.FeatureIDs.Union(SelectionHelpers.GetObjectIdsWhere(featureClass, sourceLayerQI.QueryItem.Expression)));
                                        // Union is deferred, so Count here and AddListIDs below
                                        // each enumerate the combined sequence separately.
                                        featuresCount = ids.Count();
                                    }
                                    else
                                    {
                                        // For a layer only the source covers, the IDs, expression
                                        // and stored count are copied unchanged.
                                        ids = sourceLayerQI.QueryItem.FeatureIDs;
                                        expression = sourceLayerQI.QueryItem.Expression;
                                        featuresCount = sourceLayerQI.QueryItem.FeaturesCount;
                                    }

                                    SelectionQueryItem layerQueryItem = layerSelExt.CreateSelectionQueryItem();
                                    layerQueryItem.AddListIDs(ids);
                                    layerQueryItem.Expression = expression;
                                    layerQueryItem.FeaturesCount = featuresCount;

                                    // Linking the query item by UID is what makes the layer part
                                    // of the new selection.
                                    uniteSelection.AddLayersSelID(layerQueryItem.UID);
                                }

                                // This second pass adds layers that only the other selection
                                // covers. Layers shared by both selections were already merged in
                                // the first loop, and the check below skips them.
                                foreach (var secondLayerQI in otarget.LayersQueryItems)
                                {
                                    var layer = secondLayerQI.Layer;
                                    var layerSelExt = SelectionHelpers.GetLayerSelectionsExtension(layer);
                                    if (layerSelExt == null)
                                        continue;

                                    if (fsource.LayersQueryItems.FirstOrDefault(qi => qi.Layer == secondLayerQI.Layer) != null)
                                        continue;

                                    SelectionQueryItem layerQueryItem = layerSelExt.CreateSelectionQueryItem();
                                    layerQueryItem.AddListIDs(secondLayerQI.QueryItem.FeatureIDs);
                                    layerQueryItem.Expression = secondLayerQI.QueryItem.Expression;
                                    layerQueryItem.FeaturesCount = secondLayerQI.QueryItem.FeaturesCount;

                                    uniteSelection.AddLayersSelID(layerQueryItem.UID);
                                }

                                // The wrapper receives every layer currently in Layers together
                                // with the map document, then becomes visible by being appended to
                                // Selections.
                                SelectionExtensionItemWrapper newItem = new SelectionExtensionItemWrapper(uniteSelection, this.Layers.Select(x => x.Layer), _mxDocument);
                                this.Selections.Add(newItem);
                            }

                            SetDocumentDirty();
                        }
                        catch(Exception ex)
                        {
                            // Every failure in the unite path ends here, including the argument
                            // checks above.
                            Logger.Error(ex, "UniteSelectionsCommand");
                        }
                    });
                return _uniteSelectionCommand;
            }
        }

        public ICommand SubtractSelectionsCommand
        {
            get
            {
                if (_subtractSelectionCommand == null)
                    _subtractSelectionCommand = new RelayCommand((param) =>
                    {
                        Logger.Info("SelectionManager : SelectionsModelView : SubtractSelectionCommand");
                        try
                        {
                            if (License.TimeLimitedLicense.Check(false, false) || !this._ixdaVanExtensionHelper.Enabled)
                                return;

                            DraggedDataSelection dds = param as DraggedDataSelection;
                            // Unlike unite, missing parts make the command return quietly, without
                            // logging an error or marking the document dirty.
                            if (dds.DraggedData == null || dds.Selection == null)
                                return;

                            object o = null;
                            if (dds.DraggedData.Values.TryGetValue(typeof(SelectionExtensionItemWrapper).FullName, out o) &&
                                o != null)
                            {
                                SelectionExtensionItemWrapper fsource = dds.Selection;
                                SelectionExtensionItemWrapper otarget = o as SelectionExtensionItemWrapper;

                                if (fsource == null || otarget == null)
                                    return;

                                // The name is built like the union name, but from the subtraction
                                // template.
                                var subtractSelectionsName = SelectionHelpers.GenerateUniqueName(this.Selections.Select(s => s.Name), Resource.SelectionManagerSubtractsSelectionNameTemplate);
                                SelectionExtensionItem resultSelection = this._selectionManagerExtension.Add(subtractSelectionsName, new List<string>());

                                foreach (var sourceLayerQI in fsource.LayersQueryItems)
                                {
                                    var layer = sourceLayerQI.Layer;
                                    var layerSelExt = SelectionHelpers.GetLayerSelectionsExtension(layer);
                                    if (layerSelExt == null)
                                        continue;

                                    var featureClass = ((IDisplayTable)layer).DisplayTable as IFeatureClass;
                                    if (featureClass == null)
                                        continue;

                                    // The starting set is the source's explicit IDs together with
                                    // the IDs matched by its expression.
                                    var ids = sourceLayerQI.QueryItem.FeatureIDs.Union(SelectionHelpers.GetObjectIdsWhere(featureClass, sourceLayerQI.QueryItem.Expression));
                                    SelectionQueryItem layerQueryItem = null;

                                    var targetLayerQI = otarget.LayersQueryItems.FirstOrDefault(qi => qi.Layer == sourceLayerQI.Layer);
                                    if (targetLayerQI != null)
                                    {
                                        // The IDs to remove are gathered the same way from the
                                        // other selection's query item for the same layer.
                                        var excludedIds = targetLayerQI.QueryItem.FeatureIDs.Union(SelectionHelpers.GetObjectIdsWhere(featureClass, targetLayerQI.QueryItem.Expression));
                                        // This is a set difference. For example, source {1,2,3}
                                        // with an expression matching {4}, minus target {2} with
                                        // an expression matching {4}, leaves {1,3} and a count of
                                        // 2.
                                        var resultIDs_subtract = ids.Where(id => excludedIds.Contains(id) == false);
                                        // A layer whose difference is empty gets no query item, so
                                        // it is omitted from the result selection.
                                        if (resultIDs_subtract.Count() == 0)
                                            continue;

                                        // The difference is stored as plain IDs with no
                                        // expression.
                                        layerQueryItem = layerSelExt.CreateSelectionQueryItem();
                                        layerQueryItem.AddListIDs(resultIDs_subtract);
                                        layerQueryItem.FeaturesCount = resultIDs_subtract.Count();
                                    }
                                    else
                                    {

                                        // With nothing to subtract, the source's explicit IDs and
                                        // expression are copied. FeaturesCount, however, is taken
                                        // from the merged set computed above.
                                        layerQueryItem = layerSelExt.CreateSelectionQueryItem();
                                        layerQueryItem.AddListIDs(sourceLayerQI.QueryItem.FeatureIDs);
                                        layerQueryItem.Expression = sourceLayerQI.QueryItem.Expression;
                                        layerQueryItem.FeaturesCount = ids.Count();
                                    }

                                    resultSelection.AddLayersSelID(layerQueryItem.UID);
                                }

                                // The new selection is added even when every layer was skipped, in
                                // which case it holds no layer items.
                                SelectionExtensionItemWrapper newItem = new SelectionExtensionItemWrapper(resultSelection, this.Layers.Select(x => x.Layer), _mxDocument);
                                this.Selections.Add(newItem);
                            }

                            SetDocumentDirty();
                        }
                        catch(Exception ex)
                        {
                            Logger.Error(ex, "SubtractSelectionCommand");
                        }
                    });
                return _subtractSelectionCommand;
            }
        }

        public ICommand ClearSelection
        {
            get
            {
                if (_clearSelectionCommand == null)
                    _clearSelectionCommand = new RelayCommand((param) =>
                        {
                            Logger.Info("SelectionManager : SelectionsModelView : ClearSelectionCommand");
                            try
                            {
                                if (License.TimeLimitedLicense.Check(false, false) || !this._ixdaVanExtensionHelper.Enabled)
                                    return;

                                // The parameter is expected to be an ActiveLayer, and its layer is
                                // used through the IFeatureSelection interface.
                                var layer = (param as ActiveLayer).Layer;
                                var featureSelection = layer as IFeatureSelection;

                                // The geo-selection draw phase for this layer is refreshed both
                                // before and after the clear, bracketing the change.
                                _mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featureSelection as object, null);
                                featureSelection.Clear();
                                // After the selection set is emptied, SelectionChanged is raised
                                // to notify listeners of the change.
                                featureSelection.SelectionChanged();

                                // The document is marked dirty before the final refresh is
                                // requested.
                                SetDocumentDirty();
                                _mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featureSelection as object, null);
                            }
                            catch (Exception ex)
                            {
                                // Failures are logged under the command's name, and the command
                                // simply ends.
                                Logger.Error(ex, "ClearSelectionCommand");
                            }
                        });
                return _clearSelectionCommand;
            }
        }

        #endregion
    }
}
