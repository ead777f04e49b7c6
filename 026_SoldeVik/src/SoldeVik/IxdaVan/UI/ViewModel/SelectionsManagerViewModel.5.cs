using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using SoldeVik.Common.Licensing;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel;
using BriteTra.Selections;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public partial class SelectionsManagerViewModel : IDisposable, INotifyPropertyChanged, IDropTarget
    {
        /// <summary>
        /// Lazily builds one RelayCommand and caches it in _subtractSelectionCommand, so every
        /// binding gets the same instance. The command parameter is expected to be a
        /// DraggedDataSelection: Selection is the selection that was dropped onto, and DraggedData
        /// carries the selection being dragged.
        /// </summary>
        public  ICommand SubtractSelectionsCommand
        {
            get
            {
                if (_subtractSelectionCommand == null)
                {
                     _subtractSelectionCommand = new RelayCommand(param =>
                    {
                        SoldeVik.IxdaVan.Logging.Logger.Info("SubtractSelectionsCommand");
                        try
                        {
							// The usage counter is bumped before the license check, so a
							// subtraction attempt is counted even when it stops early; the
							// matching ReleaseProperties call sits in the finally block and runs
							// on every exit path.
							global::IxdaVan.StatisticsRegistry.IncrementValue("SelectionsManagerViewModel", StatisticsPropertyType.SubtractSelections, 1);

							// The license is re-checked on each execution and the result is stored
							// in IsLicenseGood; a failed check or a disabled extension ends the
							// command silently, with no exception and no log entry.
							IsLicenseGood = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, true);
                            if (!IsLicenseGood || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled) return;

                            var draggedData = param as DraggedDataSelection;
                            // Missing parameters throw, but the throw lands in the catch below, so
                            // a bad drop is only logged and never reaches the caller.
                            if (draggedData == null) throw new ArgumentNullException("draggedData");

                            if (draggedData.Selection == null) throw new ArgumentNullException("draggedData.Selection");

                             if (draggedData.DraggedData == null) throw new ArgumentNullException("DraggedData");

                           
                            object obj;

                            // The dragged payload is looked up by the full type name of
                            // SelectionExtensionItemWrapper; a drag of some other kind of data
                            // simply does nothing.
                            if (!draggedData.DraggedData.Values.TryGetValue(typeof (SelectionExtensionItemWrapper).FullName, out obj)) return;
                            if (obj == null) return;

                            var subtractionObj = draggedData.Selection;
                            var addedObj = obj as SelectionExtensionItemWrapper;

                            if (subtractionObj == null) throw new ArgumentNullException("subtractionObj");

                            if (addedObj == null) throw new ArgumentNullException("addedObj");

                            // The new name is derived from the names already in Selections plus
                            // the subtraction template, so repeated subtractions get distinct
                            // names.
                            string name = SelectionsUtilities.GenerateNextName(Selections.Select(s => s.Name),
                                                                               Resources.
                                                                                   SelectionManagerSubtractsSelectionNameTemplate);
                            // Stays null until some layer actually produces a result, so the new
                            // selection is only created when at least one layer has features left.
                            SelectionExtensionItem selectionExtensionItem = null;


                            // Each layer of the target selection is compared with the layer of the
                            // dragged selection that points at the same Layer object; only layers
                            // of the target are visited, so layers present only in the dragged
                            // selection never appear in the result.
                            foreach (
                                LayerQueryItemViewModel layerQueryItemViewModel in subtractionObj.LayersQueryItems)
                            {
                                LayerQueryItemViewModel curentLayer = addedObj.LayersQueryItems.FirstOrDefault(
                                    l =>
                                    l.LayerQueryItem.ActiveLayer.Layer == layerQueryItemViewModel.LayerQueryItem.ActiveLayer.Layer);
                                
                                // A layer's features are its explicitly stored IDs plus whatever
                                // its query expression currently returns. For example, stored IDs
                                // {1,2} and an expression that returns {2,3} give {1,2,3}.
                                IEnumerable<int> currentObjFeatures =
                                    layerQueryItemViewModel.LayerQueryItem.QueryItem.FeatureIDs.Union(
                                        SelectionsUtilities.GetFeatureIDsByQuery(
                                            layerQueryItemViewModel.LayerQueryItem.ActiveLayer,
                                            layerQueryItemViewModel.LayerQueryItem.QueryItem.Expression));

                                SelectionQueryItem selectionQueryItem =
                                    SelectionsUtilities.CreateLayerSelectionQueriesItem(
                                        layerQueryItemViewModel.LayerQueryItem.ActiveLayer);

                                // The dragged selection does not touch this layer, so nothing is
                                // removed: the stored IDs and the expression are copied and the
                                // count is the distinct size of the combined set.
                                if (curentLayer == null)
                                {
                                    selectionQueryItem.AddListIDs(layerQueryItemViewModel.LayerQueryItem.QueryItem.FeatureIDs);
                                   
                                    selectionQueryItem.Expression = layerQueryItemViewModel.LayerQueryItem.QueryItem.Expression;
                                    selectionQueryItem.FeaturesCount =
                                        currentObjFeatures.Distinct().Count();

                                }
                                else
                                {
                                    string curentQueryItem = curentLayer.LayerQueryItem.QueryItem.Expression;

                                    IEnumerable<int> addedObjFeatures =
                                        curentLayer.LayerQueryItem.QueryItem.FeatureIDs.Union(
                                            SelectionsUtilities.GetFeatureIDsByQuery(curentLayer.LayerQueryItem.ActiveLayer, curentQueryItem));

                                    // Set difference: target features minus dragged features.
                                    // Example: target {1,2,3,4}, dragged {2,4} gives {1,3} and
                                    // FeaturesCount 2. Here no expression is copied, so the result
                                    // keeps only explicit IDs.
                                    IEnumerable<int> substractColleciton = currentObjFeatures.Where(i => !addedObjFeatures.Contains(i)).Distinct();
                                    // When the dragged selection covers every feature of this
                                    // layer, the layer contributes no entry to the new selection.
                                    if (substractColleciton.Count() == 0) continue;

                                    selectionQueryItem.AddListIDs(substractColleciton);
                                    selectionQueryItem.FeaturesCount = substractColleciton.Count();
                                }

                                // The selection is created on the first layer that yields an
                                // entry, and each later layer's query item is attached to it by
                                // UID.
                                if (selectionExtensionItem == null) selectionExtensionItem = SelectionsUtilities.CreateSelection(name, new List<string>());

                                selectionExtensionItem.AddLayersSelID(selectionQueryItem.UID);
                            }

                            // If every layer came out empty, no selection is added and the
                            // document is left unmarked; otherwise the wrapper is built against
                            // the current Layers, appended to Selections and the document is
                            // flagged as changed.
                            if (selectionExtensionItem != null)
                            {
                                var newSelectionWrapper = new SelectionExtensionItemWrapper(selectionExtensionItem, Layers);
                                Selections.Add(newSelectionWrapper);
                                SelectionsUtilities.SetDocumentDirty();
                            }
                        }
                        catch(Exception ex)
                        {
                            // Any failure, including the argument checks above, is logged under
                            // the command name and swallowed.
                            Logger.Error(ex, "SubtractSelectionsCommand");
                        }
                        finally
                        {
							global::IxdaVan.StatisticsRegistry.ReleaseProperties("SelectionsManagerViewModel", false, new StatisticsPropertyType[0]);
						}
                    });
                }
                return _subtractSelectionCommand;
            }
        }

        /// <summary>
        /// Lazily builds and caches the union command. It takes the same DraggedDataSelection
        /// parameter as the subtraction command and always produces one new selection that covers
        /// every layer of both selections.
        /// </summary>
        public ICommand UniteSelectionsCommand
        {
            get
            {
                if (_uniteSelectionCommand == null)
                {
                    _uniteSelectionCommand = new RelayCommand(param =>
                    {
                        Logger.Info("UniteSelectionsCommand");
                        try
                        {
							global::IxdaVan.StatisticsRegistry.IncrementValue("SelectionsManagerViewModel", StatisticsPropertyType.UniteSelections, 1);
                            
                            IsLicenseGood = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, true);
                            if (!IsLicenseGood || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled) return;

                            var draggedData = param as DraggedDataSelection;

                            if (draggedData == null) throw new ArgumentNullException("draggedData");

                            if (draggedData.Selection == null) throw new ArgumentNullException("draggedData.Selection");

                             if (draggedData.DraggedData == null) throw new ArgumentNullException("DraggedData");

                             object obj;
                             // Unlike subtraction, a missing or null dragged payload still marks
                             // the document dirty before returning.
                             if (!draggedData.DraggedData.Values.TryGetValue(typeof(SelectionExtensionItemWrapper).FullName, out obj) || obj == null)
                             {
                                 SelectionsUtilities.SetDocumentDirty();
                                 return;
                             }

                         
                            var subtractionObj = draggedData.Selection;
                            var addedSelection = obj as SelectionExtensionItemWrapper;

                            if (subtractionObj == null) throw new ArgumentNullException("subtractionObj");

                            if (addedSelection == null) throw new ArgumentNullException("addedObj");


                            string name = SelectionsUtilities.GenerateNextName(Selections.Select(s => s.Name),
                                                                      Resources.
                                                                          SelectionManagerUnionsSelectionNameTemplate);

                            // The selection is created before any layer is visited, so it is added
                            // even when both inputs have no layers, giving an empty selection.
                            SelectionExtensionItem selectionExtensionItem = SelectionsUtilities.CreateSelection(name, new List<string>());
                            // The first pass covers layers of the target selection, merged with
                            // the matching layer of the dragged selection where one exists.
                            foreach (
                                LayerQueryItemViewModel layerQueryItemViewModel in subtractionObj.LayersQueryItems)
                            {
                                LayerQueryItemViewModel curentLayer = addedSelection.LayersQueryItems.FirstOrDefault(
                                    l =>
                                    l.LayerQueryItem.ActiveLayer.Layer == layerQueryItemViewModel.LayerQueryItem.ActiveLayer.Layer);
                                
                                IEnumerable<int> currentColection =
                                    layerQueryItemViewModel.LayerQueryItem.QueryItem.FeatureIDs;
                                string curentExpression = layerQueryItemViewModel.LayerQueryItem.QueryItem.Expression;
                                int featuresCount;

                              
                                if (curentLayer != null)
                                {
                                    // The explicit IDs of both sides are merged; Union also drops
                                    // duplicates between them.
                                    currentColection = curentLayer.LayerQueryItem.QueryItem.FeatureIDs.Union(currentColection);

                                    string s1 = curentExpression;
                                    string edge1 = curentLayer.LayerQueryItem.QueryItem.Expression;
                                    // The two expressions are combined: if one is empty the other
                                    // is used as is, otherwise the result takes the form "(A)
                                    // union (B)". Examples: "" and "B" give "B", "A" and "B" give
                                    // "(A) union (B)".
                                    if (string.IsNullOrEmpty(s1))
                                        curentExpression = edge1;
                                    else if (string.IsNullOrEmpty(edge1))
                                        curentExpression = s1;
                                    else
                                        curentExpression = "(" + s1 + ") union (" + edge1 + ")";
                                    // The combined expression is run against the target layer's
                                    // ActiveLayer, and its results are added to the merged IDs, so
                                    // the count below reflects both stored IDs and query matches.
                                    currentColection = currentColection.Union(SelectionsUtilities.GetFeatureIDsByQuery(
                                            layerQueryItemViewModel.LayerQueryItem.ActiveLayer,
                                            curentExpression));
                                    featuresCount = currentColection.Distinct().Count();
                                }
                                else
                                {
                                    // With no matching dragged layer the stored FeaturesCount is
                                    // reused as is rather than recounted, and the IDs and
                                    // expression stay those of the target layer.
                                    featuresCount = layerQueryItemViewModel.LayerQueryItem.QueryItem.FeaturesCount;
                                }

                                SelectionQueryItem selectionQueryItem =
                                    SelectionsUtilities.CreateLayerSelectionQueriesItem(
                                        layerQueryItemViewModel.LayerQueryItem.ActiveLayer);
                                selectionQueryItem.AddListIDs(currentColection);
                                selectionQueryItem.Expression = curentExpression;
                                selectionQueryItem.FeaturesCount = featuresCount;
                                selectionExtensionItem.AddLayersSelID(selectionQueryItem.UID);
                            }

                          
                            // The second pass copies the layers that exist only in the dragged
                            // selection, unchanged, so no layer from either side is lost.
                            foreach (
                                LayerQueryItemViewModel layerQueryItemViewModel in addedSelection.LayersQueryItems)
                            {
                                // Layers already handled in the first pass are skipped by the same
                                // Layer-identity match, which keeps a layer from being added
                                // twice.
                                if (subtractionObj.LayersQueryItems.FirstOrDefault(
                                    l =>
                                    l.LayerQueryItem.ActiveLayer.Layer == layerQueryItemViewModel.LayerQueryItem.ActiveLayer.Layer) != null)
                                    continue;


                                SelectionQueryItem selectionQueryItem =
                                    SelectionsUtilities.CreateLayerSelectionQueriesItem(
                                        layerQueryItemViewModel.LayerQueryItem.ActiveLayer);

                                selectionQueryItem.AddListIDs(layerQueryItemViewModel.LayerQueryItem.QueryItem.FeatureIDs);
                                selectionQueryItem.Expression = layerQueryItemViewModel.LayerQueryItem.QueryItem.Expression;
                                selectionQueryItem.FeaturesCount = layerQueryItemViewModel.LayerQueryItem.QueryItem.FeaturesCount;
                                selectionExtensionItem.AddLayersSelID(selectionQueryItem.UID);
                            }

                            // The result is wrapped against the current Layers, appended to
                            // Selections and the document is marked dirty; this happens even when
                            // neither input contributed any IDs.
                            var newSelectionWrapper = new SelectionExtensionItemWrapper(selectionExtensionItem, Layers);
                            Selections.Add(newSelectionWrapper);
                            


                            SelectionsUtilities.SetDocumentDirty();
                            
                        }
                        catch(Exception ex)
                        {
                            // Errors are logged under the command name and swallowed; the finally
                            // block below still releases the statistics properties.
                            Logger.Error(ex, "UniteSelectionsCommand");
                        }
                        finally
                        {
							global::IxdaVan.StatisticsRegistry.ReleaseProperties("SelectionsManagerViewModel", false, new StatisticsPropertyType[0]);
						}
                    });
                }
                return _uniteSelectionCommand;
            }
        }

        /// <summary>
        /// Lazily builds and caches the zoom command. Unlike the two commands above, it records no
        /// usage statistics.
        /// </summary>
        public ICommand ZoomCommand
        {
            get
            {
                if (_zoomCommand == null)
                {
                    _zoomCommand = new RelayCommand(param =>
                    {
                        SoldeVik.IxdaVan.Logging.Logger.Info("Zoom To...");
                        try
                        {
                            // The same license and extension gate applies; when it fails, the
                            // command does nothing.
                            IsLicenseGood = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, true);
                            if (!IsLicenseGood || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled) return;

                            // A direct cast, so a parameter of any other type throws
                            // InvalidCastException, which the catch below logs.
                            var selectionQueryItem = (LayerQueryItemViewModel)param;
                            // Zooms to a single layer's query item by wrapping its Model in a
                            // one-element list, using the document stored in _xtDocument.
                            SelectionsUtilities.ZoomToQueryItems(new List<LayerQueryItem>() { selectionQueryItem.Model }, this._xtDocument);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "Zoom Command");
                        }
                    });
                }
                return _zoomCommand;
            }
        }
    }
}
