/*
 * Drives a data source picker for one tool parameter. It wraps either a data source parameter or a
 * file parameter and exposes the path, quick-link commands and popup states for binding. Most
 * routes that pick a path (typed text, the catalog dialog, the map's table of contents, history,
 * favorites, document locations, the home geodatabase or a default built from the host parameter)
 * write the parameter, ask the tool to update its parameters, raise a blanket property change,
 * revalidate, and record in the statistics registry which route was used. History and favorites
 * are kept in step with IsFavorite through weak subscriptions on their items. Initialize must be
 * called after construction to prefill an input from the map selection, and Dispose unhooks the
 * handlers and saves both lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Statistics;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Enums;
using StringLookup = global::IxdaVan.StringLookup;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtDataSourceSelectorVM : XtBaseControlVM, IDataSourceSelectorCatalog
    {
        /// <summary>
        /// Exactly one of these two fields is set, depending on which constructor ran. Most members
        /// branch on which one is non-null.
        /// </summary>
        private IXtDataSourceParameter _dataSourceParameter;
        private IXtFileParameter _fileParameter;
        /// <summary>
        /// Backing value for IsFavorite. It is set by CheckIfFavorite, by closing the history or
        /// favorites popup, and by IsFavorite_PropertyChanged when a subscribed list item is
        /// toggled.
        /// </summary>
        private bool _isFavorite;
        /// <summary>
        /// Commands are created on first access and then reused. ClearContentCommand is the
        /// exception and builds a new command on every read.
        /// </summary>
        private ICommand _addToFavoritesCmd;
        private ICommand _removeFromFavoritesCmd;
        private ICommand _generateHomeGdbLocCmd;
        private ICommand _generateDefaultLocCmd;
        private ICommand _setWorkspaceCmd;
        private bool _showDatasetInfoCommand = true;
        private bool _showAdd2FavoritesCommand = true;
        private bool _showSelectedObjectsOption = true;
        private bool _showMxdWorkspacesCommand = true;
        private bool _isMapContentPopupOpen;
        private bool _isMxdWorkspacesPopupOpen;
        private bool _showHomeGdbCommand = true;
        private bool _isHistoryPopupOpen;
        private bool _isFavoritesPopupOpen;
        /// <summary>
        /// Captured from the current path when the parameter reports the property name checked in
        /// OnParameterPropertyChanged. UpdateWarnings compares it with the new path to warn about a
        /// renamed output dataset, then empties it so the warning is raised once.
        /// </summary>
        private string _prevDataSourcePath = string.Empty;
        private string _inputFieldTooltip;
        private string _inputFieldWatermark;
        private string _documentLocationsLabel;
        /// <summary>
        /// Lets Initialize prefill the input from the map selection even when the configuration
        /// setting for that is off.
        /// </summary>
        private bool _forceTakeSelected;
        /// <summary>
        /// This is a counter rather than a flag, so guarded sections can nest. While it is above
        /// zero, the DataSourcePath setter ignores writes and OnParameterPropertyChanged skips the
        /// favorite check. Every increment is paired with a decrement in a finally block.
        /// </summary>
        private int _preventDataSourcePathChanging; //prevent child update while updating DataSourcePath
        /// <summary>
        /// Name used as the default dataset name when a location is generated. Both constructors
        /// set it to the tool's name.
        /// </summary>
        private string _toolNameToGenerateDefaultPath;
        private bool _enableManualPathEditing = true;
        /// <summary>
        /// TOC item handed to the first constructor. Initialize prefers it over the document's
        /// current selection.
        /// </summary>
        private IXtTocItem _selectedTocItem;
        /// <summary>
        /// Initialize prefills only parameters whose name appears in this list. Any other name
        /// returns early.
        /// </summary>
        private static readonly string[] ParameterNamesToTakeSelected = 
        {
            StringLookup.Decrypt("", 58925),
            StringLookup.Decrypt("", 58780),
            StringLookup.Decrypt("", 59706),
            StringLookup.Decrypt("", 59386),
            StringLookup.Decrypt("", 59082),
            StringLookup.Decrypt("", 59078),
        };
        private string _quickLinksLabel;
        /// <summary>
        /// Dataset info read once from the parameter and reused until OnPropertyChanged is raised
        /// with an empty name or "DataSourcePath".
        /// </summary>
        private IDictionary<string, string> _datasetInfoItemsCache;
        private bool _isDatasetInfoItemsCacheValid;
        /// <summary>
        /// While true, the history and favorites selection handlers still apply the chosen item but
        /// record no statistics. SaveToHistory and CheckIfFavorite use it because they move
        /// selections in code.
        /// </summary>
        private bool _preventDataPathChangedByUpdating;

        public bool ShowCatalogCommand { get; set; } = true;
        public bool ShowHistoryCommand { get; set; } = true;
        public bool ShowFavoritesCommand { get; set; } = true;

        /// <summary>
        /// Rejects a null parameter. A TOC view model is built only when the document has a focus
        /// map and the parameter implements IXtTOCDisplayable, so TocVM can stay null. The last
        /// TocVM argument tells whether the parameter is a geodataset parameter.
        /// </summary>
        public XtDataSourceSelectorVM(IXtTool tool, XtBaseToolVM toolVM, IXtDataSourceParameter dataSourceParameter, bool forceTakeSelected = false, IXtTocItem tocItem = null)
            : base(tool, toolVM)
        {
            if (dataSourceParameter == null)
            {
                throw new ArgumentNullException("dataSourceParameter");
            }
            _dataSourceParameter = dataSourceParameter;

            // With no custom action, GenerateDefaultLocationCommand falls back to its built-in
            // generation. ShowGenerateDefaultLocationCommand hides the command for input
            // parameters.
            GenerateDefaultLocationAction = null;
            ShowNoRecordsWarning = true;
            _forceTakeSelected = forceTakeSelected;
            MxdWorkspacesVM = new XtMxdWorkspacesControlVM();
            ToolNameToGenerateDefaultPath = tool.Name;

            var map = toolVM.Document.FocusMap;
            var tocVisibilityPredicate = _dataSourceParameter as IXtTOCDisplayable;

            if (map != null && tocVisibilityPredicate != null)
            {
                TocVM = new XtTocControlVM(map, tocVisibilityPredicate.CanBeDisplayed, dataSourceParameter is XtGeoDatasetParameter);
                TocVM.SelectionChangedByEnterOrLeftClick += _tocVM_SelectionChanged;
            }

            if (tocItem != null)
            {
                // A parameter without a visibility predicate accepts any TOC item. Otherwise the
                // item is kept only if the parameter says it can be selected.
                if (tocVisibilityPredicate == null || tocVisibilityPredicate.CanBeSelected(tocItem))
                {
                    _selectedTocItem = tocItem;
                }
            }

            // These run after the parameter field is set because
            // InitializeChangedByStatisticsProperty reads Parameter.Name. InitializeHistory also
            // hooks the tool's RunTool event.
            InitializeHistory();
            IntitializeFavorites();
            InitializeChangedByStatisticsProperty();
        }

        /// <summary>
        /// Initializes a new instance of the XtDataSourceSelectorVM class.
        /// </summary>
        public XtDataSourceSelectorVM(IXtTool tool, XtBaseToolVM toolVM, IXtFileParameter fileParameter)
            : base(tool, toolVM)
        {
            // File parameters get no TOC view model and no forced prefill. Initialize therefore
            // returns early for them, because the data source parameter stays null.
            if (fileParameter == null)
            {
                throw new ArgumentNullException("fileParameter");
            }
            _fileParameter = fileParameter;

            GenerateDefaultLocationAction = null;

            MxdWorkspacesVM = new XtMxdWorkspacesControlVM();
            ShowNoRecordsWarning = true;
            ToolNameToGenerateDefaultPath = tool.Name;

            InitializeHistory();
            IntitializeFavorites();
            InitializeChangedByStatisticsProperty();
        }

        public void Initialize()
        {
            // Prefill happens only when the configuration asks for it or the caller forced it.
            // Example: the setting is off and forceTakeSelected is false, so nothing is selected.
            if (!Configs.Instance.Behavior.FillInputWithSelectedLayersFromToc
                && ! _forceTakeSelected)
            {
                return;
            }

            if (_dataSourceParameter == null)
            {
                return;
            }

            if (!IsInputParameter || ! _dataSourceParameter.ShouldBeInitialized)
            {
                return;
            }

            // Only layer and table parameters can be filled from the TOC. Workspace, raster and
            // other data source parameters are left untouched.
            if (!(_dataSourceParameter is IXtLayerParameter || _dataSourceParameter is IXtTableParameter))
            {
                return;
            }

            if (! ParameterNamesToTakeSelected.Contains(_dataSourceParameter.Name))
            {
                return;
            }

            var doc = _toolVM.Document;
            var tocItem = _selectedTocItem;

            if (tocItem == null)
            {
                // Without a constructor-supplied item, the first selected TOC item that the
                // parameter accepts is taken. A parameter without a predicate takes the very first
                // one. A null selection list ends the prefill.
                var selectedTocItems = doc.SelectedTocItems;
                if (selectedTocItems == null)
                {
                    return;
                }

                var displayable = _dataSourceParameter as IXtTOCDisplayable;
                tocItem = displayable != null
                    ? selectedTocItems.FirstOrDefault(displayable.CanBeSelected)
                    : selectedTocItems.FirstOrDefault();
            }

            if (tocItem == null)
            {
                return;
            }

            // Selecting the item in the TOC view model first lets SetDatasourceFromToc read it
            // back from TocVM.SelectedElement and assign the layer or table.
            TocVM.SetSelectedItem(tocItem);
            SetDatasourceFromToc();
            UpdateChangedBy(DataSourceChangedByType.Selection);
        }

        /// <summary>
        /// When this is null, UpdateChangedBy records nothing.
        /// InitializeChangedByStatisticsProperty derives it from the parameter name, and callers
        /// can overwrite it afterwards.
        /// </summary>
        public StatisticsPropertyType? ChangedByStatisticsProperty { get; set; }
        /// <summary>
        /// Other parameters whose value changes make OnParameterPropertyChanged revalidate this
        /// selector and refresh ErrorMsg.
        /// </summary>
        public IEnumerable<IXtParameter> ParametersToTrack { get; set; }

        public IXtParameter Parameter
        {
            // Both constructors reject null, so this returns the data source parameter when one
            // was given and the file parameter otherwise.
            get { return (IXtParameter)_dataSourceParameter ?? _fileParameter; }
        }

        public override string Error
        {
            get { return base.Error; }
        }

        public string ToolNameToGenerateDefaultPath
        {
            get { return _toolNameToGenerateDefaultPath; }
            set { _toolNameToGenerateDefaultPath = value; }
        }

        bool IDataSourceSelectorCatalog.SystemFileDialog
        {
            // File parameters make the catalog fall back to the system file dialog, using
            // SystemFileDialogFilter as its filter text.
            get { return _fileParameter != null; }
        }

        bool IDataSourceSelectorCatalog.IsOpenMode
        {
            get { return IsInputParameter; }
        }

        IEnumerable IDataSourceSelectorCatalog.Filters
        {
            // The catalog shows the data source parameter's filters, or the file parameter's when
            // no data source parameter exists.
            get { return _dataSourceParameter == null ? (IEnumerable)_fileParameter.Filters : _dataSourceParameter.Filters; }
        }

        string IDataSourceSelectorCatalog.SystemFileDialogFilter
        {
            get { return _fileParameter == null ? string.Empty : _fileParameter.FileFilterText; }
        }

        bool IDataSourceSelectorCatalog.Multiselect
        {
            get { return false; }
        }

        void IDataSourceSelectorCatalog.SetSelectedDataSources(IEnumerable<string> pathes)
        {
            // Multiselect is false, so only the first returned path is used. A null or empty list
            // passes null, which the DataSourcePath setter turns into an empty string and so
            // clears the parameter.
            DataSourcePath = pathes != null ? pathes.FirstOrDefault() : null;

            UpdateChangedBy(DataSourceChangedByType.Catalog);
        }

        public XtTocControlVM TocVM { get; }

        public XtMxdWorkspacesControlVM MxdWorkspacesVM { get; }

        public XtItemListControlVM HistoryVM { get; private set; }

        public XtItemListControlVM FavoritesVM { get; private set; }

        /// <summary>
        /// Indicates whether this parameter is an input.
        /// </summary>
        public bool IsInputParameter
        {
            get { return Parameter.Direction == XtParameterDirection.Input; }
        }

        /// <summary>
        /// Indicates whether this parameter is a favorite.
        /// </summary>
        public bool IsFavorite
        {
            get { return _isFavorite; }
            set
            {
                if (_isFavorite != value)
                {
                    var propertyName = "IsFavorite";
                    OnPropertyChanging(propertyName);
                    _isFavorite = value;
                    OnPropertyChanged(propertyName);
                }
            }
        }

        public bool IsWorkspaceParameter { get { return Parameter is IXtWorkspaceParameter; } }

        /// <summary>
        /// Indicates whether this parameter has been completed.
        /// </summary>
        public bool Complete
        {
            get
            {
                // Any error text makes the parameter incomplete. Without errors, a filled value is
                // complete, and an empty one is complete only for an optional parameter.
                if (!String.IsNullOrWhiteSpace(Error))
                    return false;

                if (!Parameter.IsEmpty)
                    return true;

                return Parameter.ParamType == XtParameterType.Optional;
            }
        }

        /// <summary>
        /// A utility wrapper to the commonly used DataSourceParameter.DataSourcePath.
        /// </summary>
        public string DataSourcePath
        {
            get
            {
                // File parameters expose their FullName. Data source parameters expose their own
                // path, which may differ from the DataSourceFullPath used for history and
                // favorites.
                return _dataSourceParameter == null ? _fileParameter.FullName : _dataSourceParameter.DataSourcePath;
            }
            set
            {
                // Writes are dropped entirely while a guarded section runs, so selection changes
                // made in code cannot feed a path back into the parameter.
                if (_preventDataSourcePathChanging > 0)
                    return;

                // Null and whitespace-only input are stored as an empty string.
                var path = !string.IsNullOrWhiteSpace(value) ? value : string.Empty;

                try
                {
                    if (_dataSourceParameter != null)
                    {
                        _dataSourceParameter.DataSourcePath = path;
                    }
                    else
                    {
                        _fileParameter.FullName = path;
                    }
                    // The tool recomputes all its parameters after the write, so dependent
                    // parameters can change. The empty property name then refreshes every binding,
                    // and through the override it also empties the dataset info cache before
                    // validation runs.
                    _tool.UpdateParameters(_toolVM.Parameters);
                    OnPropertyChanged(string.Empty);
                    ValidateDataSourcePath();
                }
                catch (Exception e)
                {
                    // A failing write or validation is logged and shown under the ErrorMsg key
                    // instead of being rethrown, so the binding that set the value does not fail.
                    // The tool view model is told its error state changed.
                    Logger.Error("_preventDataSourcePathChanging = " + _preventDataSourcePathChanging);
                    Logger.Error(e, "Error checking DataSourcePath = {0}", path);
                    Messages.SetErrors("ErrorMsg", e.Message);
                    if (_toolVM != null)
                    {
                        _toolVM.OnErrorPropertyChange();
                    }
                }
            }
        }

        public IXtStandaloneTable SelectedStandaloneTable
        {
            get
            {
                var tableParam = _dataSourceParameter as IXtTableParameter;
                return tableParam == null ? null : tableParam.StandaloneTable;
            }
            set
            {
                // A non-table parameter ignores the value, but the tool update, the refresh and a
                // forced validation still run.
                var tableParam = _dataSourceParameter as IXtTableParameter;

                if (tableParam != null)
                {
                    tableParam.StandaloneTable = value;
                }

                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged(string.Empty);
                ValidateDataSourcePath(true);
            }
        }

        public IXtLayer SelectedLayer
        {
            get
            {
                var tableParam = _dataSourceParameter as IXtLayerParameter;
                return tableParam == null ? null : tableParam.Layer;
            }
            set
            {
                // Same pattern as SelectedStandaloneTable: the layer is written only for layer
                // parameters, and validation is forced.
                var tableParam = _dataSourceParameter as IXtLayerParameter;

                if (tableParam != null)
                {
                    tableParam.Layer = value;
                }

                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged(string.Empty);
                ValidateDataSourcePath(true);
            }
        }

        public IXtWorkspace SelectedWorkspace
        {
            get
            {
                var workspaceParam = _dataSourceParameter as IXtWorkspaceParameter;
                return workspaceParam == null ? null : workspaceParam.Workspace;
            }
            set
            {
                // Only workspace parameters store the value. The other steps always run, with
                // validation forced.
                var workspaceParam = _dataSourceParameter as IXtWorkspaceParameter;

                if (workspaceParam != null)
                {
                    workspaceParam.Workspace = value;
                }

                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged(string.Empty);
                ValidateDataSourcePath(true);
            }
        }

        public bool UseSelectedObjects
        {
            get { return _dataSourceParameter == null ? false : _dataSourceParameter.UseSelectedObjects; }
            // File parameters always report false and ignore writes. This setter does not ask the
            // tool to update its parameters; it only raises the change and revalidates.
            set
            {
                if (_dataSourceParameter != null)
                {
                    _dataSourceParameter.UseSelectedObjects = value;
                }
                OnPropertyChanged("UseSelectedObjects");
                ValidateDataSourcePath();
            }
        }

        public string InputFieldTooltip
        {
            get
            {
                // The parameter's description is used as a fallback and cached, so an explicit
                // tooltip wins. Setting null or empty brings the description back on the next
                // read.
                if (!string.IsNullOrEmpty(_inputFieldTooltip))
                {
                    return _inputFieldTooltip;
                }

                return _inputFieldTooltip = Parameter.Description;
            }
            set
            {
                var propertyName = "InputFieldTooltip";
                OnPropertyChanging(propertyName);
                _inputFieldTooltip = value;
                OnPropertyChanged(propertyName);
            }
        }
        public string InputFieldWatermark
        {
            get
            {
                // Works like InputFieldTooltip but falls back to the parameter's Tooltip text.
                if(! string.IsNullOrEmpty(_inputFieldWatermark))
                {
                    return _inputFieldWatermark;
                }

                return _inputFieldWatermark = Parameter.Tooltip;
            }
            set
            {
                var propertyName = "InputFieldWatermark";
                OnPropertyChanging(propertyName);
                _inputFieldWatermark = value;
                OnPropertyChanged(propertyName);
            }
        }

        public string QuickLinksLabel
        {
            get
            {
                // An explicitly set label wins. Otherwise the label is chosen from the parameter
                // name and is not cached. Example: an unlisted output parameter gets the output
                // label, and an unlisted input gets the input label.
                if (!string.IsNullOrEmpty(_quickLinksLabel))
                {
                    return _quickLinksLabel;
                }

                var paramName = Parameter.Name;

                switch (paramName)
                {
                    case "EnvironmentWorkspace":
                        return Resources.XtDataSourceSelector_QuickLinks_Overlay_Label;
                    case "InLocations":
                        return Parameter.Label;
                    case "Input_Location":
                        return Parameter.Direction == XtParameterDirection.Output
                            ? Resources.XtDataSourceSelector_QuickLinks_Input_Label
                            : Resources.XtDataSourceSelector_QuickLinks_Output_Label;
                    case "OutLocation":
                        return Resources.XtDataSourceSelector_QuickLinks_Output_Label;
                    case "OutputFolder":
                        return Parameter.Direction == XtParameterDirection.Output
                            ? Resources.XtDataSourceSelector_QuickLinks_Output_Folder
                            : Resources.XtDataSourceSelector_QuickLinks_Input_Folder;
                        
                    default:
                        return Parameter.Direction == XtParameterDirection.Output
                            ? Resources.XtDataSourceSelector_QuickLinks_Output_Label
                            : Resources.XtDataSourceSelector_QuickLinks_Input_Label;
                }
            }
            set
            {
                // Setting the same value raises no change notifications.
                if (value == _quickLinksLabel)
                {
                    return;
                }
                var propertyName = "QuickLinksLabel";
                OnPropertyChanging(propertyName);
                _quickLinksLabel = value;
                OnPropertyChanged(propertyName);
            }
        }

        public string SelectedObjectsContent
        {
            // Layer parameters use the features wording and other data source parameters use the
            // rows wording. Placeholder 0 takes the selected count and placeholder 1 the total,
            // e.g. 3 and 120. The text is empty when the option is hidden.
            get { return ShowSelectedObjectsOption && _dataSourceParameter != null
                ? string.Format(_dataSourceParameter is IXtLayerParameter
                    ? Resources.XtDataSourceSelector_SelectedFeaturesContent
                    : Resources.XtDataSourceSelector_SelectedRowsContent, 
                    _dataSourceParameter.SelectedObjectsCount, 
                    _dataSourceParameter.TotalObjectsCount) 
                : string.Empty; }
        }

        public string DocumentLocationsLabel
        {
            get
            {
                 // Only null falls back to the resource label; an empty string set by a caller
                 // stays empty.
                 return _documentLocationsLabel ?? Resources.XtDataSourceSelector_QuickLinks_Mxd_Workspaces;
            }
            set
            {
                _documentLocationsLabel = value;
            }
        }

        public bool ShowSelectedObjectsOption
        {
            get
            {
                // The setter only controls the caller's flag. The option is also hidden for file
                // parameters and for parameters reporting no selected objects.
                return _dataSourceParameter != null && _showSelectedObjectsOption &&
                        _dataSourceParameter.HasSelectedObjects;
            }
            set
            {
                if (_showSelectedObjectsOption != value)
                {
                    var propertyName = "ShowSelectedObjectsOption";
                    OnPropertyChanging(propertyName);
                    _showSelectedObjectsOption = value;
                    OnPropertyChanged(propertyName);
                }
            }
        }

        public bool ShowNoRecordsWarning { get; set; }

        public IDictionary<string, string> DatasetInfoItems
        {
            get
            {
                // Output parameters and file parameters have no dataset info and return null.
                // Inputs read DatasetInfo once and reuse it until the cache is invalidated.
                if (!IsInputParameter)
                {
                    return null;
                }

                var parameter = _dataSourceParameter;
                if (parameter == null)
                {
                    return null;
                }

                if (!_isDatasetInfoItemsCacheValid)
                {
                    _datasetInfoItemsCache = _dataSourceParameter.DatasetInfo;
                    _isDatasetInfoItemsCacheValid = true;
                }

                return _datasetInfoItemsCache;
            }
        }

        /// <summary>
        /// Enables manual data input
        /// </summary>
        public bool EnableManualPathEditing
        {
            get { return _enableManualPathEditing; }
            set
            {
                if (_enableManualPathEditing != value)
                {
                    var propertyName = "EnableManualPathEditing";
                    OnPropertyChanging(propertyName);
                    _enableManualPathEditing = value;
                    OnPropertyChanged(propertyName);
                }
            }
        }

        /// <summary>
        /// Clears input content
        /// </summary>
        public ICommand ClearContentCommand
        {
            get
            {
                // Writes through the DataSourcePath setter, so clearing is ignored while a guarded
                // section runs and is followed by the usual update and validation.
                return new RelayCommand(_ =>
                {
                    DataSourcePath = string.Empty;
                });
            }
        }

        public bool ShowMapContentCommand
        {
            get
            {
                // Requires an input parameter, a TOC view model (absent when there is no focus map
                // or predicate) and at least one TOC element.
                return IsInputParameter && TocVM != null && ! TocVM.TocElements.IsEmpty;
            }
        }

        /// <summary>
        /// When set, GenerateDefaultLocationCommand calls this with the selector itself instead of
        /// its built-in generation. It is also what lets input parameters show that command.
        /// </summary>
        public Action<object> GenerateDefaultLocationAction { get; set; }

        public bool ShowGenerateDefaultLocationCommand
        {
            get
            {
                // Requires a filled first host parameter. Workspace parameters and non-input
                // parameters then always show the command, while inputs show it only with a custom
                // action. Example: an output whose host input has a value shows it.
                var param = Parameter;
                var hostParam = param != null ? param.HostParameters.FirstOrDefault() : null;

                if (hostParam == null || hostParam.IsEmpty)
                {
                    return false;
                }

                if (Parameter is IXtWorkspaceParameter || Parameter.Direction != XtParameterDirection.Input)
                {
                    return true;
                }

                return GenerateDefaultLocationAction != null;
            }
        }

        public ICommand GenerateDefaultLocationCommand
        {
            get
            {
                if (_generateDefaultLocCmd == null)
                {
                    _generateDefaultLocCmd = new RelayCommand(_ =>
                    {
                        // Can-execute only checks for a parameter, which both constructors
                        // guarantee.
                        var param = Parameter;
                        var hostParam = param != null ? param.HostParameters.FirstOrDefault() : null;

                        if (GenerateDefaultLocationAction != null)
                        {
                            GenerateDefaultLocationAction(this);
                        }
                        else if (hostParam != null)
                        {
                            // Workspace case: a host layer gives its workspace path if that
                            // workspace is accessible, otherwise the default workspace path. A
                            // host file parameter instead gets a default output storage value
                            // generated from the tool name.
                            if (IsWorkspaceParameter)
                            {
                                var layerParam = hostParam as IXtLayerParameter;
                                if (layerParam != null)
                                {
                                    var layer = layerParam.Layer;
                                    if (layer != null)
                                    {
                                        var workspace = layer.Workspace;
                                        DataSourcePath = XtGpUtilities.IsWorkspaceAccessible(workspace) ? XtGpUtilities.GetWorkspacePath(workspace) : XtGpUtilities.GetDefaultWorkspacePath();
                                    }
                                }
                                else if (hostParam is IXtFileParameter)
                                {
                                    XtGpUtilities.GenerateDefaultOutputStorageValue(null, ToolNameToGenerateDefaultPath, Parameter, hostParam, true);
                                }
                            }
                            else
                            {
                                // A host table view without a workspace returns here, skipping the
                                // refresh, validation and statistics that follow.
                                var tableViewParamter = hostParam as XtTableViewParameter;
                                if (tableViewParamter != null && tableViewParamter.Workspace == null)
                                {
                                    return;
                                }

                                // GpParameter is captured before the text is cleared. After
                                // generation, the file extension is adjusted for the dataset type
                                // derived from it.
                                var gpParam = Parameter.GpParameter;
                                Parameter.ValueAsText = string.Empty;
                                XtGpUtilities.GenerateDefaultOutputValue(null, ToolNameToGenerateDefaultPath, Parameter, hostParam, true, false, false);
                                XtGpUtilities.UpdateOutputFileExtension(Parameter, GetDatasetType(gpParam));
                            }
                        }

                        // Every generation branch ends here: a full refresh, validation, clearing
                        // the Altered flag and recording the DefaultPath route.
                        OnPropertyChanged(string.Empty);
                        ValidateDataSourcePath();
                        Parameter.GpParameter.Altered = false;
                        UpdateChangedBy(DataSourceChangedByType.DefaultPath);
                    }, _ => Parameter != null);
                }

                return _generateDefaultLocCmd;
            }
        }

        public bool ShowMxdWorkspacesCommand
        {
            get
            {
                // Document locations are offered only to outputs and workspace parameters. They
                // also need a non-empty workspace list, and the caller's flag must allow them.
                if (IsInputParameter && ! IsWorkspaceParameter)
                {
                    return false;
                }

                var parameter = Parameter;
                if (parameter == null)
                {
                    return false;
                }

                if (MxdWorkspacesVM == null)
                {
                    return false;
                }

                if (MxdWorkspacesVM.MxdWorkspaces == null)
                {
                    return false;
                }

                return !MxdWorkspacesVM.MxdWorkspaces.IsEmpty
                    && _showMxdWorkspacesCommand;
            }
            set
            {
                _showMxdWorkspacesCommand = value;
            }
        }

        public bool ShowGenerateHomeGdbLocationCommand
        {
            get
            {
                // Offered only to outputs and workspace inputs of data source parameters.
                // Directory parameters and file parameters never show it.
                if(IsInputParameter && !IsWorkspaceParameter)
                {
                    return false;
                }

                if (_dataSourceParameter == null)
                {
                    return false;
                }

                if (_dataSourceParameter is XtDirectoryParameter)
                {
                    return false;
                }

                return _showHomeGdbCommand;
            }
            set
            {
                _showHomeGdbCommand = value;
            }
        }

        public ICommand GenerateHomeGdbLocationCommand
        {
            get
            {
                if (_generateHomeGdbLocCmd == null)
                {
                    _generateHomeGdbLocCmd = new RelayCommand(_ =>
                    {
                        // A workspace parameter simply becomes the home geodatabase itself.
                        if (IsWorkspaceParameter)
                        {
                            DataSourcePath = XtGpUtilities.GetHomeGdbPath();
                            UpdateChangedBy(DataSourceChangedByType.HomeGDB);
                            return;
                        }

                        // True only when the dataset name comes from the host parameter's own data
                        // source. In that case the tool name is passed to the generator, otherwise
                        // an empty string is passed.
                        bool forceCheckIfParameterIsLocalDatabase = true;
                        var gpParam = Parameter?.GpParameter;
                        var table = gpParam != null && gpParam.IsTableType;
                        var raster = gpParam != null && gpParam.IsRasterType;
                        IXtParameter param;

                        if (string.IsNullOrEmpty(DataSourcePath) == false)
                        {
                            // The name is the table or feature class name when one is found,
                            // otherwise the last path segment. Example: for C:\data\roads.shp with
                            // no such name found, the new path is the home geodatabase combined
                            // with roads.shp.
                            var name = XtGpUtilities.GetTableOrFeatureClassName(DataSourcePath) 
                                    ?? DataSourcePath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).LastOrDefault();

                            DataSourcePath = Path.Combine(XtGpUtilities.GetHomeGdbPath(), name);

                            // Parameters that are neither table nor raster are switched to the any
                            // data type before the output value is generated.
                            if (!table && !raster)
                            {
                                gpParam.SetDataType(XtGpDataType.esriDTAny);
                            }

                            param = Parameter;

                            forceCheckIfParameterIsLocalDatabase = false;
                        }
                        else
                        {
                            // An empty path borrows its name from the first host parameter's full
                            // path, or from the path computed from that parameter. With neither,
                            // the tool name is used, so the result is the home geodatabase
                            // combined with the tool name.
                            param = Parameter?.HostParameters.FirstOrDefault();
                            string originalDatasource = string.Empty;

                            if (param != null)
                            {
                                originalDatasource = param.DataSourceFullPath;

                                if (string.IsNullOrEmpty(originalDatasource))
                                {
                                    originalDatasource = XtGpUtilities.GetDataSourcePath(param);
                                }
                            }

                            if (string.IsNullOrWhiteSpace(originalDatasource))
                            {
                                originalDatasource = Path.Combine(XtGpUtilities.GetHomeGdbPath(), ToolNameToGenerateDefaultPath);
                                forceCheckIfParameterIsLocalDatabase = false;
                            }

                            var name = XtGpUtilities.GetTableOrFeatureClassName(originalDatasource)
                                    ?? originalDatasource.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).LastOrDefault();
                            DataSourcePath = Path.Combine(XtGpUtilities.GetHomeGdbPath(), name);

                            if (!table && !raster)
                            {
                                gpParam.SetDataType(XtGpDataType.esriDTAny);
                            }

                            param = Parameter;
                        }

                        // The generator runs after DataSourcePath has been written, and the
                        // extension is adjusted from the dataset type of the parameter captured at
                        // the start.
                        XtGpUtilities.GenerateDefaultOutputValue(null, forceCheckIfParameterIsLocalDatabase ? ToolNameToGenerateDefaultPath : string.Empty, Parameter, param, true, true, false);
                        XtGpUtilities.UpdateOutputFileExtension(Parameter, GetDatasetType(gpParam));
                        OnPropertyChanged(string.Empty);
                        ValidateDataSourcePath();
                        UpdateChangedBy(DataSourceChangedByType.HomeGDB);
                    }, _ => _dataSourceParameter != null);
                }

                return _generateHomeGdbLocCmd;
            }
        }

        /// <summary>
        /// Runs when the tool runs. The guards are raised first because setting
        /// HistoryVM.SelectedItem fires the history selection handler, which would otherwise write
        /// the path back and record a History change.
        /// </summary>
        private void SaveToHistory(object sender, XtToolParametersEventArgs e)
        {
            _preventDataSourcePathChanging++;
            _preventDataPathChangedByUpdating = true;

            try
            {
                // Disabled parameters and empty paths are not added to the history.
                if(! Parameter.Enabled || string.IsNullOrEmpty(DataSourcePath))
                {
                    return;
                }

                var name = DataSourcePath;

                // The full data source path is preferred over the displayed path, so history
                // entries match what favorites store.
                if (!string.IsNullOrEmpty(Parameter?.DataSourceFullPath))
                {
                    name = Parameter?.DataSourceFullPath;
                }

                XtDataSourceDescriptor dataSourceType;

                if (_dataSourceParameter != null)
                    dataSourceType = _dataSourceParameter.DataSourceType;
                else
                    dataSourceType = _fileParameter == null ? new XtDataSourceDescriptor() : _fileParameter.DataSourceType;

                HistoryVM.Add(new XtItem { Name = name, Value = name, IsFavorite = IsFavorite, DataSourceDescriptor = dataSourceType });
                // Entries are matched ignoring case, so C:\Data\A and c:\data\a select the same
                // item. The selected item is then watched for IsFavorite changes.
                HistoryVM.SelectedItem = HistoryVM.Items.FirstOrDefault(a => String.Compare(a.Value, name, StringComparison.CurrentCultureIgnoreCase) == 0);
                ToggleIsFavoritePropertyChangedEvent(HistoryVM.SelectedItem, true);
            }
            finally
            {
                _preventDataSourcePathChanging--;
                _preventDataPathChangedByUpdating = false;
            }
        }

        /// <summary>
        /// Uses the WPF weak event manager filtered to IsFavorite, so list items do not keep this
        /// view model alive. A null item does nothing. Adding twice registers the handler twice,
        /// which is why CheckIfFavorite removes before it adds.
        /// </summary>
        private void ToggleIsFavoritePropertyChangedEvent(XtItem item, bool subscribe)
        {
            if(item == null)
            {
                return;
            }

            if(subscribe)
                PropertyChangedEventManager.AddHandler(item, IsFavorite_PropertyChanged, XtItem.PropertyNames.IsFavorite);
            else
                PropertyChangedEventManager.RemoveHandler(item, IsFavorite_PropertyChanged, XtItem.PropertyNames.IsFavorite);
        }

        /// <summary>
        /// Determines if the add to favorites should be shown. Utility wrapper to FavoritesVM/Command.
        /// </summary>
        public bool ShowAddToFavoritesCommand
        {
            get
            {
                // ValidateDataSourcePath turns the flag off on configuration errors. The later
                // checks are then tried in order, and the first one that passes shows the command.
                if (! _showAdd2FavoritesCommand)
                {
                    return false;
                }

                var layer = SelectedLayer;

                if (layer != null)
                {
                    // A valid layer qualifies unless it is a network analyst layer.
                    if (layer.Valid && layer.LayerType != XtLayerType.NetworkAnalyst)
                    {
                        return true;
                    }
                }

                var table = SelectedStandaloneTable;
                if (table != null)
                {
                    if (table.Valid)
                    {
                        return true;
                    }
                }

                // Any filled output qualifies, whether or not the dataset exists yet.
                if (!IsInputParameter && ! Parameter.IsEmpty)
                {
                    return true;
                }

                if (_fileParameter != null)
                {
                    // A file qualifies only if it exists on disk. If reading the name or checking
                    // the file throws, the remaining checks still run.
                    try
                    {
                        var fullName = _fileParameter.FullName;
                        return !string.IsNullOrWhiteSpace(fullName) && File.Exists(fullName);
                    }
                    catch
                    {
                    }
                }

                if (SelectedWorkspace != null)
                {
                    return true;
                }

                // The last check passes only for a directory parameter whose path exists.
                return IsValidDirectory();
            }
            private set
            {
                _showAdd2FavoritesCommand = value;
            }
        }

        /// <summary>
        /// Adds input/output to bookmark.
        /// </summary>
        public ICommand AddToFavoritesCommand
        {
            get
            {
                if (_addToFavoritesCmd == null)
                {
                    _addToFavoritesCmd = new RelayCommand(_ =>
                    {
                        AddToFavorites();
                    });
                }

                return _addToFavoritesCmd;
            }
        }

        private void AddToFavorites()
        {
            var dataSourcePath = DataSourcePath;
            var type = new XtDataSourceDescriptor();

            // The full data source path is stored when available, otherwise the displayed path.
            var dataSourceFullPath = Parameter?.DataSourceFullPath;
            dataSourcePath = !string.IsNullOrEmpty(dataSourceFullPath) ? dataSourceFullPath : DataSourcePath;

            if (_dataSourceParameter != null)
            {
                type = _dataSourceParameter.DataSourceType;
            }
            else if (_fileParameter != null)
            {
                type = _fileParameter.DataSourceType;
            }

            // A matching history entry is flagged and the history is saved at once, whether or not
            // a match was found.
            var historyItem = HistoryVM.Items.FirstOrDefault(a => String.Compare(a.Value, dataSourcePath, StringComparison.CurrentCultureIgnoreCase) == 0);
            if (historyItem != null)
            {
                historyItem.IsFavorite = true;
            }
            HistoryVM.Save();

            // An existing favorite is only flagged again. A new one is added, and CheckIfFavorite
            // then reselects the matching items in both lists and sets IsFavorite.
            var favoritesItem = FavoritesVM.Items.FirstOrDefault(a => String.Compare(a.Value, dataSourcePath, StringComparison.CurrentCultureIgnoreCase) == 0);
            if (favoritesItem != null)
            {
                favoritesItem.IsFavorite = true;
            }
            else
            {
                FavoritesVM.Add(new XtItem { Name = dataSourcePath, Value = dataSourcePath, IsFavorite = true, DataSourceDescriptor = type });
                CheckIfFavorite(dataSourcePath);
            }
        }

        /// <summary>
        /// Removes input/output from favorites.
        /// </summary>
        public ICommand RemoveFromFavoritesCommand
        {
            get
            {
                if (_removeFromFavoritesCmd == null)
                {
                    _removeFromFavoritesCmd = new RelayCommand(_ =>
                    {
                        RemoveFromFavorites();
                    });
                }
                return _removeFromFavoritesCmd;
            }
        }

        private void RemoveFromFavorites()
        {
            // Only the currently selected items lose their flag. The history is saved here, while
            // the favorites list is saved when its popup changes state or on Dispose.
            var item = HistoryVM.SelectedItem;
            if (item != null)
            {
                HistoryVM.SelectedItem.IsFavorite = false;
            }

            HistoryVM.Save();

            var favItem = FavoritesVM.SelectedItem;
            if (favItem != null)
            {
                FavoritesVM.SelectedItem.IsFavorite = false;
            }
        }

        public bool ShowDatasetInfoCommand
        {
            get
            {
                // Requires at least one entry with both key and value non-empty. Among inputs it
                // then needs a valid layer, a valid table or a workspace. Outputs always return
                // false.
                var datasetInfoItems = DatasetInfoItems;

                if (_showDatasetInfoCommand && datasetInfoItems != null && datasetInfoItems.Any(item => !string.IsNullOrEmpty(item.Key) && !string.IsNullOrEmpty(item.Value)))
                {
                    if (IsInputParameter)
                    {
                        var layer = SelectedLayer;
                        if (layer != null)
                        {
                            if (layer.Valid)
                            {
                                return true;
                            }
                        }

                        var table = SelectedStandaloneTable;
                        if (table != null)
                        {
                            if (table.Valid)
                            {
                                return true;
                            }
                        }

                        return SelectedWorkspace != null;
                    }
                }

                return false;
            }
            set
            {
                _showDatasetInfoCommand = value;
            }
        }

        public bool IsMapContentPopupOpen
        {
            get
            {
                return _isMapContentPopupOpen;
            }
            set
            {
                // Closing the popup also clears the TOC's selected item before the change is
                // raised.
                if (value != _isMapContentPopupOpen)
                {
                    OnPropertyChanging("IsMapContentPopupOpen");
                    _isMapContentPopupOpen = value;
                    if (!value)
                    {
                        ResetTocSelectedItem();
                    }
                    OnPropertyChanged("IsMapContentPopupOpen");
                }
            }
        }
        public bool IsMxdWorkspacesPopupOpen
        {
            get
            {
                return _isMxdWorkspacesPopupOpen;
            }
            set
            {
                // Each open or close resets the current item of the document workspaces view to
                // none.
                if (value != _isMxdWorkspacesPopupOpen)
                {
                    OnPropertyChanging("IsMxdWorkspacesPopupOpen");
                    _isMxdWorkspacesPopupOpen = value;
                    MxdWorkspacesVM.MxdWorkspaces.MoveCurrentTo(null);
                    OnPropertyChanged("IsMxdWorkspacesPopupOpen");
                }
            }
        }

        public bool IsHistoryPopupOpen
        {
            get
            {
                return _isHistoryPopupOpen;
            }
            set
            {
                // On every open or close, favorites items no longer flagged stop being watched.
                // The history is saved and the favorites list is refreshed from it.
                if (value != _isHistoryPopupOpen)
                {
                    OnPropertyChanging("IsHistoryPopupOpen");
                    _isHistoryPopupOpen = value;
                    OnPropertyChanged("IsHistoryPopupOpen");

                    foreach (var item in FavoritesVM.Items.Where(item => !item.IsFavorite))
                        ToggleIsFavoritePropertyChangedEvent(item, false);
                    HistoryVM.Save();

                    FavoritesVM.Update(HistoryVM);

                    // On close, IsFavorite is recomputed by a case-insensitive match of the full
                    // data source path against the favorites list. File parameters use
                    // DataSourcePath for this match.
                    if (!value)
                    {
                        var dataSourcePath = DataSourcePath;
                        if (_dataSourceParameter != null)
                        {
                            dataSourcePath = (_dataSourceParameter as IXtParameter).DataSourceFullPath;
                        }
                        IsFavorite = FavoritesVM.Items.Any(a => String.Compare(a.Value, dataSourcePath, StringComparison.CurrentCultureIgnoreCase) == 0);
                    }

                    // The history view's current item is reset so no entry stays highlighted.
                    HistoryVM.ItemsView.MoveCurrentTo(null);
                }
            }
        }
        public bool IsFavoritesPopupOpen
        {
            get
            {
                return _isFavoritesPopupOpen;
            }
            set
            {
                if (value != _isFavoritesPopupOpen)
                {
                    OnPropertyChanging("IsFavoritesPopupOpen");
                    _isFavoritesPopupOpen = value;
                    OnPropertyChanged("IsFavoritesPopupOpen");

                    // Mirrors IsHistoryPopupOpen: the favorites list is saved and then pushed into
                    // the history list.
                    foreach (var item in FavoritesVM.Items.Where(item => !item.IsFavorite))
                        ToggleIsFavoritePropertyChangedEvent(item, false);
                    FavoritesVM.Save();

                    HistoryVM.Update(FavoritesVM);

                    // When the current path is not a favorite, the favorites selection is cleared
                    // with the guard raised. Any path write set off by the selection change is
                    // then ignored.
                    if (!IsFavorite)
                    {
                        _preventDataSourcePathChanging++;
                        try
                        {
                            FavoritesVM.SelectedItem = null;
                        }
                        finally
                        {
                            _preventDataSourcePathChanging--;
                        }
                    }

                    var path = DataSourcePath;
                    if (_dataSourceParameter != null)
                    {
                        path = (_dataSourceParameter as IXtParameter).DataSourceFullPath;
                    }

                    if (!value)
                    {
                        IsFavorite = FavoritesVM.Items.Any(a => String.Compare(a.Value, path, StringComparison.CurrentCultureIgnoreCase) == 0);
                    }
                    FavoritesVM.ItemsView.MoveCurrentTo(null);
                }
            }
        }

        private void _tocVM_SelectionChanged(object sender, EventArgs e)
        {
            SetDatasourceFromToc();
        }

        /// <summary>
        /// Does nothing without a TOC view model or a selected element.
        /// </summary>
        private void SetDatasourceFromToc()
        {
            if (TocVM == null || TocVM.SelectedElement == null)
            {
                return;
            }

            // Layers are tried before standalone tables. An element that is neither leaves the
            // parameter unchanged, but the popup still closes and the MapContent route is still
            // recorded.
            var layer = TocVM.SelectedElement.Value as IXtLayer;
            if (layer != null)
            {
                SelectedLayer = layer;
            }
            else
            {
                var table = TocVM.SelectedElement.Value as IXtStandaloneTable;
                if (table != null)
                {
                    SelectedStandaloneTable = table;
                }
            }

            IsMapContentPopupOpen = false;
            UpdateChangedBy(DataSourceChangedByType.MapContent);
        }

        private void _favoritesVM_SelectionChanged(object sender, EventArgs e)
        {
            // A null selection is ignored; it comes from CheckIfFavorite finding no match or from
            // the favorites popup clearing its selection.
            var item = FavoritesVM.SelectedItem;
            if (item == null)
            {
                return;
            }

            SetDataSourcePathByItem(item);

            // Closing the popup saves favorites and resynchronises the history list. The route is
            // not recorded when the selection was moved by CheckIfFavorite.
            IsFavoritesPopupOpen = false;

            if (_preventDataPathChangedByUpdating)
            {
                return;
            }

            UpdateChangedBy(DataSourceChangedByType.Favorites);
        }
        private void _historyVM_SelectionChanged(object sender, EventArgs e)
        {
            // Same flow as the favorites handler, recording the History route unless SaveToHistory
            // or CheckIfFavorite moved the selection.
            var item = HistoryVM.SelectedItem;
            if (item == null)
            {
                return;
            }

            SetDataSourcePathByItem(item);

            IsHistoryPopupOpen = false;

            if (_preventDataPathChangedByUpdating)
            {
                return;
            }

            UpdateChangedBy(DataSourceChangedByType.History);
        }
        public ICommand SetWorkspaceCommand
        {
            get
            {
                if (_setWorkspaceCmd == null)
                {
                    _setWorkspaceCmd = new RelayCommand(p =>
                    {
                        // The command parameter is expected to be an XtLocationItem. Anything else
                        // is treated as an empty location.
                        var locationItem = p as XtLocationItem;

                        var itemPath = locationItem == null ? string.Empty : locationItem.Location;
                        var dirParam = Parameter as XtDirectoryParameter;

                        // Directory parameters take the nearest existing folder of the location,
                        // and an empty result leaves the path unchanged. Workspace parameters take
                        // the location if it is accessible, else the default workspace path.
                        if (dirParam != null)
                        {
                            itemPath = GetFolderPath(itemPath);

                            if (!string.IsNullOrEmpty(itemPath))
                            {
                                DataSourcePath = itemPath;
                            }
                        }
                        else if (IsWorkspaceParameter)
                        {
                            DataSourcePath = XtGpUtilities.IsWorkspaceAccessible(itemPath) ? itemPath : XtGpUtilities.GetDefaultWorkspacePath();
                        }
                        else
                        {
                            bool addDetaultToolPathName = true;
                            string toolName;
                            IXtParameter param;

                            // An existing path keeps its own dataset name, and the tool name is
                            // then not passed to the generator. Example: with location
                            // C:\proj\out.gdb and a current dataset named roads, the new path is
                            // C:\proj\out.gdb combined with roads.
                            if (!string.IsNullOrEmpty(DataSourcePath))
                            {
                                var name = XtGpUtilities.GetTableOrFeatureClassName(DataSourcePath) 
                                        ?? DataSourcePath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).LastOrDefault();

                                toolName = name;
                                addDetaultToolPathName = false;
                            }
                            else
                            {
                                param = Parameter?.HostParameters.FirstOrDefault();
                                if (param != null)
                                {
                                    string path;
                                    // Multi-source host parameters contribute the path of their
                                    // first entry. A null first entry leaves the path empty, and
                                    // the path is then computed from the parameter.
                                    var multiParam = param as IXtMultipleDataSourceParameter;
                                    if (multiParam == null)
                                    {
                                        path = param.DataSourceFullPath;
                                    }
                                    else
                                    {
                                        path = multiParam[0]?.DataSourcePath;
                                    }

                                    if (string.IsNullOrEmpty(path))
                                    {
                                        path = XtGpUtilities.GetDataSourcePath(param);
                                    }

                                    var name = XtGpUtilities.GetTableOrFeatureClassName(path, param)
                                            ?? path.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).LastOrDefault();

                                    // Only a name taken from the host parameter enables the
                                    // tool-name argument for the generator. An empty name or a
                                    // missing host falls back to the tool name and disables that
                                    // argument.
                                    if (string.IsNullOrEmpty(name))
                                    {
                                        toolName = ToolNameToGenerateDefaultPath;
                                        addDetaultToolPathName = false;
                                    }
                                    else
                                    {
                                        toolName = name;
                                    }
                                }
                                else
                                {
                                    toolName = ToolNameToGenerateDefaultPath;
                                    addDetaultToolPathName = false;
                                }
                            }

                            // The qualified name is preferred. When it comes back empty, the plain
                            // name is combined with the location.
                            var filename = XtGpUtilities.GetQualifiedTableOrFeatureClassName(Path.Combine(itemPath, toolName));
                            if (string.IsNullOrEmpty(filename))
                            {
                                filename = toolName;
                            }

                            DataSourcePath = Path.Combine(itemPath, filename);

                            var gpParam = Parameter.GpParameter;

                            param = Parameter;

                            XtGpUtilities.GenerateDefaultOutputValue(null, addDetaultToolPathName ? ToolNameToGenerateDefaultPath : string.Empty, Parameter, param, true, true, false);
                            XtGpUtilities.UpdateOutputFileExtension(Parameter, GetDatasetType(gpParam));
                            OnPropertyChanged(string.Empty);
                            ValidateDataSourcePath();
                        }

                        // Every branch closes the popup and records the DocumentLocation route,
                        // including a directory case that changed nothing.
                        IsMxdWorkspacesPopupOpen = false;
                        UpdateChangedBy(DataSourceChangedByType.DocumentLocation);
                    });
                }
                return _setWorkspaceCmd;
            }
        }

        /// <summary>
        /// Walks up from itemPath to the first existing directory whose extension differs from the
        /// looked-up one. Example: for C:\a\b\f.txt where only C:\a exists, it returns C:\a. If
        /// nothing matches, it walks up again from the workspace path derived from a table or
        /// feature class path. It returns null or empty when both walks fail, because
        /// Path.GetDirectoryName yields null at a root.
        /// </summary>
        private static string GetFolderPath(string itemPath)
        {
            var result = false;
            var folderPath = itemPath;

            while (!string.IsNullOrEmpty(folderPath))
            {
                if (Directory.Exists(folderPath) && !FileExtensions.Equals(Path.GetExtension(folderPath), StringLookup.Decrypt("", 61570)))
                {
                    result = true;
                    break;
                }

                folderPath = Path.GetDirectoryName(folderPath);
            }

            if (result)
            {
                return folderPath;
            }

            folderPath = XtGpUtilities.GetWorkspacePathFromTableFcPath(itemPath);

            while (!string.IsNullOrEmpty(folderPath))
            {
                if (Directory.Exists(folderPath) && !FileExtensions.Equals(Path.GetExtension(folderPath), StringLookup.Decrypt("", 61570)))
                {
                    return folderPath;
                }

                folderPath = Path.GetDirectoryName(folderPath);
            }

            return folderPath;
        }

        /// <summary>
        /// Checks run in order: table, raster, file, and anything else is a feature class. The
        /// result is never null despite the nullable return type.
        /// </summary>
        private XtDatasetType? GetDatasetType(SoldeVikGPParameterBase paramBase)
        {
            if (paramBase.IsTableType)
            {
                return XtDatasetType.Table;
            }

            if (paramBase.IsRasterType)
            {
                return XtDatasetType.RasterDataset;
            }

            if (paramBase.IsFileType())
            {
                return XtDatasetType.FileSystem;
            }

            return XtDatasetType.FeatureClass;
        }

        /// <summary>
        /// Subscribed through ToggleIsFavoritePropertyChangedEvent, so toggling the flag on a
        /// watched history or favorites item updates this selector's IsFavorite.
        /// </summary>
        private void IsFavorite_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = (XtItem)sender;
            
            if (item == null)
            {
                return;
            }

            IsFavorite = item.IsFavorite;
        }

        protected override void Dispose(bool disposing)
        {
            // A second Dispose call skips the cleanup and only lets the base run.
            if (IsDisposed)
            {
                base.Dispose(disposing);
                return;
            }

            if (disposing)
            {
                // Unhooks the tool run event and list handlers. History only stops watching its
                // selected item, while every favorites item is released. Both lists are saved.
                _toolVM.RunTool -= SaveToHistory;

                if (TocVM != null)
                    TocVM.SelectionChangedByEnterOrLeftClick -= _tocVM_SelectionChanged;

                if (HistoryVM != null)
                {
                    HistoryVM.SelectionChanged -= _historyVM_SelectionChanged;
                    ToggleIsFavoritePropertyChangedEvent(HistoryVM.SelectedItem, false);
                    HistoryVM.Save();
                }

                if (FavoritesVM != null)
                {
                    FavoritesVM.SelectionChanged -= _favoritesVM_SelectionChanged;
                    foreach (var item in FavoritesVM.Items)
                        ToggleIsFavoritePropertyChangedEvent(item, false);
                    FavoritesVM.Save();
                }
            }

            // Call base class implementation.
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is called when a parameter's property has been changed.
        /// </summary>
        /// <param name="parameter">The parameter that has changed.</param>
        /// <param name="paramPropertyName">The name of the parameter's changed property.</param>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // A change to this parameter's value text, or to an unnamed property, refreshes all
            // bindings and revalidates. It also resyncs favorites, unless the change came from
            // inside a guarded section.
            if (parameter == Parameter)
            {
                if (string.IsNullOrEmpty(paramPropertyName) || string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.ValueAsText) == 0)
                {
                    OnPropertyChanged(string.Empty);
                    if (_preventDataSourcePathChanging == 0)
                    {
                        string datasourcePath = DataSourcePath;
                        if (_dataSourceParameter != null)
                        {
                            datasourcePath = (_dataSourceParameter as IXtParameter).DataSourceFullPath;
                        }
                        CheckIfFavorite(datasourcePath);
                    }
                    ValidateDataSourcePath();
                }
                else if (string.CompareOrdinal(paramPropertyName, StringLookup.Decrypt("", 58198)) == 0)
                {
                    // This property name only remembers the current path, so UpdateWarnings can
                    // report a renamed output later.
                    _prevDataSourcePath = DataSourcePath;
                }
            }
            else if (Parameter.HostParameters != null && Parameter.HostParameters.Contains(parameter))
            {
                // Any property change on a host parameter refreshes visibility and errors, because
                // validation of this parameter depends on it.
                OnPropertyChanged("IsInputVisible");
                OnPropertyChanged("ErrorMsg");
                ValidateDataSourcePath();
            }
            else if (ParametersToTrack != null
                     && ParametersToTrack.Contains(parameter)
                     && (string.IsNullOrEmpty(paramPropertyName)
                         || string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.ValueAsText) == 0))
            {
                // Tracked parameters trigger revalidation only when their value text changes or no
                // property name is given.
                OnPropertyChanged("ErrorMsg");
                ValidateDataSourcePath();
            }
        }

        public override void OnPropertyChanged(string propertyName)
        {
            // An empty name means all properties changed, so the dataset info cache is discarded
            // along with a DataSourcePath change.
            if (string.IsNullOrEmpty(propertyName) 
                || string.CompareOrdinal("DataSourcePath", propertyName) == 0)
            {
                InvalidateDatasetInfoItemsCache();
            }

            base.OnPropertyChanged(propertyName);
        }

        private void UpdateChangedBy(DataSourceChangedByType changedBy)
        {
            var statisticsProperty = ChangedByStatisticsProperty;
            if (statisticsProperty != null)
            {
                // Stored under the tool's name and the category chosen for this parameter,
                // overwriting the route recorded before.
                global::IxdaVan.StatisticsRegistry.SetValue(Tool.Name, ChangedByStatisticsProperty.Value, changedBy);
            }
        }

        private void InitializeChangedByStatisticsProperty()
        {
            // Maps the parameter name to a statistics category, and the first matching branch
            // wins. Unmatched names leave the property null, so UpdateChangedBy records nothing
            // for them.
            var parameter = Parameter;

            if (parameter == null)
            {
                return;
            }

            var name = Parameter.Name;

            if (name == StringLookup.Decrypt("", 58925)
                || name == StringLookup.Decrypt("", 58780)
                || name == StringLookup.Decrypt("", 59386)
                || name == StringLookup.Decrypt("", 58445)
                || name == StringLookup.Decrypt("", 59706))
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.InputDataPathChangedBy;
            }
            else if (name == StringLookup.Decrypt("", 58315)
                     || name == StringLookup.Decrypt("", 63301)
                     || name == StringLookup.Decrypt("", 62438)
                     || name == StringLookup.Decrypt("", 58762)
                     || name == StringLookup.Decrypt("", 58448))
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.OutputDataPathChangedBy;
            }
            else if (name == StringLookup.Decrypt("", 59931))
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.OutputLayerDataPathChangedBy;
            }
            else if (name == StringLookup.Decrypt("", 59213)
                     || name == StringLookup.Decrypt("", 57889))
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.MaskDataPathChangedBy;
            }
            else if (name == StringLookup.Decrypt("", 59078))
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.ReferenceDataPathChangedBy;
            }
            else if (name == StringLookup.Decrypt("", 59980))
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.ConstrainingDataPathChangedBy;
            }
            else if (name == StringLookup.Decrypt("", 62221))
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.SplitDataPathChangedBy;
            }
            else if (name == "EnvironmentWorkspace")
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.OverlayDataPathChangedBy;
            }
            else if (name == StringLookup.Decrypt("", 57872))
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.LabelDataPathChangedBy;
            }
            else if (name == StringLookup.Decrypt("", 59545))
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.DestinationDataPathChangedBy;
            }
            else if (name == StringLookup.Decrypt("", 61000))
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.TemplateDataPathChangedBy;
            }
            else if (name == StringLookup.Decrypt("", 63633))
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.OutputLinesDataPathChangedBy;
            }
            else if (name == "OutLocation")
            {
                ChangedByStatisticsProperty = StatisticsPropertyType.OutputStoragePathChangedBy;
            }
        }

        /// <summary>
        /// Sets the data source path of this property, depending on the history or favorites item that was selected.
        /// </summary>
        private void SetDataSourcePathByItem(XtItem item)
        {
            // Items with an empty value are ignored. Inputs take the stored value unchanged, while
            // outputs are adapted to the parameter kind.
            var path = item.Value;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            if (IsInputParameter)
            {
                DataSourcePath = path;
                return;
            }

            if (_fileParameter != null)
            {
                // This branch does not go through the DataSourcePath setter, so it checks the
                // guard itself. It regenerates the output from the item's value and dataset type,
                // adjusts the extension and clears the Altered flag.
                if (_preventDataSourcePathChanging > 0)
                {
                    return;
                }

                var param = _dataSourceParameter ?? (IXtParameter)_fileParameter;

                var ftype = GetDatasetType(param.GpParameter);
                XtGpUtilities.GenerateDefaultOutputValue(null, string.Empty, param, item.Value, item.DataSourceDescriptor.Type, true, false, true);
                XtGpUtilities.UpdateOutputFileExtension(param, ftype);
                OnPropertyChanged(string.Empty);
                ValidateDataSourcePath();
                param.GpParameter.Altered = false;
            }
            else if (_dataSourceParameter is XtDirectoryParameter)
            {
                // Directory parameters take the nearest existing folder of the stored path. When
                // none is found the path is left unchanged.
                path = GetFolderPath(path);

                if(string.IsNullOrEmpty(path))
                {
                    return;
                }

                DataSourcePath = path;
            }
            else if (_dataSourceParameter is XtWorkspaceParameter)
            {
                var workspacePath = string.Empty;
                // For feature class or table items the workspace comes from the table or feature
                // class path, otherwise from the workspace location. The table or feature class
                // derivation is retried as a fallback, and an empty result changes nothing.
                if (item.DataSourceDescriptor.Type == XtDatasetType.FeatureClass || item.DataSourceDescriptor.Type == XtDatasetType.Table)
                {
                    workspacePath = XtGpUtilities.GetWorkspacePathFromTableFcPath(path);
                }
                else
                {
                    workspacePath = XtGpUtilities.GetWorkspaceLocation(path);
                }

                if(string.IsNullOrEmpty(workspacePath))
                {
                    workspacePath = XtGpUtilities.GetWorkspacePathFromTableFcPath(path);
                }

                if(string.IsNullOrEmpty(workspacePath))
                {
                    return;
                }

                DataSourcePath = workspacePath;
            }
            else if (_dataSourceParameter is XtRasterDatasetParameter)
            {
                // Raster outputs are pointed at the raster dataset location derived from the
                // stored path.
                DataSourcePath = XtGpUtilities.GetAppropriateRasterDatasetLocation(path);
            }
            else
            {
                DataSourcePath = path;
            }
        }

        private void UpdateWarnings()
        {
            var parameter = _dataSourceParameter;
            // Only data source outputs with a remembered previous path are warned. Example: a
            // previous path ending in roads and a new one ending in roads_1 produce a warning
            // naming both, after which the remembered path is emptied.
            if (parameter != null && parameter.Direction == XtParameterDirection.Output && !string.IsNullOrEmpty(_prevDataSourcePath))
            {
                string origDataset = Path.GetFileName(_prevDataSourcePath);
                string newDataset = Path.GetFileName(_dataSourceParameter.DataSourcePath);

                Messages.SetWarnings("ErrorMsg", string.Format(Resources.XtDataSourceSelector_DatasetNameChanged, origDataset, newDataset));
                _prevDataSourcePath = string.Empty;
            }

            // The tool view model is told its warning state may have changed, even when no warning
            // was set.
            _toolVM.OnWarningPropertyChange();
        }

        private void InitializeHistory()
        {
            // Old handlers are removed before new lists are created, so repeated calls do not
            // subscribe twice. Removing a handler that was never added does nothing.
            if (HistoryVM != null)
            {
                HistoryVM.SelectionChanged -= _historyVM_SelectionChanged;
            }
            _toolVM.RunTool -= SaveToHistory;

            HistoryVM = new XtHistoryVM();
            HistoryVM.SelectionChanged += _historyVM_SelectionChanged;
            _toolVM.RunTool += SaveToHistory;
        }

        private void IntitializeFavorites()
        {
            if (FavoritesVM != null)
            {
                FavoritesVM.SelectionChanged -= _favoritesVM_SelectionChanged;
            }

            FavoritesVM = new XtFavoritesVM();
            FavoritesVM.SelectionChanged += _favoritesVM_SelectionChanged;
        }

        /// <summary>
        /// Raises both guards so that moving selections in code neither writes the path nor records
        /// a route. It clears the TOC selection and moves IsFavorite subscriptions to the newly
        /// matched items. IsFavorite becomes true only when a favorites entry matches the value,
        /// ignoring case.
        /// </summary>
        private void CheckIfFavorite(string value)
        {
            try
            {
                _preventDataSourcePathChanging++;
                _preventDataPathChangedByUpdating = true;

                ResetTocSelectedItem();
                ToggleIsFavoritePropertyChangedEvent(HistoryVM.SelectedItem, false);
                ToggleIsFavoritePropertyChangedEvent(FavoritesVM.SelectedItem, false);
                HistoryVM.SelectedItem = HistoryVM.Items.FirstOrDefault(a => String.Compare(a.Value, value, StringComparison.CurrentCultureIgnoreCase) == 0);
                FavoritesVM.SelectedItem = FavoritesVM.Items.FirstOrDefault(a => String.Compare(a.Value, value, StringComparison.CurrentCultureIgnoreCase) == 0);
                IsFavorite = FavoritesVM.SelectedItem != null;
                ToggleIsFavoritePropertyChangedEvent(HistoryVM.SelectedItem, true);
                ToggleIsFavoritePropertyChangedEvent(FavoritesVM.SelectedItem, true);
            }
            finally
            {
                _preventDataSourcePathChanging--;
                _preventDataPathChangedByUpdating = false;
            }
        }

        private void ResetTocSelectedItem()
        {
            if (TocVM != null)
            {
                TocVM.SelectedItem = null;
            }
        }

        internal void ValidateDataSourcePath(bool forceValidate = false)
        {
            // A configuration error hides both the add-to-favorites and the dataset info commands.
            // Messages are stored under the ErrorMsg key, and warnings are updated afterwards.
            var validationResult = _tool.ValidateParameter(Parameter, _toolVM.Parameters, forceValidate: forceValidate);
            ShowAddToFavoritesCommand = ShowDatasetInfoCommand = !validationResult.HasError(XtErrorType.ConfigurationError);
            SetMessages("ErrorMsg", validationResult, true);
            UpdateWarnings();
        }

        internal void ClearErrors()
        {
            ClearErrors("ErrorMsg");
        }

        internal void ClearWarnings()
        {
            ClearWarnings("ErrorMsg");
        }

        private void InvalidateDatasetInfoItemsCache()
        {
            _datasetInfoItemsCache = null;
            _isDatasetInfoItemsCacheValid = false;
        }

        private bool IsValidDirectory()
        {
            // Only directory parameters whose path exists count as a valid directory.
            var param = _dataSourceParameter as XtDirectoryParameter;
            if (param == null)
            {
                return false;
            }

            var value = param.DataSourcePath;

            return !string.IsNullOrEmpty(value) && Directory.Exists(_dataSourceParameter.DataSourcePath);
        }
    }
}
