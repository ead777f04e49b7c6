/*
 * Lazily builds the selection-manager commands that remove, rename and select layer queries, each
 * wrapped in a RelayCommand and cached in its backing field on first get. Every command first
 * refreshes IsLicenseGood from the time-limited license check and stops there if the license fails
 * or the extension helper is disabled. The removal commands ask the user through
 * OnRequestYesNoMessage, and only a yes answer flags the items dirty and removes them from
 * MainModel. The selection commands pass LayerQueryItem models and _xtDocument to
 * SelectionsUtilities.SelectQueriesFromCurrentSelection. The remove and rename commands record
 * usage in the "Job" statistics and release those properties in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.Utilities.Comparers;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using SoldeVik.IxdaVan.UI.View;
using System.Xaml;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Logging;
using System.Windows.Threading;
using System.Windows;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using IxdaVan.Security;
using SoldeVik.IxdaVan.Statistics;
using System.Windows.Interop;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using License = SoldeVik.Common.Licensing.License;
using StatisticsRegistry = IxdaVan.StatisticsRegistry;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public partial class SelectionsManagerViewModel : IDisposable, INotifyPropertyChanged, IDropTarget
    {
        #region Public Variables

        #region "Commands"

        /// <summary>
        /// Removes one selection wrapper's model after confirmation. The parameter must be a
        /// SelectionExtensionItemWrapper; any other type makes the cast below throw, and the catch
        /// only logs it.
        /// </summary>
        public ICommand RemoveSelectionCommand
        {
            get
            {
                // The command is created once on first access and then cached, so every later get
                // returns the same instance.
                if (_removeSelectionCommand == null)
                {

                    _removeSelectionCommand = new RelayCommand((param) =>
                    {
                        Logger.Info("RemoveSelectionCommand executing");
                        try
                        {
                            // The result is stored in IsLicenseGood. Usage is counted only when
                            // the license passes, but the extension-enabled test comes after
                            // counting, so a disabled extension with a good license still counts.
                            IsLicenseGood = License.TimeLimitedLicense.Check(false, true);
                            if (IsLicenseGood)
                            {
                                StatisticsRegistry.IncrementValue("Job", StatisticsPropertyType.RemoveSelection, 1);
                            }

                            if (IsLicenseGood == false || SelectionsUtilities.IxdaVanExtensionHelper.Enabled == false)
                            {
                                return;
                            }

                            var layerQueryItem = (SelectionExtensionItemWrapper)param;

                            // Removal happens only inside the yes callback. The no callback is
                            // empty, so declining leaves the model untouched.
                            OnRequestYesNoMessage(Properties.Resources.SelectionsManagerRemoveLayerQueryConfirmation, Properties.Resources.IxdaVanName, (x) =>
                            {
                                // The model is marked dirty before MainModel.RemoveLayerQuery
                                // receives it.
                                SelectionExtensionItemHelper.SetIsDirty(layerQueryItem.Model, true);

                                MainModel.RemoveLayerQuery(layerQueryItem.Model);

                            }, (x) => { }, _xtDocument);

                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "Error executing RemoveQueryCommand");
                        }
                        finally
                        {
                            // This runs on every exit path, including the early license return and
                            // a caught exception, so the "Job" properties are released after each
                            // execution.
                            StatisticsRegistry.ReleaseProperties("Job", false);
                        }
                    }
                    );

                }
                return _removeSelectionCommand;
            }
        }


        /// <summary>
        /// Removes every item in SelectedItems after a single confirmation. Each item is cast to
        /// TreeNode and its Tag is taken as the query, so an entry of another type throws and is
        /// only logged.
        /// </summary>
        public ICommand RemoveSelectedItemsCommand
        {
            get
            {
                if (_removeSelectedItemsCommand == null)
                {

                    _removeSelectedItemsCommand = new RelayCommand((param) =>
                    {
                        Logger.Info("RemoveSelectedItemsCommand executing");
                        try
                        {
                            IsLicenseGood = License.TimeLimitedLicense.Check(false, true);
                            if (IsLicenseGood)
                            {
                                StatisticsRegistry.IncrementValue("Job", StatisticsPropertyType.RemoveSelection, 1);
                            }


                            if (IsLicenseGood == false || SelectionsUtilities.IxdaVanExtensionHelper.Enabled == false)
                            {
                                return;
                            }

                            // ToList takes a snapshot before the dialog opens, so the removed
                            // queries are the ones selected when the command ran. For example,
                            // three selected nodes yield a list of three Tags.
                            var queries = SelectedItems.Select(x => ((TreeNode)x).Tag).ToList();

                            // With no selected nodes the command returns before any dialog is
                            // shown, although usage was already counted above.
                            if (queries == null || queries.Count() == 0)
                            {
                                return;
                            }

                            OnRequestYesNoMessage(Properties.Resources.SelectionsManagerRemoveSelectionsConfirmation, Properties.Resources.IxdaVanName, (x) =>
                                {
                                    // Each query is flagged dirty, and then all of them are
                                    // removed in a single RemoveLayerQueries call.
                                    queries.ForEach(q => SelectionExtensionItemHelper.SetIsDirty(q, true));

                                    MainModel.RemoveLayerQueries(queries);

                                }, (x) => { }, _xtDocument);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "Error executing RemoveSelectedNodesCommand");
                        }
                        finally
                        {
                            StatisticsRegistry.ReleaseProperties("Job", false);
                        }
                    }
                    );

                }
                return _removeSelectedItemsCommand;
            }
        }

        /// <summary>
        /// Puts a wrapper into name-editing mode. This command counts usage before the license
        /// check, and it has no catch, so an exception propagates after the finally releases the
        /// statistics.
        /// </summary>
        public ICommand RenameSelectionCommand
        {
            get
            {
                if (_renameSelectionCommand == null)
                {

                    _renameSelectionCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            StatisticsRegistry.IncrementValue("Job", StatisticsPropertyType.RenameSelection, 1);

                            IsLicenseGood = License.TimeLimitedLicense.Check(false, true);

                            if (IsLicenseGood == false || SelectionsUtilities.IxdaVanExtensionHelper.Enabled == false)
                            {
                                return;
                            }

                            // The as cast turns a parameter of any other type, or null, into a
                            // silent no-op.
                            var layerQueryItem = param as SelectionExtensionItemWrapper;
                            if (layerQueryItem != null)
                            {
                                layerQueryItem.IsNameEditing = true;
                            }
                        }
                        finally
                        {
                            StatisticsRegistry.ReleaseProperties("Job", false);
                        }
                    });

                }
                return _renameSelectionCommand;
            }
        }



        /// <summary>
        /// Runs a selection from the current map selection for one LayerQueryItemViewModel by
        /// wrapping its model in a one-element list. This command and the two below record no
        /// statistics and release nothing in a finally block.
        /// </summary>
        public ICommand SelectQueryFromCurrentSelectionCommand
        {
            get
            {
                if (_selectQueryFromCurrentSelectionCommand == null)
                {

                    _selectQueryFromCurrentSelectionCommand = new RelayCommand((param) =>
                    {
                        Logger.Info("SelectQueryFromCurrentSelectionCommand clicked");
                        try
                        {
                            IsLicenseGood = License.TimeLimitedLicense.Check(false, true);
                            if (IsLicenseGood == false || SelectionsUtilities.IxdaVanExtensionHelper.Enabled == false)
                            {
                                return;
                            }

                            // A parameter that is not a LayerQueryItemViewModel makes this cast
                            // throw, and the catch only logs the error.
                            var layerQueryItem = (LayerQueryItemViewModel)param;

                            SelectionsUtilities.SelectQueriesFromCurrentSelection(new List<LayerQueryItem>() { layerQueryItem.Model }, _xtDocument);

                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "Error executing SelectQueryFromCurrentSelectionCommand");
                        }
                    }
                    );

                }
                return _selectQueryFromCurrentSelectionCommand;
            }
        }



        /// <summary>
        /// Uses every entry in the wrapper's LayersQueryItems, projected to its model, as the set
        /// of queries to select from the current selection.
        /// </summary>
        public ICommand SelectFromCurrentSelectionCommand
        {
            get
            {
                if (_selectFromCurrentSelectionCommand == null)
                {

                    _selectFromCurrentSelectionCommand = new RelayCommand((param) =>
                    {
                        Logger.Info("SelectFromCurrentSelectionCommand executing");
                        try
                        {
                            IsLicenseGood = License.TimeLimitedLicense.Check(false, true);
                            if (IsLicenseGood == false || SelectionsUtilities.IxdaVanExtensionHelper.Enabled == false)
                            {
                                return;
                            }

                            var selectionExtensionItemWrapper = (SelectionExtensionItemWrapper)param;

                            // The projection is passed unmaterialized, so the models are read from
                            // LayersQueryItems as SelectQueriesFromCurrentSelection enumerates
                            // them.
                            SelectionsUtilities.SelectQueriesFromCurrentSelection(selectionExtensionItemWrapper.LayersQueryItems.Select(s => s.Model), _xtDocument);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "Error executing SelectFromCurrentSelectionCommand");
                        }
                    }
                    );

                }
                return _selectFromCurrentSelectionCommand;
            }
        }

        /// <summary>
        /// Selects from the current selection for the queries that GetSelectedItemsCollection
        /// returns. The parameter is still cast to SelectionExtensionItemWrapper, so a parameter of
        /// another type throws and is logged.
        /// </summary>
        public ICommand SelectItemsFromCurrentSelectionCommand
        {
            get
            {
                if (_selectItemsFromCurrentSelectionCommand == null)
                {

                    _selectItemsFromCurrentSelectionCommand = new RelayCommand((param) =>
                    {
                        Logger.Info("SelectItemsFromCurrentSelectionCommand executing");
                        try
                        {

                            IsLicenseGood = License.TimeLimitedLicense.Check(false, true);
                            if (IsLicenseGood == false || SelectionsUtilities.IxdaVanExtensionHelper.Enabled == false)
                            {
                                return;
                            }

                            var collection = ((SelectionExtensionItemWrapper)param);

                            SelectionsUtilities.SelectQueriesFromCurrentSelection(GetSelectedItemsCollection(), _xtDocument);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "Error executing SelectItemsFromCurrentSelectionCommand");
                        }
                    }
                    );

                }
                return _selectItemsFromCurrentSelectionCommand;
            }
        }

        #endregion "Commands"

        #endregion Public Variables
    }
}
