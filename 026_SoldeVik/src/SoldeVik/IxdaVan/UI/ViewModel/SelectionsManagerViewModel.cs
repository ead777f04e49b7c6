/*
 * A view model for a selections manager window that exposes commands a view can bind to for
 * building, activating and inspecting map selections held in a tree model. The constructor fetches
 * the selections manager extension, subscribes to its cleared event, records a license check and
 * creates the selected-layer and selected-item collections before calling UpdateVisibleForm with
 * null. The AddLayersToSelection and Activate command getters build their RelayCommand on first
 * read and cache it in a backing field. Each of those bodies rechecks the time-limited license,
 * stores the result in IsLicenseGood and returns early when the check fails or the extension
 * helper is disabled. Layers, Selections and IsLicenseGood raise PropertyChanged only when the
 * assigned value differs from the stored one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Win32;
using SoldeVik.Common.Licensing;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.Views;
using GeometryType = SoldeVik.IxdaVan.Tools.SelectionsManager.GeometryType;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Aggregates constructs used for the "Selections Manager" utility.
    /// </summary>
    public partial class SelectionsManagerViewModel : IDisposable, System.ComponentModel.INotifyPropertyChanged, Common.DragAndDrop.IDropTarget
    {

       
        public event ShowYesNoMessageDialog RequestYesNoMessage;

        //
        // Private construct declarations
        //
        private Core.IXtDocument _xtDocument;
       
        /// <summary>
        /// Backing store for Layers; this same collection is handed to every selection wrapper that
        /// AddLayersToSelectionCommand creates.
        /// </summary>
        private ObservableCollection<ActiveLayer> _layers = new ObservableCollection<ActiveLayer>();
        
        /// <summary>
        /// Backing store for Selections; commands replace it with a new tree model rather than only
        /// mutating it, so that the setter sees a new reference and notifies the view.
        /// </summary>
        private SelectionsTreeModel _selections = new SelectionsTreeModel();

        /// <summary>
        /// Command backing fields stay null until their getter is first read, then hold the single
        /// cached instance.
        /// </summary>
        private ICommand _addItemsToCurrentSelectionCommand;
        private ICommand _addLayersToSelectionCommand;
        private ICommand _addQueryToCurrentSelectionCommand;
        private ICommand _addSelectionToCurrentCommand;
        private ICommand _activateLayerQueryCommand;
        private ICommand _activateSelectionCommand;
        private ICommand _activateSelectedItemsCommand;
        private ICommand _createFromSelectionCommand;
        private ICommand _createLayerCommand;
        private ICommand _deactivateCommand;
        private ICommand _deactivateSelectionCommand;
        private ICommand _exportToDatasetCommand;
        private ICommand _intersectSelectionCommand;

        private ICommand _panCommand;
        private ICommand _panSelectionCommand;
        private ICommand _panToSelectedItemsCommand;
        private ICommand _refreshSelectionCommand;
        private ICommand _removeQueriesCommand;
        private ICommand _removeSelectionCommand;
        private ICommand _removeSelectedItemsCommand;

        private ICommand _renameSelectionCommand;
        private ICommand _selectFromCurrentSelectionCommand;
        private ICommand _selectQueryFromCurrentSelectionCommand;
        private ICommand _selectItemsFromCurrentSelectionCommand;
        private ICommand _subtractSelectionCommand;
        private ICommand _uniteSelectionCommand;
        private ICommand _zoomCommand;
        private ICommand _zoomSelectionCommand;
        private ICommand _zoomToSelectedItemsCommand;
        
        /// <summary>
        /// Result of the most recent license check, refreshed by each guarded command before it
        /// does any work.
        /// </summary>
        private bool _isLicenseGood;

        /// <summary>
        /// Obtained once in the constructor; its SelectionsCleared event is wired to
        /// SelectionsManagerCleared there.
        /// </summary>
        private BriteTra.Selections.SelectionsManagerExtension _selectionManagerExtension;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Creates View Model, using the given document for this SelectionsManager window
        /// </summary>
        public SelectionsManagerViewModel(Core.IXtDocument xtDocument)
        {
            _xtDocument = xtDocument;

            // The extension must be fetched before the subscription on the next line, which
            // dereferences it.
            _selectionManagerExtension = SelectionsUtilities.GetSelectionsManagerExtension();

            _selectionManagerExtension.SelectionsCleared += SelectionsManagerCleared;

            // Assigned through the property, not the field, so a bound view is notified of the
            // initial license state.
            IsLicenseGood = License.TimeLimitedLicense.Check(false, true);

            // Both collections are created once here and have private setters, so the view binds
            // to the same instances for the view model's lifetime.
            SelectedActiveLayers = new ActiveLayers();

            SelectedItems = new ObservableCollection<object>();

            // Runs last, after the collections it may rely on already exist.
            UpdateVisibleForm(null);
        }

        //
        // Public Command Properties
        //

        #region Commands

        /// <summary>
        /// Gets command to finish the selections manager tool.
        /// </summary>
        public ICommand FinishCommand
        {
            // Unlike the cached commands, a new RelayCommand is created on every read, and its
            // action does nothing.
            get { return new RelayCommand(parameter => { }); }
        }

        /// <summary>
        /// Gets the command to pop up the selections manager help.
        /// </summary>
        public ICommand HelpCommand
        {
            // Also created on every read; it increments a statistics counter by 1, then shows the
            // help topic whose id comes from the command parameter via Convert.ToInt32. A null
            // parameter converts to 0, a non-numeric string throws FormatException, and this body
            // has no try/catch around either call.
            get { return  new RelayCommand(param => {
                global::IxdaVan.StatisticsRegistry.IncrementValue(global::IxdaVan.StringLookup.Decrypt(string.Empty, 59687), Statistics.StatisticsPropertyType.HelpGeneral, 1);
                global::IxdaVan.HelpService.Instance.ShowHelpTopicById(null, System.Convert.ToInt32(param));
            });}
        }

        /// <summary>
        /// Gets command to add active layers to the a new selection.
        /// </summary>
        public ICommand AddLayersToSelectionCommand
        {
            get
            {
                if (_addLayersToSelectionCommand == null)
                {
                    _addLayersToSelectionCommand = new RelayCommand(param =>
                    {
                        Logger.Info("AddLayersToSelection button pressed");
                        try
                        {
                            // The assignment inside the condition refreshes IsLicenseGood, and
                            // because of short-circuiting the extension's Enabled flag is read
                            // only when the license passes.
                            if (!(IsLicenseGood = License.TimeLimitedLicense.Check(false, true)) || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                                return;

                            // The parameter must be an IList<ActiveLayer>; null or any other type
                            // makes the command return silently without creating a selection.
                            if (!(param is IList<ActiveLayer> newLayers))
                                return;

                            // The new selection is named by GenerateNextName from the names
                            // already in Selections plus the resource template, is created with an
                            // empty string list, and is wrapped together with the shared Layers
                            // collection.
                            var selection = new SelectionExtensionItemWrapper(
                                SelectionsUtilities.CreateSelection(
                                    SelectionsUtilities.GenerateNextName(Selections.Select(s => s.Name),
                                        Resources.SelectionManagerSelectionNameTemplate), new List<string>()), Layers);

                            selection.AddLayers(newLayers);
                            Selections.Add(selection);
                            // Adding alone would leave the Selections reference unchanged, so the
                            // setter would not raise PropertyChanged; wrapping the same items in a
                            // new SelectionsTreeModel gives a new reference and refreshes
                            // bindings.
                            Selections = new SelectionsTreeModel(Selections);
                        }
                        catch (Exception ex)
                        {
                            // Failures are logged and swallowed, so the command never throws into
                            // the UI. A failure before Selections.Add leaves the tree unchanged.
                            Logger.Error(ex, "An exception occurred in AddSelectionToSelectionsManager.");
                        }
                    });
                }
                return _addLayersToSelectionCommand;
            }
        }

        /// <summary>
        /// Gets command to activate a layer in LayerQuery tree for selecting in map.
        /// </summary>
        public ICommand ActivateLayerQueryCommand
        {
            get
            {
                if (_activateLayerQueryCommand == null)
                {
                    _activateLayerQueryCommand = new RelayCommand(param =>
                    {
                        Logger.Info("ActivateLayerQuery button pressed");
                        try
                        {
                            if (!(IsLicenseGood = License.TimeLimitedLicense.Check(false, true)) || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                                return;
                            // A direct cast: a parameter of another type throws
                            // InvalidCastException, and a null parameter fails at lq.Model with
                            // NullReferenceException; both are caught and logged below.
                            var lq = (LayerQueryItemViewModel) param;
                            // The single layer query is wrapped in a one-element list because the
                            // utility takes a sequence of LayerQueryItem.
                            SelectionsUtilities.ActivateLayerQuerySelections(new List<LayerQueryItem> {lq.Model}, _xtDocument);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "Activate layer query failed");
                        }
                    });
                }
                return _activateLayerQueryCommand;
            }
        }

        /// <summary>
        /// Gets command to activate a selection in map.
        /// </summary>
        public ICommand ActivateSelectionCommand
        {
            get
            {
                if (_activateSelectionCommand == null)
                {
                    _activateSelectionCommand = new RelayCommand(param =>
                    {
                        Logger.Info("Activate Selection button pressed");
                        try
                        {
                            if (!(IsLicenseGood = License.TimeLimitedLicense.Check(false, true)) || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                                return;
                            // Same cast rules as ActivateLayerQueryCommand: anything other than a
                            // SelectionExtensionItemWrapper ends in the catch block.
                            var selectionExtensionItemWrapper = (SelectionExtensionItemWrapper)param;
                            // Activates every layer query of the selection at once by projecting
                            // each item view model to its Model; Select is lazy, so the projection
                            // runs when the utility enumerates it.
                            SelectionsUtilities.ActivateLayerQuerySelections(selectionExtensionItemWrapper.LayersQueryItems.Select(s => s.Model), _xtDocument);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "Activate layer query failed");
                        }
                    });
                }
                return _activateSelectionCommand;
            }
        }

        /// <summary>
        /// Gets command to activate selected items in the SelectedItems collection for selecting in map.
        /// </summary>
        public ICommand ActivateSelectedItemsCommand
        {
            get
            {
                if (_activateSelectedItemsCommand == null)
                {
                    _activateSelectedItemsCommand = new RelayCommand(param =>
                    {
                        Logger.Info("Activate Selected Items button pressed");
                        try
                        {
                            if (!(IsLicenseGood = License.TimeLimitedLicense.Check(false, true)) || !SelectionsUtilities.IxdaVanExtensionHelper.Enabled)
                                return;
                            // Ignores the command parameter and activates whatever
                            // GetSelectedItemsCollection returns.
                            SelectionsUtilities.ActivateLayerQuerySelections(GetSelectedItemsCollection(), _xtDocument);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "Activate Selected Items failed");
                        }
                    });
                }
                return _activateSelectedItemsCommand;
            }
        }
        #endregion
      
        #region Public VM Properties
        /// <summary>
        /// The setter compares references only, so adding to or removing from the existing
        /// collection raises no PropertyChanged here; the ObservableCollection's own change events
        /// cover that.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ActiveLayer> Layers
        {
            get { return _layers; }
            set
            {
                if (_layers != value)
                {
                    _layers = value;
                    OnPropertyChanged(ReflectionUtils.GetName(() => Layers));
                }
                
            }
        }

        /// <summary>
        /// Reference comparison here is why commands assign a new SelectionsTreeModel after
        /// changing its contents.
        /// </summary>
        public SelectionsTreeModel Selections
        {
            get { return _selections; }
            set
            {
                if (_selections != value)
                {
                    _selections = value;
                    OnPropertyChanged(ReflectionUtils.GetName(() => Selections));
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so view updates to it are stored but
        /// not announced.
        /// </summary>
        public object SelectedQuery { get; set; }

        public ObservableCollection<object> SelectedItems { get; private set; }
        
        public ActiveLayers SelectedActiveLayers { get; private set; }
       
        /// <summary>
        /// Written by the constructor and by every guarded command; notification fires only when
        /// the check result actually flips.
        /// </summary>
        public bool IsLicenseGood
        {
            get { return _isLicenseGood; }
            set
            {
                if (_isLicenseGood != value)
                {
                    _isLicenseGood = value;
                    OnPropertyChanged(ReflectionUtils.GetName(() => IsLicenseGood));
                }
            }
        }
        #endregion
    }
}
