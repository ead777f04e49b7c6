/*
 * Exposes the selection manager's actions as RelayCommand properties that hand LayerQueryItem
 * models to SelectionsUtilities, together with _xtDocument for most of them. Each command logs its
 * action, re-runs the time-limited license check and stores the result in IsLicenseGood, then does
 * nothing unless the license is good and the extension is enabled. Exceptions from the utility
 * calls are logged and not rethrown. Three commands bump a usage counter and release it in a
 * finally block. All commands except DeactivateSelectedItemsCommand are built once and cached in
 * backing fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ESRI.ArcGIS.esriSystem;
using static SoldeVik.Common.Licensing.License;

using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// View model for view of same name.
    /// </summary>
    public partial class SelectionsManagerViewModel : IDisposable, INotifyPropertyChanged, IDropTarget
    {
        #region Commands

        /// <summary>
        /// Adds the queries of every item currently selected in the tree, taken from
        /// GetSelectedItemsCollection, to the document's current selection; the command parameter
        /// is ignored.
        /// </summary>
        public ICommand AddItemsToCurrentSelectionCommand
        {
            get
            {
                if (_addItemsToCurrentSelectionCommand == null)
                {
                    // Built on first read and kept in the backing field, so every later read
                    // returns the same command instance.
                    _addItemsToCurrentSelectionCommand = new RelayCommand(param =>
                    {
                        Logger.Info("Add items to current selection.");

                        // The license is checked each time the command runs, not once when it is
                        // created, so a license that expires while the view is open blocks the
                        // action from then on.
                        IsLicenseGood = TimeLimitedLicense.Check();
                        // A valid license and an enabled extension are both required; if either is
                        // missing, the command returns silently without feedback.
                        if (!IsLicenseGood  || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                        {
                            return;
                        }

                        // Only the utility call is inside the try here; the license and extension
                        // checks above it run unguarded, unlike in the other commands.
                        try
                        {
                            SelectionsUtilities.AddQueriesToCurrentSelection(GetSelectedItemsCollection(), _xtDocument);

                        }
                        catch (Exception e)
                        {
                            // Logging instead of rethrowing keeps a failing operation from
                            // propagating out of the command into the UI.
                            Logger.Error(e);
                        }
                    });
                }
                return _addItemsToCurrentSelectionCommand;
            }
        }

        /// <summary>
        /// Expects a SelectionExtensionItemWrapper as parameter and adds the models of all its
        /// layer query items to the current selection, sharing the log text of the command above.
        /// </summary>
        public ICommand AddSelectionToCurrentCommand
        {
            get
            {
                if (_addSelectionToCurrentCommand == null)
                {
                    _addSelectionToCurrentCommand = new RelayCommand(param =>
                    {
                        Logger.Info("Add items to current selection.");

                        try
                        {
                            IsLicenseGood = TimeLimitedLicense.Check();
                            if (!IsLicenseGood || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                            {
                                return;
                            }

                            // A parameter of another type throws InvalidCastException, and a null
                            // parameter fails at LayersQueryItems; both are caught and logged
                            // below.
                            var selection = ((SelectionExtensionItemWrapper)param);

                            SelectionsUtilities.AddQueriesToCurrentSelection(
                                selection.LayersQueryItems.Select(s => s.Model),
                                _xtDocument);
                        }
                        catch (Exception e)
                        {
                            Logger.Error(e);
                        }
                    });
                }
                return _addSelectionToCurrentCommand;
            }
        }

        /// <summary>
        /// Adds a single layer query, passed as a LayerQueryItemViewModel, to the current
        /// selection.
        /// </summary>
        public ICommand AddQueryToCurrentSelectionCommand
        {
            get
            {
                if (_addQueryToCurrentSelectionCommand == null)
                {
                    _addQueryToCurrentSelectionCommand = new RelayCommand(param =>
                    { 
                        Logger.Info("Add query to current selection.");

                        try
                        {
                            IsLicenseGood = TimeLimitedLicense.Check();
                            if (!IsLicenseGood || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                            {
                                return;
                            }

                            var layer = ((LayerQueryItemViewModel)param);

                            // The single model is wrapped in a one-element list because
                            // AddQueriesToCurrentSelection takes a collection of queries.
                            SelectionsUtilities.AddQueriesToCurrentSelection(new List<LayerQueryItem> { layer.Model }, _xtDocument);
                        }
                        catch (Exception e)
                        {
                            Logger.Error(e);
                        }
                    });
                }

                return _addQueryToCurrentSelectionCommand;
            }
        }

        /// <summary>
        /// Builds a new saved selection from the queries that
        /// CreateSelectionQueriesFromCurrentLayers derives from Layers and appends it to the
        /// selections tree.
        /// </summary>
        public ICommand CreateFromSelectionCommand
        {
            get
            {
                if (_createFromSelectionCommand == null)
                {
                    _createFromSelectionCommand = new RelayCommand(param =>
                   {
                       Logger.Info("Create new selection from current selection.");

                       try
                       {
                           // The counter is incremented before the license check, so attempts
                           // blocked by the license or a disabled extension are counted too.
                           global::IxdaVan.StatisticsRegistry.IncrementValue("Create selection from current.", StatisticsPropertyType.CreateSelectionFromCurrent, 1);

                           IsLicenseGood = TimeLimitedLicense.Check();
                           if (!IsLicenseGood || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                           {
                               return;
                           }

                           var queries = SelectionsUtilities.CreateSelectionQueriesFromCurrentLayers(Layers);

                           // If null or no queries come back, the command stops, so no selection
                           // without queries is added.
                           if (queries == null || queries.Count() == 0)
                           {
                               return;
                           }

                           // GenerateNextName receives every existing selection name plus the name
                           // template from resources, so the new name is derived from both; Layers
                           // is given to the wrapper as well as to the query builder.
                           var item = new SelectionExtensionItemWrapper(
                               SelectionsUtilities.CreateSelection(
                                   SelectionsUtilities.GenerateNextName(Selections.Select(s => s.Name),
                                       Resources.SelectionManagerSelectionNameTemplate),
                                   queries),
                               Layers);

                           Selections.Add(item);
                           // After the in-place Add, Selections is reassigned to a new
                           // SelectionsTreeModel built from the updated list, so the change also
                           // goes through the property setter.
                           Selections = new SelectionsTreeModel(Selections);
                       }
                       catch (Exception e)
                       {
                           Logger.Error(e);
                       }
                       finally
                       {
                           // Runs on success, early return and exception alike, pairing with the
                           // increment above; the key string must match the one used there.
                           global::IxdaVan.StatisticsRegistry.ReleaseProperties("Create selection from current.", false, new StatisticsPropertyType[0]);
                       }
                   });
                }
                return _createFromSelectionCommand;
            }
        }

        /// <summary>
        /// Creates a layer in the document from one layer query, passed as a
        /// LayerQueryItemViewModel.
        /// </summary>
        public ICommand CreateLayerCommand
        {
            get
            {
                if (_createLayerCommand == null)
                {
                    _createLayerCommand = new RelayCommand(param =>
                    {
                        Logger.Info("Create Layer.");

                        try
                        {
                            // Reuses the same statistics key as the create-from-selection command
                            // but records the CreateSelectionLayer property.
                            global::IxdaVan.StatisticsRegistry.IncrementValue("Create selection from current.", StatisticsPropertyType.CreateSelectionLayer, 1);

                            IsLicenseGood = TimeLimitedLicense.Check();
                            if (!IsLicenseGood || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                            {
                                return;
                            }

                            SelectionsUtilities.CreateLayer(((LayerQueryItemViewModel)param).Model, _xtDocument);
                        }
                        catch (Exception e)
                        {
                            Logger.Error(e);
                        }
                        finally
                        {
                            global::IxdaVan.StatisticsRegistry.ReleaseProperties("Create selection from current.", false, new StatisticsPropertyType[0]);
                        }
                    });

                }
                return _createLayerCommand;
            }
        }

        /// <summary>
        /// Deactivates a single layer query, passed as a LayerQueryItemViewModel; its cache field
        /// is named _deactivateCommand.
        /// </summary>
        public ICommand DeactivateLayerQueryCommand
        {
            get
            {
                if (_deactivateCommand == null)
                {
                    _deactivateCommand = new RelayCommand(param =>
                    {
                        Logger.Info("Deactivate layer query.");

                        try
                        {
                            IsLicenseGood = TimeLimitedLicense.Check();
                            if (!IsLicenseGood || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                            {
                                return;
                            }

                            var layer = ((LayerQueryItemViewModel) param);

                            SelectionsUtilities.DeactivateLayerQueries(new List<LayerQueryItem> { layer.Model }, _xtDocument);
                        }
                        catch (Exception e)
                        {
                            Logger.Error(e);
                        }
                    });
                }

                return _deactivateCommand;
            }
        }

        /// <summary>
        /// Deactivates all layer queries of the selection passed as a
        /// SelectionExtensionItemWrapper.
        /// </summary>
        public ICommand DeactivateSelectionCommand
        {
            get
            {
                if (_deactivateSelectionCommand == null)
                {
                    _deactivateSelectionCommand = new RelayCommand(param =>
                    {
                        Logger.Info("Deactivate layers from selection.");

                        try
                        {
                            IsLicenseGood = TimeLimitedLicense.Check();
                            if (!IsLicenseGood || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                            {
                                return;
                            }

                            var selection = ((SelectionExtensionItemWrapper) param);

                            SelectionsUtilities.DeactivateLayerQueries(
                                selection.LayersQueryItems.Select(s => s.Model), _xtDocument);
                       }
                        catch (Exception e)
                        {
                            Logger.Error(e);
                        }
                   });
                }

                return _deactivateSelectionCommand;
            }
        }

        /// <summary>
        /// Unlike the other commands, this getter builds a new RelayCommand on every read, so each
        /// binding gets its own instance.
        /// </summary>
        public ICommand DeactivateSelectedItemsCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    Logger.Info("Deactivate selected layers.");

                    try
                    {
                        IsLicenseGood = TimeLimitedLicense.Check();
                        if (!IsLicenseGood || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                        {
                            return;
                        }

                        // Works on the tree's selected items, the same set used by
                        // AddItemsToCurrentSelectionCommand; the parameter is ignored.
                        SelectionsUtilities.DeactivateLayerQueries(GetSelectedItemsCollection(), _xtDocument);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);
                    }
                });
            }
        }

        /// <summary>
        /// Exports one layer query to a dataset; only the model is passed, without _xtDocument.
        /// </summary>
        public ICommand ExportToDataset
        {
            get
            {
                if (_exportToDatasetCommand == null)
                {
                    _exportToDatasetCommand = new RelayCommand(param =>
                    {
                        Logger.Info("Export to dataset.");

                        try
                        {
                            // Counted as ExportSelectionToDataset under the shared key, again
                            // before the license check, and released in the finally block below.
                            global::IxdaVan.StatisticsRegistry.IncrementValue("Create selection from current.", StatisticsPropertyType.ExportSelectionToDataset, 1);

                            IsLicenseGood = TimeLimitedLicense.Check();
                            if (!IsLicenseGood || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                            {
                                return;
                            }

                            var layer = ((LayerQueryItemViewModel)param);

                            SelectionsUtilities.ExportToDataset(layer.Model);                            
                       }
                        catch (Exception e)
                        {
                            Logger.Error(e);
                        }
                        finally
                        {
                            global::IxdaVan.StatisticsRegistry.ReleaseProperties("Create selection from current.", false, new StatisticsPropertyType[0]);
                        }
                    });
                }

                return _exportToDatasetCommand;
            }
        }

        #endregion Commands
    }
}
