/*
 * Supplies the selection manager's commands, each built once as a RelayCommand and cached in a
 * backing field, so every binding gets the same instance. Each command logs its start, re-checks
 * the time-limited license, storing the result in IsLicenseGood, and checks that the extension is
 * enabled. Only when both pass does it act; any exception is logged and swallowed. The intersect
 * command builds a new selection from features that two dropped selections share layer by layer.
 * The pan commands move the view to query items, refresh re-runs a selection against current
 * layers, and remove deletes a layer query after confirmation.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using SoldeVik.Common.Licensing.License;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Logging;
    using SoldeVik.IxdaVan.Statistics;
    using SoldeVik.IxdaVan.Tools.SelectionsManager;
    using SoldeVik.IxdaVan.UI.Common;
    using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
    using SoldeVik.IxdaVan.UI.Properties;
    /// <summary>
    /// View model for the SoldeVik -> Selection Manager tool
    /// </summary>
    public partial class SelectionsManagerViewModel : IDisposable, INotifyPropertyChanged, IDropTarget
    {
        #region Command functions
        /// <summary>
        /// 'Intersection selection' command
        /// </summary>
        public ICommand IntersectSelectionsCommand
        {
            get
            {
                // The ?? assignment builds the command on the first get and returns the cached
                // instance on every later get.
                return this._intersectSelectionCommand ?? (this._intersectSelectionCommand = new RelayCommand(param =>
                {
                    Logger.Info("Intersect selection command", new object[0]);
                    try
                    {
                        // The usage counter is bumped before the license check, so it counts
                        // attempts even when the license fails; the matching ReleaseProperties in
                        // finally runs on every path.
                        global::IxdaVan.StatisticsRegistry.IncrementValue("stat.date", StatisticsPropertyType.IntersectSelections, 1);
                        // The assignment inside the condition refreshes IsLicenseGood on each run,
                        // and && skips the Enabled check when the license fails.
                        if ((this.IsLicenseGood = TimeLimitedLicense.Check(false, true)) && SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                        {
                            // A wrong or missing parameter throws here, but the catch below only
                            // logs it, so a bad drop leaves the selections unchanged.
                            DraggedDataSelection d = param as DraggedDataSelection;
                            if (d == null)
                                throw new ArgumentNullException("dragData");
                            if (d.Selection == null)
                                throw new ArgumentNullException("dragData.Selection");
                            if (d.DraggedData == null)
                                throw new ArgumentNullException("dragData.data");
                            object i;
                            // The source selection is stored in the drag data under the wrapper
                            // type's full name; if that entry is absent or null, the command
                            // silently does nothing.
                            if (d.DraggedData.Values.TryGetValue(typeof(SelectionExtensionItemWrapper).FullName, out i) && i != null)
                            {
                                SelectionExtensionItemWrapper destenationSelection = d.Selection;
                                SelectionExtensionItemWrapper sourceSelection = i as SelectionExtensionItemWrapper;
                                if (destenationSelection == null)
                                    throw new ArgumentNullException("destSelection");
                                if (sourceSelection == null)
                                    throw new ArgumentNullException("sourceSelection");
                                // The name is taken from the existing selection names and the
                                // template before any layer is examined, but it is only used if a
                                // selection is created.
                                string newIntersectionSelectionName = SelectionsUtilities.GenerateNextName(from s in this.Selections select s.Name, Resources.SelectionManagerIntersectionsSelectionNameTemplate);
                                BriteTra.Selections.SelectionExtensionItem newSelection = null;
                                // The loop walks the destination's layers, so the result keeps the
                                // destination's layer order and holds only layers present in both
                                // selections.
                                using (IEnumerator<LayerQueryItemViewModel> enumerator = destenationSelection.LayersQueryItems.GetEnumerator())
                                {
                                    while (enumerator.MoveNext())
                                    {
                                        LayerQueryItemViewModel destLayerQuery = enumerator.Current;
                                        // Layers are matched on the active layer's FeatureClass;
                                        // if the source has several entries for one feature class,
                                        // only the first is used.
                                        LayerQueryItemViewModel sourceLayerQuery = sourceSelection.LayersQueryItems.FirstOrDefault(s => s.LayerQueryItem.ActiveLayer.FeatureClass == destLayerQuery.LayerQueryItem.ActiveLayer.FeatureClass);
                                        if (sourceLayerQuery != null)
                                        {
                                            // Each side's feature set is its stored IDs united
                                            // with the IDs its query expression matches; for
                                            // example, stored {1,2} and query {2,5} give {1,2,5}.
                                            IEnumerable<int> destIDs = destLayerQuery.LayerQueryItem.QueryItem.FeatureIDs.Union(SelectionsUtilities.GetFeatureIDsByQuery(destLayerQuery.LayerQueryItem.ActiveLayer, destLayerQuery.LayerQueryItem.QueryItem.Expression));
                                            // Source {5,1,9} intersected with destination {1,2,5}
                                            // gives {5,1}, kept in source order; newIDs is a
                                            // deferred LINQ chain, so Any, AddListIDs and Count
                                            // each enumerate it again.
                                            IEnumerable<int> newIDs = sourceLayerQuery.LayerQueryItem.QueryItem.FeatureIDs.Union(SelectionsUtilities.GetFeatureIDsByQuery(sourceLayerQuery.LayerQueryItem.ActiveLayer, sourceLayerQuery.LayerQueryItem.QueryItem.Expression)).Intersect(destIDs).Distinct();
                                            // Layers with no common features are skipped, so the
                                            // new selection never holds an empty layer query.
                                            if (newIDs.Any())
                                            {
                                                // The new layer query is tied to the destination
                                                // layer's ActiveLayer.
                                                BriteTra.Selections.SelectionQueryItem newLayerQuery = SelectionsUtilities.CreateLayerSelectionQueriesItem(destLayerQuery.LayerQueryItem.ActiveLayer);
                                                newLayerQuery.AddListIDs(newIDs);
                                                newLayerQuery.FeaturesCount = newIDs.Count<int>();
                                                // The selection is created only on the first
                                                // non-empty layer, so when no layer shares features
                                                // nothing is added and the document is not marked
                                                // dirty.
                                                if (newSelection == null)
                                                {
                                                    newSelection = SelectionsUtilities.CreateSelection(newIntersectionSelectionName, new List<string>());
                                                }
                                                // The selection refers to the layer query by its UID
                                                // rather than holding the object.
                                                newSelection.AddLayersSelID(newLayerQuery.UID);
                                            }
                                        }
                                    }
                                }
                                if (newSelection != null)
                                {
                                    // The new model is wrapped with the current Layers before
                                    // joining Selections, and the document is marked dirty only
                                    // after something was added.
                                    SelectionExtensionItemWrapper selectionModelWrapper = new SelectionExtensionItemWrapper(newSelection, this.Layers);
                                    this.Selections.Add(selectionModelWrapper);
                                    SelectionsUtilities.SetDocumentDirty();
                                }
                            }
                        }
                    }
                    catch (Exception ex3)
                    {
                        Logger.Error(ex3, "Failed to intersect selections");
                    }
                    finally
                    {
                        // Runs after success, after a failed license check and after any exception
                        // alike, pairing with the IncrementValue at the start.
                        global::IxdaVan.StatisticsRegistry.ReleaseProperties("stat.date", false, new StatisticsPropertyType[0]);
                    }
                }));
            }
        }
        /// <summary>
        /// 'Pan to layer' command
        /// </summary>
        public ICommand PanCommand
        {
            get
            {
                return this._panCommand ?? (this._panCommand = new RelayCommand(param =>
                {
                    Logger.Info("Pan command.", new object[0]);
                    try
                    {
                        // This command records no statistics; param is cast directly, so a wrong
                        // type raises an InvalidCastException that is only logged.
                        if ((this.IsLicenseGood = TimeLimitedLicense.Check(false, true)) && SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                        {
                            // The single layer query's model is wrapped in a list so it can reuse
                            // the multi-item pan.
                            SelectionsUtilities.PanToQueryItems(new List<LayerQueryItem>
                            {
                                ((LayerQueryItemViewModel)param).Model
                            }, _xtDocument);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Failed to pan selection");
                    }
                }));
            }
        }
        /// <summary>
        /// 'Pan to selection' command
        /// </summary>
        public ICommand PanSelectionCommand
        {
            get
            {
                return this._panSelectionCommand ?? (this._panSelectionCommand = new RelayCommand(param =>
                {
                    Logger.Info("Pan selection command", new object[0]);
                    try
                    {
                        if ((this.IsLicenseGood = TimeLimitedLicense.Check(false, true)) && SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                        {
                            // Projects every layer query of the selection to its model and pans to
                            // all of them together.
                            SelectionsUtilities.PanToQueryItems(from s in ((SelectionExtensionItemWrapper)param).LayersQueryItems
                                                                select s.Model, _xtDocument);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Failed to pan selection");
                    }
                }));
            }
        }
        /// <summary>
        /// 'Pan to selected items' command
        /// </summary>
        public ICommand PanToSelectedItemsCommand
        {
            get
            {
                return this._panToSelectedItemsCommand ?? (this._panToSelectedItemsCommand = new RelayCommand(param =>
                {
                    Logger.Info("Pan to selected items command", new object[0]);
                    try
                    {
                        if ((this.IsLicenseGood = TimeLimitedLicense.Check(false, true)) && SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                        {
                            // Pans to whatever collection GetSelectedItemsCollection returns for
                            // the current selection.
                            SelectionsUtilities.PanToQueryItems(this.GetSelectedItemsCollection(), _xtDocument);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Failed to pan to selected items");
                    }
                }));
            }
        }

        /// <summary>
        /// 'Refresh selection' command
        /// </summary>
        public ICommand RefreshSelectionCommand
        {
            get
            {
                return this._refreshSelectionCommand ?? (this._refreshSelectionCommand = new RelayCommand(param =>
                {
                    Logger.Info("Refresh selection command", new object[0]);
                    try
                    {
                        global::IxdaVan.StatisticsRegistry.IncrementValue("stat.date", StatisticsPropertyType.RefreshSelectionInfo, 1);
                        if ((this.IsLicenseGood = TimeLimitedLicense.Check(false, true)) && SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                        {
                            SelectionExtensionItemWrapper groupSelection = (SelectionExtensionItemWrapper)param;
                            // Active layers are read fresh from the document on each run, so the
                            // refresh works against the document's current layers.
                            ObservableCollection<ActiveLayer> activeLayers = SelectionsUtilities.GetXtActiveLayers(this._xtDocument);
                            groupSelection.Refresh(activeLayers, true);
                            // When the refresh leaves no layer queries, the emptied selection is
                            // dropped from Selections.
                            if (!groupSelection.LayersQueryItems.Any()) //cleaning group
                                this.Selections.Remove(groupSelection);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Failed to pan refresh selection");
                    }
                    finally
                    {
                        global::IxdaVan.StatisticsRegistry.ReleaseProperties("stat.date", false, new StatisticsPropertyType[0]);
                    }
                }));
            }
        }

        /// <summary>
        /// 'Remove queries' command
        /// </summary>
        public ICommand RemoveQueriesCommand
        {
            get
            {
                return this._removeQueriesCommand ?? (this._removeQueriesCommand = new RelayCommand(param =>
                {
                    Logger.Info("Remove query selection command", new object[0]);
                    try
                    {
                        global::IxdaVan.StatisticsRegistry.IncrementValue("stat.date", StatisticsPropertyType.RemoveSelection, 1);
                        if ((this.IsLicenseGood = TimeLimitedLicense.Check(false, true)) && SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                        {
                            // The counter was already incremented above, so it counts the request
                            // whether or not the user confirms.
                            LayerQueryItemViewModel lq = (LayerQueryItemViewModel)param;
                            // Removal happens only in the Yes callback, from the query's own
                            // parent selection; the empty No callback leaves everything unchanged.
                            OnRequestYesNoMessage(Resources.SelectionsManagerRemoveLayerQueryConfirmation,
                                   Resources.IxdaVanName,
                                  delegate { lq.ParentSelection.LayerQueries.Remove(lq); },
                                  delegate { },
                                  _xtDocument);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Failed to remove selection query");
                    }
                    finally
                    {
                        // Releases the statistics properties once OnRequestYesNoMessage returns,
                        // whether or not an exception occurred.
                        global::IxdaVan.StatisticsRegistry.ReleaseProperties("stat.date", false, new StatisticsPropertyType[0]);
                    }
                }));
            }
        }

        #endregion
    }
}
