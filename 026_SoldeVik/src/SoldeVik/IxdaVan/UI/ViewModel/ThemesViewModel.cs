/*
 * Keeps the list of map themes for a theme manager and exposes commands that create, edit,
 * duplicate, import, export, delete, apply and mark a default theme. It never shows UI itself:
 * every dialog, message or focus change is requested through one of its events, and the handler's
 * return value (a chosen path or a confirmation) decides how a command goes on. Commands work on
 * ThemeViewModel items in Themes, write their Theme models as XML to paths from MapThemeStorage,
 * and re-read files through ThemeMapBuilder to rebuild items. Each change to Themes triggers a
 * rescan that flags the item whose file name matches the tool's default theme file. The document
 * given to the constructor is handed to every ThemeViewModel made here and to theme application.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Xml.Serialization;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ThematicMapper;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using MapThemeStorage = IxdaVan.MapThemeStorage;
using StatisticsRegistry = IxdaVan.StatisticsRegistry;
using ThemeMapBuilder = IxdaVan.ThemeMapBuilder;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class ThemesViewModel : XtBaseVM, IDisposable
    {
        #region Fields

        /// <summary>
        /// Backing delegate for RequestYesNoMessage; it stays null until a handler is added, and
        /// OnRequestYesNoMessage then does nothing, so no yes or no action ever runs.
        /// </summary>
        private ShowYesNoMessageDialog _showYesNoMessageDialog;

        private ShowProgressDialog _showProgressDialog;

        /// <summary>
        /// Backing delegate for RequestOpenThemeEditor, whose boolean result decides whether an
        /// edit or a new theme is kept.
        /// </summary>
        private ShowEditDialog _showEditDialog;

        /// <summary>
        /// Backing delegate for RequestEditThemeParams; it has the same delegate type as
        /// _showEditDialog but keeps its own handler list, so subscribing to one event does not
        /// fill the other.
        /// </summary>
        private ShowEditDialog _showEditDialogDialog;

        private SaveFileDialog _showSaveFileDialog;

        private OpenFileDialog _showOpenFileDialog;

        private ShowMessageBox _showMessageBox;

        private SetFocusToSelectedRow _setFocusToSelectedRow;

        /// <summary>
        /// Document passed to every ThemeViewModel built here and to ThemeMapBuilder, and read for
        /// its focus map's name and description when a theme is created from the map.
        /// </summary>
        private IXtDocument _doc;

        /// <summary>
        /// Each command field is filled on the first get of its property and that same instance is
        /// returned afterwards.
        /// </summary>
        private ICommand _addThemeCommand;

        private ICommand _deleteThemeCommand;

        private ICommand _duplicateThemeCommand;

        private ICommand _editThemeCommand;

        private ICommand _exportThemeCommand;

        private ICommand _importThemeCommand;

        private ICommand _createThemeFromMapCommand;

        private ICommand _applyThemeToMapCommand;

        private ICommand _setAsDefaultThemeCommand;

        private ThemeViewModel _selectedTheme;

        /// <summary>
        /// Local copy of the tool singleton's ApplyDefaultTheme flag; the property setter keeps
        /// both in step.
        /// </summary>
        private bool _applyDefaultTheme;

        /// <summary>
        /// The first caption names applying to the current map and the second applying to a new
        /// map, which lines up with ApplyThemeCommand treating parameter 1 as a new map and any
        /// other value as the current map.
        /// </summary>
        private List<string> _applyCommands;

        /// <summary>
        /// Multi-selection held as plain objects; DeleteThemeCommand casts every item to
        /// ThemeViewModel, so only ThemeViewModel items may be put here.
        /// </summary>
        private ObservableCollection<object> _selectedThemes;

        #endregion

        #region Events

        /// <summary>
        /// Custom accessors swap the handler list without a lock: the current delegate is read, a
        /// combined one is built, and CompareExchange stores it only if the field still holds what
        /// was read. If another thread added handler B while this one was adding A, CompareExchange
        /// returns the list already holding B, and the loop repeats on that list so neither handler
        /// is lost.
        /// </summary>
        public event ShowYesNoMessageDialog RequestYesNoMessage
        {
            add
            {
                ShowYesNoMessageDialog oldHandler;
                ShowYesNoMessageDialog changedHandler = _showYesNoMessageDialog;

                do
                {
                    oldHandler = changedHandler;
                    ShowYesNoMessageDialog newHandler = (ShowYesNoMessageDialog)Delegate.Combine(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showYesNoMessageDialog, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }

            // Same loop with Delegate.Remove; removing a handler that is not in the list leaves
            // the field as it was.
            remove
            {
                ShowYesNoMessageDialog oldHandler;
                ShowYesNoMessageDialog changedHandler = _showYesNoMessageDialog;

                do
                {
                    oldHandler = changedHandler;
                    ShowYesNoMessageDialog newHandler = (ShowYesNoMessageDialog)Delegate.Remove(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showYesNoMessageDialog, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }
        }

        /// <summary>
        /// Same compare-exchange pattern as RequestYesNoMessage, over _showProgressDialog.
        /// </summary>
        public event ShowProgressDialog RequestProgressDialog
        {
            add
            {
                ShowProgressDialog oldHandler;
                ShowProgressDialog changedHandler = _showProgressDialog;

                do
                {
                    oldHandler = changedHandler;
                    ShowProgressDialog newHandler = (ShowProgressDialog)Delegate.Combine(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showProgressDialog, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }

            remove
            {
                ShowProgressDialog oldHandler;
                ShowProgressDialog changedHandler = _showProgressDialog;

                do
                {
                    oldHandler = changedHandler;
                    ShowProgressDialog newHandler = (ShowProgressDialog)Delegate.Remove(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showProgressDialog, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }
        }

        /// <summary>
        /// The handler's return value is what OnRequestOpenThemeEditor reports; with several
        /// handlers attached, only the last one's result counts, as with any multicast delegate.
        /// </summary>
        public event ShowEditDialog RequestOpenThemeEditor
        {
            add
            {
                ShowEditDialog oldHandler;
                ShowEditDialog changedHandler = _showEditDialog;

                do
                {
                    oldHandler = changedHandler;
                    ShowEditDialog newHandler = (ShowEditDialog)Delegate.Combine(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showEditDialog, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }

            remove
            {
                ShowEditDialog oldHandler;
                ShowEditDialog changedHandler = _showEditDialog;

                do
                {
                    oldHandler = changedHandler;
                    ShowEditDialog newHandler = (ShowEditDialog)Delegate.Remove(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showEditDialog, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }
        }

        /// <summary>
        /// Same compare-exchange pattern, over _showEditDialogDialog rather than _showEditDialog.
        /// </summary>
        public event ShowEditDialog RequestEditThemeParams
        {
            add
            {
                ShowEditDialog oldHandler;
                ShowEditDialog changedHandler = _showEditDialogDialog;

                do
                {
                    oldHandler = changedHandler;
                    ShowEditDialog newHandler = (ShowEditDialog)Delegate.Combine(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showEditDialogDialog, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }

            remove
            {
                ShowEditDialog oldHandler;
                ShowEditDialog changedHandler = _showEditDialogDialog;

                do
                {
                    oldHandler = changedHandler;
                    ShowEditDialog newHandler = (ShowEditDialog)Delegate.Remove(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showEditDialogDialog, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }
        }

        /// <summary>
        /// The handler returns the chosen save path; OnRequestExportDialog returns an empty string
        /// when none is attached.
        /// </summary>
        public event SaveFileDialog RequestSaveFileDialog
        {
            add
            {
                SaveFileDialog oldHandler;
                SaveFileDialog changedHandler = _showSaveFileDialog;

                do
                {
                    oldHandler = changedHandler;
                    SaveFileDialog newHandler = (SaveFileDialog)Delegate.Combine(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showSaveFileDialog, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }

            remove
            {
                SaveFileDialog oldHandler;
                SaveFileDialog changedHandler = _showSaveFileDialog;

                do
                {
                    oldHandler = changedHandler;
                    SaveFileDialog newHandler = (SaveFileDialog)Delegate.Remove(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showSaveFileDialog, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }
        }

        /// <summary>
        /// The handler returns the chosen file path; an empty result makes ImportThemeCommand do
        /// nothing.
        /// </summary>
        public event OpenFileDialog RequestOpenFileDialog
        {
            add
            {
                OpenFileDialog oldHandler;
                OpenFileDialog changedHandler = _showOpenFileDialog;

                do
                {
                    oldHandler = changedHandler;
                    OpenFileDialog newHandler = (OpenFileDialog)Delegate.Combine(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showOpenFileDialog, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }

            remove
            {
                OpenFileDialog oldHandler;
                OpenFileDialog changedHandler = _showOpenFileDialog;

                do
                {
                    oldHandler = changedHandler;
                    OpenFileDialog newHandler = (OpenFileDialog)Delegate.Remove(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showOpenFileDialog, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }
        }

        public event ShowMessageBox RequestShowMessage
        {
            add
            {
                ShowMessageBox oldHandler;
                ShowMessageBox changedHandler = _showMessageBox;

                do
                {
                    oldHandler = changedHandler;
                    ShowMessageBox newHandler = (ShowMessageBox)Delegate.Combine(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showMessageBox, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }

            remove
            {
                ShowMessageBox oldHandler;
                ShowMessageBox changedHandler = _showMessageBox;

                do
                {
                    oldHandler = changedHandler;
                    ShowMessageBox newHandler = (ShowMessageBox)Delegate.Remove(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _showMessageBox, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }
        }

        /// <summary>
        /// Parameterless request raised after an edited theme has been selected, so the view can
        /// move focus to that row.
        /// </summary>
        public event SetFocusToSelectedRow RequestSetFocusToSelectedRow
        {
            add
            {
                SetFocusToSelectedRow oldHandler;
                SetFocusToSelectedRow changedHandler = _setFocusToSelectedRow;

                do
                {
                    oldHandler = changedHandler;
                    SetFocusToSelectedRow newHandler = (SetFocusToSelectedRow)Delegate.Combine(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _setFocusToSelectedRow, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }

            remove
            {
                SetFocusToSelectedRow oldHandler;
                SetFocusToSelectedRow changedHandler = _setFocusToSelectedRow;

                do
                {
                    oldHandler = changedHandler;
                    SetFocusToSelectedRow newHandler = (SetFocusToSelectedRow)Delegate.Remove(oldHandler, value);
                    changedHandler = Interlocked.CompareExchange(ref _setFocusToSelectedRow, newHandler, oldHandler);
                }
                while (changedHandler != oldHandler);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Themes is created and its CollectionChanged handler attached before any item is added,
        /// so every later insert triggers the default-theme check; Themes starts empty here.
        /// </summary>
        public ThemesViewModel(IXtDocument doc)
        {
            _doc = doc;
            Themes = new ObservableCollection<ThemeViewModel>();
            Themes.CollectionChanged += Themes_CollectionChanged;
            // Set through the property, so a true value from the tool is also written back to it
            // and raises PropertyChanged, while false leaves everything as is because the field
            // already starts false.
            ApplyDefaultTheme = XtSingleton<XtThematicMapperTool>.Instance.ApplyDefaultTheme;
            ApplyCommands = new List<string>
            {
                Properties.Resources.ThemeManagerApplyThemeToCurrentMap,
                Properties.Resources.ThemeManagerApplyThemeToNewMap
            };
            // Assigned to the field directly, so no PropertyChanged is raised during construction.
            _selectedThemes = new ObservableCollection<object>();
        }

        #endregion

        #region Public Members

        /// <summary>
        /// The setter is private and only the constructor assigns it, so the instance that carries
        /// the CollectionChanged subscription is the one Dispose later unhooks.
        /// </summary>
        public ObservableCollection<ThemeViewModel> Themes { get; private set; }

        public ObservableCollection<object> SelectedThemes
        {
            get
            {
                return _selectedThemes;
            }

            // Compares references, so assigning the same collection again raises nothing; a new
            // collection replaces the selection and notifies the view.
            set
            {
                if (_selectedThemes != value)
                {
                    _selectedThemes = value;
                    OnPropertyChanged(() => SelectedThemes);
                }
            }
        }

        public ThemeViewModel SelectedTheme
        {
            get
            {
                return _selectedTheme;
            }

            // Set by several commands after they insert or rebuild an item, so the view highlights
            // the newest or edited theme.
            set
            {
                if (_selectedTheme != value)
                {
                    _selectedTheme = value;
                    OnPropertyChanged(() => SelectedTheme);
                }
            }
        }

        public bool ApplyDefaultTheme
        {
            get
            {
                return _applyDefaultTheme;
            }

            // Writes through to the tool singleton only when the value really changes, keeping the
            // tool setting and this view model equal.
            set
            {
                if (value != _applyDefaultTheme)
                {
                    _applyDefaultTheme = value;
                    XtSingleton<XtThematicMapperTool>.Instance.ApplyDefaultTheme = value;
                    OnPropertyChanged(() => ApplyDefaultTheme);
                }
            }
        }

        public List<string> ApplyCommands
        {
            get
            {
                return _applyCommands;
            }

            set
            {
                if (_applyCommands != value)
                {
                    _applyCommands = value;
                    OnPropertyChanged(() => ApplyCommands);
                }
            }
        }
        #endregion

        #region Internal Members

        /// <summary>
        /// Lets the apply lambdas reach the document through the ThemesViewModel passed to them as
        /// the progress parameter, instead of capturing this.
        /// </summary>
        internal IXtDocument Document
        {
            get
            {
                return _doc;
            }
        }

        #endregion

        #region Commands

        public ICommand ApplyThemeCommand
        {
            get
            {
                // Convert.ToInt32 accepts a boxed number or a numeric string, and a null parameter
                // gives 0; only 1 selects a new map and every other value the active map, for
                // example "1" gives a new map and 0 gives the current one.
                return _applyThemeToMapCommand ?? (_applyThemeToMapCommand = new RelayCommand(delegate (object parameter)
                {
                    int id = Convert.ToInt32(parameter);

                    if (SelectedTheme == null)
                    {
                        return;
                    }

                    // Called before the progress request, so it runs on the calling thread before
                    // the apply action starts.
                    SelectedTheme.ReadAllDataFromXml();

                    Action<object> applyThemeAction;

                    switch (id)
                    {
                        case 1:
                            StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ApplyThemeToNewMap, 1);
                            // The lambdas capture nothing and read SelectedTheme and Document from
                            // the parameter; the third argument to ApplyThemeToDocument is true
                            // for a new map and false for the active map.
                            applyThemeAction = param =>
                            {
                                var themesViewModel = (ThemesViewModel)param;
                                ThemeMapBuilder.ApplyThemeToDocument(themesViewModel.SelectedTheme.Model, themesViewModel.Document, true);
                            };
                            break;
                        default:
                            StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ApplyThemeToActiveMap, 1);
                            applyThemeAction = param =>
                            {
                                var themesViewModel = (ThemesViewModel)param;
                                ThemeMapBuilder.ApplyThemeToDocument(themesViewModel.SelectedTheme.Model, themesViewModel.Document, false);
                            };
                            break;
                    }

                    // Evaluated after the action, so it reads the counts the apply step left on
                    // the model. With 3 layers applied and 1 skipped the message is the success
                    // text, a line with 3 and a line with 1; with 0 applied it is the unsuccessful
                    // text whatever the skipped count is.
                    Func<object, string> successMessageFunc = param => {
                        var themesViewModel = (ThemesViewModel)param;
                        var message = Resources.ThemeManagerUnsuccessfullyApplyied;
                        if (themesViewModel.SelectedTheme.Model.SuccessLayersApplied > 0)
                        {
                            message = Resources.ThemeManagerApplyThemeSuccess + Environment.NewLine + string.Format(Resources.ThemeManagerSuccessLayersApplied, themesViewModel.SelectedTheme.Model.SuccessLayersApplied);
                            if (themesViewModel.SelectedTheme.Model.SkippedLayers > 0)
                            {
                                message += Environment.NewLine + string.Format(Resources.ThemeManagerSkippedLayers, themesViewModel.SelectedTheme.Model.SkippedLayers);
                            }
                        }

                        return message;
                    };
                    // The user may cancel the apply, but cannot send it to the background.
                    var progressParameters = new ProgressParameters { Message = Resources.ThemeManagerApplyingTheme, Title = Resources.ThemeManager, IsCancelable = true, IsBackgroundable = false };
                    // With no progress handler attached nothing is applied at all, although the
                    // statistics counter above has already been incremented.
                    OnRequestProgress(progressParameters, applyThemeAction, this, successMessageFunc, param => Resources.ThemeManagerApplyThemeFailed, param => Resources.ThemeManagerApplyThemeCanceled);

                }));
            }
        }

        public ICommand EditThemeCommand
        {
            get
            {
                // The parameter is the ThemeViewModel being edited; it is opened in the editor,
                // and the result is written back to disk and the list item rebuilt from the saved
                // file.
                return _editThemeCommand ?? (_editThemeCommand = new RelayCommand(delegate (object parameter)
                {
                    StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ThemeEditorEdit, 1);

                    // Get current theme view model
                    var theme = parameter as ThemeViewModel;

                    // Read All data  
                    theme.ReadAllDataFromXml();

                    // Save index of this theme view model
                    var indexInCollection = Themes.IndexOf(theme);

                    // Read-only state and path are captured before the editor opens because the
                    // editor may change both, and the two branches below depend on comparing old
                    // and new values.
                    var wasReadOnly = theme.Model.ReadOnly;
                    var oldPath = theme.Model.Path;
                    ThemeViewModel editedTheme = null;

                    // If editing was not confirmed we reload all themes
                    if (!OnRequestOpenThemeEditor(theme))
                    {
                        // A cancelled edit discards whatever the editor changed on the in-memory
                        // object by rebuilding the whole list from the stored theme files.
                        Themes.Clear();

                        foreach (var t in ThemeMapBuilder.LoadThemes())
                        {
                            theme = new ThemeViewModel(t, _doc);
                            Themes.Add(theme);
                        }

                        return;
                    }

                    var path = theme.Model.Path;
                    // Read now, while theme is still in use, because the branches below may
                    // dispose it.
                    var isSaveEnabled = ((IXtButtonListOptionalVM)theme).IsEnabledSave;

                    if (wasReadOnly)
                    {
                        // A read-only theme stays as it is, the edited copy is stored under a new path
                        if (path == oldPath)
                        {
                            // The editor left a read-only theme at its own path, so nothing is
                            // written and the list stays as it is.
                            return;
                        }

                        // The copy is made editable before it is serialized, so the file at the
                        // new path loads as a normal theme.
                        theme.Model.ReadOnly = false;
                        using (var sw = new StreamWriter(path))
                        {
                            var xml = new XmlSerializer(typeof(Theme));
                            xml.Serialize(sw, theme.Model);
                        }

                        // Cleared before the item is disposed and removed, so SelectedTheme never
                        // refers to a removed item.
                        SelectedTheme = null;

                        theme.Dispose();
                        Themes.RemoveAt(indexInCollection);

                        // The unedited read-only theme is re-read from oldPath and put back at its
                        // old index, and the edited copy goes to the top; for index 2, the
                        // original lands at 2 and then moves to 3 once the copy is inserted at 0.
                        var originalTheme = new ThemeViewModel(ThemeMapBuilder.ReadThemeFile(oldPath), _doc);
                        Themes.Insert(indexInCollection, originalTheme);

                        var copiedTheme = ThemeMapBuilder.ReadThemeFile(path);
                        editedTheme = new ThemeViewModel(copiedTheme, _doc);
                        Themes.Insert(0, editedTheme);
                    }
                    else
                    {
                        // A normal theme is written to the path it has after editing.
                        using (var sw = new StreamWriter(path))
                        {
                            var xml = new XmlSerializer(typeof(Theme));
                            xml.Serialize(sw, theme.Model);
                        }

                        // Read theme from xml file
                        var newTheme = ThemeMapBuilder.ReadThemeFile(path);

                        // indexInCollection is -1 when the theme is not in Themes; then the list
                        // is left alone and editedTheme stays null, so nothing is selected or
                        // focused.
                        if (indexInCollection != -1 && newTheme != null)
                        {
                            Themes.RemoveAt(indexInCollection);

                            // Dispose old theme. Theme file will be unlocked
                            theme.Dispose();

                            // Create view model from modified model
                            editedTheme = new ThemeViewModel(newTheme, _doc);

                            Themes.Insert(indexInCollection, editedTheme);
                        }
                    }

                    // if we have proper theme we select it and focus
                    if (editedTheme != null)
                    {
                        SelectedTheme = editedTheme;

                        // Raised only after SelectedTheme points to the rebuilt item, so focus
                        // lands on the right row.
                        OnRequestSetFocusToSelectedRow();
                    }

                    // The apply counter is incremented only when the editor reported saving as
                    // enabled, using the value read before the item was disposed.
                    if (isSaveEnabled)
                    {
                        StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ThemeEditorApply, 1);
                    }
                }));
            }
        }

        public ICommand ImportThemeCommand
        {
            get
            {
                // The parameter is ignored; the file to import comes from the open-file request.
                return _importThemeCommand ?? (_importThemeCommand = new RelayCommand(delegate
                {
                    StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ThemeEditorImport, 1);

                    // show open file dialog to select a theme
                    var path = OnRequestOpenFileDialog(Resources.ExportThemeFilterLayerFiles, Resources.OutputStorageControl_SaveButtonCaption);

                    // if everything ok and nothing breaks
                    if (!string.IsNullOrEmpty(path))
                    {
                        ThemeViewModel importTheme = null;
                        // Stays empty unless an exception occurs, so the error message shows the
                        // exception text only when there is one.
                        var exceptionMessage = string.Empty;
                        try
                        {
                            Theme t = ThemeMapBuilder.ReadThemeFile(path);
                            if (t != null)
                            {
                                importTheme = new ThemeViewModel(t, _doc);
                                importTheme.ReadAllDataFromXml();
                            }
                        }
                        catch (Exception ex)
                        {
                            exceptionMessage = Environment.NewLine + ex.Message;
                            importTheme = null;
                        }

                        // Reached both when ReadThemeFile returns null and when reading throws;
                        // the user sees the path plus any exception text, and nothing is copied.
                        if (importTheme == null)
                        {
                            OnRequestShowMessage(Resources.ThemeManagerThemeFileIsBad + Environment.NewLine + path + exceptionMessage, Resources.ThemeManager);
                            return;
                        }

                        // The stored path comes from the theme's name rather than the source file
                        // name; the in-memory model gets the new path while the copied file keeps
                        // its original contents.
                        importTheme.Model.Path = MapThemeStorage.GetThemeFilePath(importTheme.Model.Name);

                        // File.Copy without overwrite throws if a theme file already exists at
                        // that path, and nothing here catches it, so the theme is then not added
                        // to the list.
                        File.Copy(path, importTheme.Model.Path);

                        Themes.Insert(0, importTheme);

                        SelectedTheme = importTheme;
                    }
                }));
            }
        }

        public ICommand ExportThemeCommand
        {
            get
            {
                // The parameter must be a ThemeViewModel; any other value returns after the
                // statistics counter is incremented.
                return _exportThemeCommand ?? (_exportThemeCommand = new RelayCommand(delegate (object parameter)
                {
                    StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ThemeEditorExport, 1);

                    var theme = parameter as ThemeViewModel;
                    if (theme == null)
                    {
                        return;
                    }

                    var path = OnRequestExportDialog(Resources.ExportThemeFilterLayerFiles, theme.Name);
                    if (!string.IsNullOrEmpty(path))
                    {
                        // Copies the stored theme file byte for byte, overwriting an existing
                        // target, so unsaved in-memory changes are not exported.
                        File.Copy(theme.Model.Path, path, true);
                    }
                }));
            }
        }

        public ICommand DuplicateThemeCommand
        {
            get
            {
                return _duplicateThemeCommand ?? (_duplicateThemeCommand = new RelayCommand(delegate (object parameter)
                {
                    StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ThemeEditorDuplicate, 1);

                    try
                    {
                        var theme = parameter as ThemeViewModel;
                        if (theme == null)
                        {
                            return;
                        }

                        // The target path is derived from the original theme's name, before the
                        // copy is renamed below.
                        var path = MapThemeStorage.GetThemeFilePath(theme.Model.Name);

                        // Throws if that file already exists; the catch below logs it and nothing
                        // is added.
                        File.Copy(theme.Model.Path, path);

                        // Check new theme file
                        Theme newTheme = ThemeViewModel.ReadThemeFromXml(path);

                        // If theme is good
                        if (newTheme == null || string.IsNullOrEmpty(path))
                        {
                            return;
                        }

                        newTheme.ReadOnly = false;
                        // The copy is made editable and renamed to "<name> copy", which
                        // GenerateNextName adjusts against the names already in Themes.
                        newTheme.Name = NameUtilities.GenerateNextName(Themes.Select(x => x.Model.Name), newTheme.Name + " copy");

                        // Rewrites the copied file with the renamed, editable model, so the file
                        // on disk matches the new list item.
                        using (var sw = new StreamWriter(path))
                        {
                            var xml = new XmlSerializer(typeof(Theme));
                            xml.Serialize(sw, newTheme);
                        }

                        var newThemeViewModel = new ThemeViewModel(newTheme, _doc);

                        Themes.Insert(0, newThemeViewModel);

                        SelectedTheme = newThemeViewModel;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Error on duplicate theme");
                    }
                }));
            }
        }

        public ICommand DeleteThemeCommand
        {
            get
            {
                // The body works on SelectedThemes, while the can-execute check only needs the
                // parameter to be a ThemeViewModel.
                return _deleteThemeCommand ?? (_deleteThemeCommand = new RelayCommand(p =>
                 {
                     StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ThemeEditorDelete, 1);

                     if (SelectedThemes == null || SelectedThemes.Count <= 0)
                     {
                         return;
                     }

                     var message = Properties.Resources.ThemeManagerDeleteThemes;
                     // The extra warning is added when at least one selected theme is read-only,
                     // because those are skipped on delete.
                     if (SelectedThemes.Any(
                         theme => ((ThemeViewModel)theme).Model.ReadOnly))
                     {
                         message = message + Environment.NewLine + Environment.NewLine + Resources.ThemeManagerDeleteReadOnly;
                     }

                     // Deletion runs only in the yes action, which receives this as its parameter;
                     // the no action does nothing, and without a yes/no handler nothing is
                     // deleted.
                     OnRequestYesNoMessage(message, Properties.Resources.ThemeManager, parameter =>
                     {
                         var themesViewModel = parameter as ThemesViewModel;
                         // Iterates a copy, so the loop is unaffected if SelectedThemes changes
                         // while items are removed from Themes.
                         foreach (var theme in themesViewModel.SelectedThemes.ToList())
                         {
                             var themeViewModel = (ThemeViewModel)theme;
                             if (themeViewModel.Model.ReadOnly)
                             {
                                 continue;
                             }

                             // Deleting the default theme resets the tool's default file first, so
                             // no default points at a removed file.
                             if (themeViewModel.IsDefaultTheme)
                             {
                                 XtSingleton<XtThematicMapperTool>.Instance.ResetDefaultThemeFile();
                             }

                             // The item leaves the list before its file is deleted, so a failing
                             // delete still leaves the item out of the list.
                             themesViewModel.Themes.Remove(themeViewModel);

                             File.Delete(themeViewModel.Model.Path);
                         }
                     }, parameter => { }, this);
                 }, parameter => parameter != null && parameter is ThemeViewModel));
            }
        }

        public ICommand CreateThemeFromMapCommand
        {
            get
            {
                // Builds a theme from the document's focus map, saves it, and puts it at the top
                // of the list.
                return _createThemeFromMapCommand ?? (_createThemeFromMapCommand = new RelayCommand(parameter =>
                {
                    StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.CreateThemeFromMap, 1);

                    var newTheme = new Theme();

                    // The name starts from the focus map name, or the default map caption when
                    // that name is blank, and is made unique against the existing theme names.
                    newTheme.Name = NameUtilities.GenerateNextName(Themes.Select(x => x.Model.Name),
                        string.IsNullOrWhiteSpace(_doc.FocusMap.Name) ? Resources.OutputEditor_MapDef
                        : _doc.FocusMap.Name);

                    // Description uses the map description when present, otherwise the map name
                    // plus the current-map suffix, otherwise an empty string; a map named Roads
                    // with no description gives "Roads" followed by that suffix.
                    newTheme.Description = string.IsNullOrWhiteSpace(_doc.FocusMap.Description)
                        ? string.IsNullOrWhiteSpace(_doc.FocusMap.Name) ? ""
                        : _doc.FocusMap.Name + Resources.Theme_Description_CurrentMap : _doc.FocusMap.Description;

                    var newThemeViewModel = new ThemeViewModel(newTheme, _doc);

                    // Layers are filled from the document before the file is written, so the saved
                    // XML holds them.
                    ThemeMapBuilder.SetThemeLayers(newThemeViewModel.Model, _doc);

                    // The path is derived from the final, unique name, not from the map name.
                    newThemeViewModel.Model.Path = MapThemeStorage.GetThemeFilePath(newThemeViewModel.Model.Name);

                    using (var sw = new StreamWriter(newThemeViewModel.Model.Path))
                    {
                        var xml = new XmlSerializer(typeof(Theme));
                        xml.Serialize(sw, newThemeViewModel.Model);
                    }

                    Themes.Insert(0, newThemeViewModel);

                    SelectedTheme = newThemeViewModel;
                }));
            }
        }

        public ICommand SetAsDefaultThemeCommand
        {
            get
            {
                // The can-execute check requires a ThemeViewModel parameter, so the null check in
                // the body only matters when Execute is called directly.
                return _setAsDefaultThemeCommand ?? (_setAsDefaultThemeCommand = new RelayCommand(
                    parameter =>
                    {
                        StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.SetAsDefaultTheme, 1);

                        ThemeViewModel theme = parameter as ThemeViewModel;
                        // The previous default is cleared first, so at most one item in the list
                        // carries the flag.
                        ThemeViewModel oldDefaultTheme = this.Themes.FirstOrDefault(x => x.IsDefaultTheme);
                        if (oldDefaultTheme != null)
                        {
                            oldDefaultTheme.IsDefaultTheme = false;
                        }

                        if (theme == null)
                        {
                            return;
                        }

                        theme.IsDefaultTheme = true;
                       // Only the file name is stored, which is what Themes_CollectionChanged
                       // compares against when it flags the default item.
                       XtSingleton<XtThematicMapperTool>.Instance.SaveDefaultThemeFile(Path.GetFileName(theme.Model.Path));
                    },
                    parameter => parameter != null && parameter is ThemeViewModel));
            }
        }

        public ICommand AddThemeCommand
        {
            get
            {
                // Starts a new theme with a unique default name and opens it in the editor; only a
                // confirmed edit is saved and listed.
                return _addThemeCommand ?? (_addThemeCommand = new RelayCommand(delegate
                {
                    StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.CreateTheme, 1);

                    var t = new Theme();

                    t.Name = NameUtilities.GenerateNextName(Themes.Select(x => x.Model.Name), Properties.Resources.OutputEditor_MapDef);

                    t.Description = string.Empty;

                    // The third argument creates the view model as a new theme; IsNew is cleared
                    // below once the edit is confirmed.
                    var themeViewModel = new ThemeViewModel(t, _doc, true);

                    // If fields is filled we save an theme to file and add to collection
                    if (OnRequestOpenThemeEditor(themeViewModel))
                    {
                        // The editor may already have set a path; one is derived from the name
                        // only when it left the path empty.
                        if (string.IsNullOrEmpty(themeViewModel.Model.Path))
                        {
                            themeViewModel.Model.Path = MapThemeStorage.GetThemeFilePath(themeViewModel.Model.Name);
                        }

                        themeViewModel.IsNew = false;

                        // Save the theme in collection
                        Themes.Insert(0, themeViewModel);

                        SelectedTheme = themeViewModel;

                        using (var sw = new StreamWriter(themeViewModel.Model.Path))
                        {
                            var xml = new XmlSerializer(typeof(Theme));
                            xml.Serialize(sw, themeViewModel.Model);
                        }
                    }
                    else
                    {
                        // A cancelled editor rebuilds the list from the stored files, the same way
                        // a cancelled edit does.
                        Themes.Clear();

                        foreach (var theme in ThemeMapBuilder.LoadThemes())
                        {
                            var model = new ThemeViewModel(theme, _doc);
                            Themes.Add(model);
                        }
                    }
                }));
            }
        }

        #endregion

        #region Private Members

        protected string OnRequestOpenFileDialog(string filter, string title)
        {
            // Returns an empty string rather than null when no handler is attached, which callers
            // treat the same as a cancelled dialog.
            return _showOpenFileDialog != null ? _showOpenFileDialog(filter, title) : string.Empty;
        }

        protected string OnRequestExportDialog(string filter, string fileName)
        {
            // Same empty-string rule as the open dialog; the second argument is the proposed file
            // name.
            return _showSaveFileDialog != null ? _showSaveFileDialog(filter, fileName) : string.Empty;
        }

        private bool OnRequestOpenThemeEditor(ThemeViewModel theme)
        {
            // False when no handler is attached, so commands then behave as if the editor was
            // cancelled.
            return _showEditDialog != null && _showEditDialog(theme);
        }

        private void OnRequestSetFocusToSelectedRow()
        {
            if (_setFocusToSelectedRow != null)
            {
                _setFocusToSelectedRow();
            }
        }

        private bool OnRequestEditThemeParams(ThemeViewModel theme)
        {
            return _showEditDialogDialog != null && _showEditDialogDialog(theme);
        }

        private void OnRequestYesNoMessage(string message, string caption, Action<object> yesAction, Action<object>  noAction, object parameter)
        {
            // Without a handler neither action runs, so callers get no effect at all rather than a
            // default answer.
            if (_showYesNoMessageDialog != null)
            {
                _showYesNoMessageDialog(message, caption, yesAction, noAction, parameter);
            }
        }

        private void OnRequestProgress(ProgressParameters progressParameters, Action<object> progressAction, object parameter, Func<object, string> successMessageFunc, Func<object, string> failedMessageFunc, Func<object, string> canceledMessageFunc)
        {
            // Without a handler the progress action is never invoked, so nothing it would do takes
            // place.
            if (_showProgressDialog != null)
            {
                _showProgressDialog(progressParameters, progressAction, parameter, successMessageFunc, failedMessageFunc, canceledMessageFunc);
            }
        }

        protected void OnRequestShowMessage(string messageText, string caption, Action<object> postSyncAction = null, object parameter = null)
        {
            // The delegate is copied to a local before the null check, so a handler removed on
            // another thread between the check and the call cannot leave a null to invoke.
            var request = _showMessageBox;

            if (request != null)
            {
                request(messageText, caption, null, null);
            }
        }

        /// <summary>
        /// Only detaches the collection handler; the ThemeViewModel items in Themes are not
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
            if (Themes != null)
            {
                Themes.CollectionChanged -= Themes_CollectionChanged;
            }
        }

        #endregion

        #region Child members

        /// <summary>
        /// Runs on every change to Themes, including Clear. It compares only file names, ignoring
        /// case and folder, so a default file named Roads.xml matches an item stored as ROADS.XML
        /// anywhere. Only the first match is flagged, and no item's flag is ever set to false here;
        /// on Clear the list is empty and nothing is found.
        /// </summary>
        private void Themes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var defaultFileName = System.IO.Path.GetFileName(XtSingleton<XtThematicMapperTool>.Instance.DefaultThemeFile);
            var defaultTheme = Themes.FirstOrDefault(a => string.Equals(System.IO.Path.GetFileName(a.Model.Path), defaultFileName, StringComparison.OrdinalIgnoreCase));
            if (defaultTheme != null)
            {
                defaultTheme.IsDefaultTheme = true;
            }
        }
        #endregion
    }

}
