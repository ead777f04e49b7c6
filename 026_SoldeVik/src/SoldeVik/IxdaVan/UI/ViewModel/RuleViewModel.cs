/*
 * Provides the editing state for one theme rule (a ThemeLayer): its name, scale range, rule
 * fields, label classes, symbology and legend preview, and drag-and-drop placement among sibling
 * layers. Dialogs are not shown here; the view model raises custom events (open file, message box,
 * yes/no, symbol and label editors) whose handlers return results, and each command checks for a
 * handler before use. Symbology can come from a layer picked in a filtered map table of contents,
 * from a layer file, or from a symbol editor; every such change refreshes LegendGroups and
 * restarts the background legend-drawing thread. Legend drawing first starts when ModelDispatcher
 * is assigned. Almost every edit sets ThemeApplicable.Instance.IsApplicable to true.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using Common;
    using Core;
    using Tools.ThematicMapper;
    using Utils.UI;
    using View;
    using ThemeMapBuilder = global::IxdaVan.ThemeMapBuilder;

    /// <summary>
    /// View model for <see cref="ThemeLayer"/>.
    /// </summary>
    public class RuleViewModel : DynamicViewModel<ThemeLayer>, ITreeModel, global::IxdaVan.IDispatcherHolder, Common.DragAndDrop.IDragSource, Common.DragAndDrop.IDropTarget
    {
        #region Private Members

        /// <summary>
        /// True when the rule is shown at every scale, which the model encodes as minimum and
        /// maximum scale both zero.
        /// </summary>
        private bool _showAtAllScales = false;

        #region Locals

        /// <summary>
        /// Event backing delegates are held in fields so commands can test them for null and read a
        /// handler's return value before acting.
        /// </summary>
        event EventHandler<bool?> _RequestClose;
        OpenFileDialog _OpenFileDialog;
        ShowMessageBox _ShowMessageBox;
        ShowYesNoMessageDialog _YesNoMessageDialog;
        /// <summary>
        /// Handler returns true when it changed Model's renderer; only then is the legend rebuilt.
        /// </summary>
        UpdateRendererFromSelectedSymbol _UpdateRendererFromSelectedSymbol;
        EditLabelSymbol _EditLabelSymbol;
        AddLabelClass _AddLabelClass;

        #endregion

        #region ICommands

        /// <summary>
        /// Each command is created on the first read of its property and then cached here.
        /// </summary>
        private ICommand _finishCommand;
        private ICommand _addFieldCommand;
        private ICommand _deleteFieldCommand;
        private ICommand _addLabelClassCommand;
        private ICommand _deleteLabelClassCommand;
        private ICommand _editLabelSymbolCommand;
        private ICommand _selectSymbolCommand;
        /// <summary>
        /// Backs MapContent1Command; _showItemInfo2Cmd backs MapContent2Command.
        /// </summary>
        private ICommand _showItemInfoCmd;
        private ICommand _showItemInfo2Cmd;
        private ICommand _importLabelingCommand;
        /// <summary>
        /// Backs the ImportSymbologyFromLayerFile command property.
        /// </summary>
        private ICommand _importSymbologyFromLayerFile;
        private ICommand _importLabelFromCatalogCommand;

        #endregion

        #region popup properties

        /// <summary>
        /// Popup flags for the two layer pickers; closing either one clears the selection in its
        /// table of contents.
        /// </summary>
        private bool _isMapContent1PopupOpen = false;
        private bool _isMapContent2PopupOpen = false;

        #endregion

        #region preview properties

        /// <summary>
        /// Small renderer preview, built once in the constructor.
        /// </summary>
        private BitmapSource _rendererBitmap;
        /// <summary>
        /// Last legend info read from ThemeMapBuilder; LegendGroups is rebuilt from it after every
        /// renderer change.
        /// </summary>
        private XtLegendInfo _legendInfo;

        #endregion

        #region Multithreading variables

        /// <summary>
        /// Thread currently drawing legend classes; DrawLegendClases stops it before replacing it.
        /// </summary>
        private Thread _drawThread;
        /// <summary>
        /// Created lazily on the first draw and reused for every later draw, so it is subscribed to
        /// only once.
        /// </summary>
        private DrawLegendsThreadWrapper _drawLegendsThreadWrapper;
        /// <summary>
        /// Volatile because the draw thread sets it through OnDrawThreadFinished while
        /// DrawLegendClases polls it on the caller's thread.
        /// </summary>
        private volatile bool _isDrawSymbolgyThreadFinished;

        #endregion

        private ObservableCollection<XtLegendGroup> _legendGroups;
        private XtTocControlVM _symbologyMapLayersVM;
        private ObservableCollection<Object> _selectedFields;
        private ObservableCollection<Object> _selectedLabelClasses;
        /// <summary>
        /// Set through ModelDispatcher and handed to the legend drawer on each redraw.
        /// </summary>
        private Dispatcher _dispatcher;

        #endregion

        /// <summary>
        /// Raised by FinishCommand with the dialog result.
        /// </summary>
        public event EventHandler<bool?> RequestClose
        {
            add { _RequestClose = (EventHandler<bool?>)Delegate.Combine(_RequestClose, value); }
            remove { _RequestClose = (EventHandler<bool?>)Delegate.Remove(_RequestClose, value); }
        }

        /// <summary>
        /// Handlers return the chosen file path. With no handler OnRequestOpenFileDialog returns an
        /// empty string, which the import commands treat as a cancel.
        /// </summary>
        public event OpenFileDialog RequestOpenFileDialog
        {
            add { _OpenFileDialog = (OpenFileDialog)Delegate.Combine(_OpenFileDialog, value); }
            remove { _OpenFileDialog = (OpenFileDialog)Delegate.Remove(_OpenFileDialog, value); }
        }
        public event ShowMessageBox RequestShowMessage
        {
            add { _ShowMessageBox = (ShowMessageBox)Delegate.Combine(_ShowMessageBox, value); }
            remove { _ShowMessageBox = (ShowMessageBox)Delegate.Remove(_ShowMessageBox, value); }
        }
        /// <summary>
        /// Handlers receive the actions to run for Yes and No; the delete commands only delete
        /// inside the Yes action.
        /// </summary>
        public event ShowYesNoMessageDialog RequestYesNoMessage
        {
            add { _YesNoMessageDialog = (ShowYesNoMessageDialog)Delegate.Combine(_YesNoMessageDialog, value); }
            remove { _YesNoMessageDialog = (ShowYesNoMessageDialog)Delegate.Remove(_YesNoMessageDialog, value); }
        }
        public event UpdateRendererFromSelectedSymbol RequestUpdateRendererFromSelectedSymbol
        {
            add { _UpdateRendererFromSelectedSymbol = (UpdateRendererFromSelectedSymbol)Delegate.Combine(_UpdateRendererFromSelectedSymbol, value); }
            remove { _UpdateRendererFromSelectedSymbol = (UpdateRendererFromSelectedSymbol)Delegate.Remove(_UpdateRendererFromSelectedSymbol, value); }
        }
        /// <summary>
        /// Handlers receive the labeling model and the index of the class whose symbol is edited.
        /// </summary>
        public event EditLabelSymbol RequestEditLabelSymbol
        {
            add { _EditLabelSymbol = (EditLabelSymbol)Delegate.Combine(_EditLabelSymbol, value); }
            remove { _EditLabelSymbol = (EditLabelSymbol)Delegate.Remove(_EditLabelSymbol, value); }
        }
        /// <summary>
        /// Handlers return true to accept the new label class; only then is it added to the list.
        /// </summary>
        public event AddLabelClass RequestAddLabelClass
        {
            add { _AddLabelClass = (AddLabelClass)Delegate.Combine(_AddLabelClass, value); }
            remove { _AddLabelClass = (AddLabelClass)Delegate.Remove(_AddLabelClass, value); }
        }

        #region CTORS

        /// <summary>
        /// Copies the model's scale range into MinScale2/MaxScale2 and derives ShowAtAllScales from
        /// it. It builds two table-of-contents pickers over the document's focus map, one for
        /// symbology and one for labeling, and hooks property changes of fields, label classes and
        /// rule properties so that edits mark the theme applicable. It then builds the preview and
        /// legend groups and validates the name. Legend drawing does not start here; it waits for
        /// ModelDispatcher.
        /// </summary>
        public RuleViewModel(ThemeLayer rule, ThemeViewModel parentTheme)
            : base(rule)
        {
            ParentTheme = parentTheme;

            MinScale2 = rule.MinimumScale;
            MaxScale2 = rule.MaximumScale;
            // Tolerance test rather than equality, e.g. min 0 and max 0 give true, while min 0 and
            // max 5000 give false.
            _showAtAllScales = (Math.Abs(MinScale2) < 1e-07) && (Math.Abs(MaxScale2) < 1e-07);

            // Default collection view over the wrapped GeometryType values, used as the choices
            // for the rule's geometry type.
            GeometryTypes = CollectionViewSource.GetDefaultView(EnumUIItem<GeometryType>.Wrap(null));
            _selectedFields = new ObservableCollection<object>();
            _selectedLabelClasses = new ObservableCollection<object>();

            var doc = XtAoFactory.Instance.GetXtDocument();

            //symbology
            SymbologyMapLayersVM = new XtTocControlVM(doc.FocusMap, x => FilterLayer(x), false) { ShowSymbols = true };
            // Picking a layer in this picker copies its renderer into the rule.
            SymbologyMapLayersVM.SelectionChangedByEnterOrLeftClick += SymbologyMapLayersVM_SelectionChanged;
            //labeling
            MapLayersForLabelingVM = new XtTocControlVM(doc.FocusMap, x => FilterLayer2(x), false) { ShowSymbols = true };
            // Picking a layer in this picker replaces the rule's labeling data with that layer's
            // annotations.
            MapLayersForLabelingVM.SelectionChangedByEnterOrLeftClick += MapLayersForLabelingVM_SelectionChanged;

            RulePropertiesViewModel = new RulePropertiesViewModel(rule.RuleProperties);
            // Fields already in the rule are hooked here; AddFieldCommand hooks new fields as it
            // creates them.
            foreach (var fieldViewModel in RulePropertiesViewModel.FieldsViewModel)
            {
                fieldViewModel.PropertyChanged += CollectionItemOnPropertyChanged;
            }
            RulePropertiesViewModel.PropertyChanged += CollectionItemOnPropertyChanged;

            LabelingDataViewModel = new LabelingDataViewModel(rule.LabelingData);
            foreach (var labelClassViewModel in LabelingDataViewModel.LabelClassesViewModel)
            {
                labelClassViewModel.PropertyChanged += CollectionItemOnPropertyChanged;
            }
            LabelingDataViewModel.PropertyChanged += CollectionItemOnPropertyChanged;

            // 60 by 30 preview image of the rule's renderer.
            RendererBitmap = ThemeMapBuilder.GetThemePreview(Model, 60, 30);
            _legendInfo = ThemeMapBuilder.GetLegendInfo(Model);
            // Uses an empty collection when the legend info or its groups are null, so
            // LegendGroups is never null after this line.
            LegendGroups = new ObservableCollection<XtLegendGroup>((_legendInfo != null && _legendInfo.LegendGroups != null) ? _legendInfo.LegendGroups : new ObservableCollection<XtLegendGroup>());
            // Hooked to both RulePropertiesViewModel and this instance, so a geometry type change
            // on the rule properties reaches the handler. Every change to this view model's own
            // properties also sets the applicable flag.
            RulePropertiesViewModel.PropertyChanged += RuleViewModel_PropertyChanged;
            PropertyChanged += RuleViewModel_PropertyChanged;

            // Run once now so an empty name shows its error immediately, not only after the first
            // edit.
            Validate();
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Starts drawing of legend classes in new thread.
        /// </summary>
        private void DrawLegendClases(Dispatcher dispatcher)
        {
            if (_drawLegendsThreadWrapper == null)
            {
                _drawLegendsThreadWrapper = new DrawLegendsThreadWrapper();
                _drawLegendsThreadWrapper.DrawMethodFinished += OnDrawThreadFinished;
                // Assigned only when the wrapper is created.
                _drawLegendsThreadWrapper.RuleModel = Model;
            }

            _drawLegendsThreadWrapper.Dispatcher = dispatcher;
            _drawLegendsThreadWrapper.LegendGroups = LegendGroups;

            if (_drawThread != null)
            {
                Thread.Sleep(1);
                _drawLegendsThreadWrapper.RequestStop();

                // Poll counter: reaching 15 means about 15 × 100 ms of waiting without the finish
                // callback.
                int c = 0;
                while (!_isDrawSymbolgyThreadFinished)
                {
                    if (c == 15)
                    {
                        _drawThread.Abort();
                        break;
                    }

                    Thread.Sleep(100);
                    c++;
                }

                // Joining before the flag is reset at the next steps ensures the old run's finish
                // callback cannot fire afterwards and mark the new run as finished.
                _drawThread.Join();
            }

            _drawThread =
                new Thread(_drawLegendsThreadWrapper.DrawLegends)
                {
                    IsBackground = true,
                    Priority = ThreadPriority.Normal,
                    Name = "DrawLegendClasses"
                };

            // Must be set before Start, because a thread's apartment state cannot be changed once
            // it runs.
            _drawThread.SetApartmentState(ApartmentState.STA);
            // Reset before Start so that only this run's finish callback sets it back to true.
            _isDrawSymbolgyThreadFinished = false;
            _drawThread.Start(_drawLegendsThreadWrapper);
        }

        /// <summary>
        /// Subscribed to the wrapper's DrawMethodFinished; sets the flag that the next
        /// DrawLegendClases call waits for.
        /// </summary>
        public void OnDrawThreadFinished()
        {
            _isDrawSymbolgyThreadFinished = true;
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Marks the theme applicable for any property change of a field, label class or the rule
        /// and labeling view models, whatever the property name.
        /// </summary>
        private void CollectionItemOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            ThemeApplicable.Instance.IsApplicable = true;
        }

        /// <summary>
        /// Copies the renderer of the picked feature layer into Model, rebuilds the legend and
        /// redraws it. The popup is closed even when the picked element is not a feature layer, in
        /// which case nothing is copied.
        /// </summary>
        private void SymbologyMapLayersVM_SelectionChanged(object sender, EventArgs e)
        {
            // With nothing selected the popup stays open.
            if (SymbologyMapLayersVM.SelectedElement == null) return;
            var xtLayer = SymbologyMapLayersVM.SelectedElement.Value as XtFeatureLayer;

            if (xtLayer != null)
            {
                ThemeMapBuilder.CopyRenderer(xtLayer, Model);

                _legendInfo = ThemeMapBuilder.GetLegendInfo(Model);
                LegendGroups = new ObservableCollection<XtLegendGroup>((_legendInfo != null && _legendInfo.LegendGroups != null) ? _legendInfo.LegendGroups : new ObservableCollection<XtLegendGroup>());

                DrawLegendClases(ModelDispatcher);
                ThemeApplicable.Instance.IsApplicable = true;
            }

            IsMapContent1PopupOpen = false;
        }

        private void MapLayersForLabelingVM_SelectionChanged(object sender, EventArgs e)
        {
            if (MapLayersForLabelingVM.SelectedElement == null) return;
            // The picked layer's annotations are serialized into new labeling data, replacing the
            // old data, and the label class list is reloaded from it.
            Model.LabelingData = new LabelingData { Data = ThemeMapBuilder.SerializeLayerAnnotations(MapLayersForLabelingVM.SelectedElement.Value as XtFeatureLayer) };
            LabelingDataViewModel.UpdateLabelClasses(Model.LabelingData);
            ((dynamic)LabelingDataViewModel).GeneratePreview = Model.LabelingData.Data != null;
            ThemeApplicable.Instance.IsApplicable = true;
            IsMapContent2PopupOpen = false;
        }

        /// <summary>
        /// Handles both this view model's and RulePropertiesViewModel's property changes. Only a
        /// GeometryType change does more than set the applicable flag: the old renderer is cleared,
        /// the legend is rebuilt and redrawn, and the symbology picker is rebuilt because
        /// FilterLayer keeps only layers of the rule's geometry type. The labeling picker is left
        /// as it is, since FilterLayer2 ignores geometry.
        /// </summary>
        private void RuleViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ThemeApplicable.Instance.IsApplicable = true;
            if (e.PropertyName == ExtensionMethods.GetPropertyName((ThemeLayerProperties rp) => rp.GeometryType))
            {
                Model.ClearRenderer();
                _legendInfo = ThemeMapBuilder.GetLegendInfo(Model);
                LegendGroups = new ObservableCollection<XtLegendGroup>((_legendInfo != null && _legendInfo.LegendGroups != null) ? _legendInfo.LegendGroups : new ObservableCollection<XtLegendGroup>());
                DrawLegendClases(ModelDispatcher);
                // The setter detaches the handler from the old picker but does not attach one to
                // the new picker, so the next line is required.
                SymbologyMapLayersVM = new XtTocControlVM(XtAoFactory.Instance.GetXtDocument().FocusMap, x => FilterLayer(x), false) { ShowSymbols = true };
                SymbologyMapLayersVM.SelectionChangedByEnterOrLeftClick += SymbologyMapLayersVM_SelectionChanged;
            }
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Gets or sets whether rule should be active at all map scales.
        /// </summary>
        public bool ShowAtAllScales
        {
            get
            {
                return _showAtAllScales;
            }
            // Turning the option on saves the model's current range into MinScale2/MaxScale2 and
            // zeroes the model's range; turning it off restores the saved range. Example: range
            // 1000 to 50000, on gives model 0/0 with 1000/50000 saved, off gives model 1000/50000
            // again. Setting the current value does nothing.
            set
            {
                if (_showAtAllScales == value)
                    return;

                _showAtAllScales = value;

                if (value == true)
                {
                    MinScale2 = Model.MinimumScale;
                    MaxScale2 = Model.MaximumScale;

                    // 0/0 is the same pair the constructor reads as "show at all scales".
                    Model.MaximumScale = 0.0;
                    Model.MinimumScale = 0.0;
                }
                else
                {
                    Model.MaximumScale = MaxScale2;
                    Model.MinimumScale = MinScale2;
                }

                // Raises change notifications for bound properties by the names ScaleRangeText and
                // ScaleProperty, then for ShowAtAllScales itself.
                OnPropertyChanged("ScaleRangeText");
                OnPropertyChanged("ScaleProperty");
                OnPropertyChanged(() => ShowAtAllScales);
            }
        }

        /// <summary>
        /// Saved minimum scale, set by the constructor and when ShowAtAllScales is turned on; the
        /// model's range is restored from it when the option is turned off.
        /// </summary>
        public double MinScale2
        {
            get;
            private set;
        }

        /// <summary>
        /// Saved maximum scale, kept in step with MinScale2.
        /// </summary>
        public double MaxScale2
        {
            get;
            private set;
        }

        /// <summary>
        /// The setter notifies on every assignment without an equality check; each renderer change
        /// assigns a fresh collection, which DrawLegendClases then passes to the drawer.
        /// </summary>
        public ObservableCollection<XtLegendGroup> LegendGroups
        {
            get { return _legendGroups; }
            set
            {
                _legendGroups = value;
                OnPropertyChanged(() => LegendGroups);
            }
        }

        /// <summary>
        /// Items selected in the field list; DeleteFieldCommand can only run while it holds at
        /// least one item.
        /// </summary>
        public ObservableCollection<object> SelectedFields
        {
            get { return _selectedFields; }
            set
            {
                var old = _selectedFields;
                if (old == value)
                    return;

                _selectedFields = value;
                OnPropertyChanged(() => SelectedFields);
            }
        }

        /// <summary>
        /// Items selected in the label class list; DeleteLabelClassCommand can only run while it
        /// holds at least one item.
        /// </summary>
        public ObservableCollection<object> SelectedLabelClasses
        {
            get { return _selectedLabelClasses; }
            set
            {
                var old = _selectedLabelClasses;

                if (old == value)
                    return;

                _selectedLabelClasses = value;
                OnPropertyChanged(() => SelectedLabelClasses);
            }
        }

        /// <summary>
        /// Owning theme view model; Drop uses it to locate collections in the theme and to update
        /// the tree.
        /// </summary>
        public ThemeViewModel ParentTheme
        {
            get;
            set;
        }

        public RulePropertiesViewModel RulePropertiesViewModel
        {
            get;
            set;
        }

        public LabelingDataViewModel LabelingDataViewModel
        {
            get;
            set;
        }

        public ICollectionView GeometryTypes
        {
            get;
            private set;
        }

        /// <summary>
        /// Replaced when the geometry type changes. The setter notifies ShowMapContent1Command too,
        /// since that value depends on this picker's elements.
        /// </summary>
        public XtTocControlVM SymbologyMapLayersVM
        {
            get
            {
                return _symbologyMapLayersVM;
            }
            set
            {
                if (_symbologyMapLayersVM == value)
                    return;

                if (_symbologyMapLayersVM != null)
                    _symbologyMapLayersVM.SelectionChangedByEnterOrLeftClick -= SymbologyMapLayersVM_SelectionChanged;

                _symbologyMapLayersVM = value;
                OnPropertyChanged(() => SymbologyMapLayersVM);
                OnPropertyChanged(() => ShowMapContent1Command);
            }
        }

        /// <summary>
        /// Built once in the constructor, so ShowMapContent2Command is not re-notified.
        /// </summary>
        public XtTocControlVM MapLayersForLabelingVM
        {
            get;
            private set;
        }

        public BitmapSource RendererBitmap
        {
            get
            {
                return _rendererBitmap;
            }
            set
            {
                _rendererBitmap = value;
                OnPropertyChanged(() => RendererBitmap);
            }
        }

        /// <summary>
        /// Closing resets the symbology picker's selected item through ResetTocSelectedItem, so it
        /// reopens with nothing selected.
        /// </summary>
        public bool IsMapContent1PopupOpen
        {
            get
            {
                return _isMapContent1PopupOpen;
            }
            set
            {

                if (_isMapContent1PopupOpen != value)
                {
                    _isMapContent1PopupOpen = value;
                    if (!value)
                        ResetTocSelectedItem(SymbologyMapLayersVM);
                    OnPropertyChanged(() => IsMapContent1PopupOpen);
                }
            }
        }


        /// <summary>
        /// Closing resets the labeling picker's selected item in the same way.
        /// </summary>
        public bool IsMapContent2PopupOpen
        {
            get
            {
                return _isMapContent2PopupOpen;
            }
            set
            {

                if (_isMapContent2PopupOpen != value)
                {
                    _isMapContent2PopupOpen = value;
                    if (!value)
                        ResetTocSelectedItem(MapLayersForLabelingVM);
                    OnPropertyChanged(() => IsMapContent2PopupOpen);
                }
            }
        }

        /// <summary>
        /// A changed name is written to the model and validated before the change is announced.
        /// </summary>
        public string Name
        {
            get
            {
                return Model.Name;
            }
            set
            {
                if (value != Model.Name)
                {
                    Model.Name = value;
                    Validate();
                    OnPropertyChanged(() => Name);
                }
            }
        }

        /// <summary>
        /// Sets an error under the key "RuleName" when the name is null, empty or whitespace such
        /// as "  ", and clears it otherwise.
        /// </summary>
        private void Validate()
        {
            if (string.IsNullOrWhiteSpace(Model.Name))
            {
                Messages.SetErrors("RuleName", Properties.Resources.ThemeManagerLayerNameEmpty);
            }
            else
            {
                Messages.ClearErrors("RuleName");
            }
        }

        /// <summary>
        /// True only when the symbology picker exists and its TocElements contain at least one
        /// TocElement.
        /// </summary>
        public bool ShowMapContent1Command
        {
            get { return SymbologyMapLayersVM != null && SymbologyMapLayersVM.TocElements.OfType<TocElement>().Any(); }
        }


        /// <summary>
        /// Same test for the labeling picker.
        /// </summary>
        public bool ShowMapContent2Command
        {
            get { return MapLayersForLabelingVM != null && MapLayersForLabelingVM.TocElements.OfType<TocElement>().Any(); }
        }

        #endregion

        #region COMMANDS

        /// <summary>
        /// Opens the symbology picker popup; picking a layer closes it again.
        /// </summary>
        public ICommand MapContent1Command
        {
            get
            {
                if (_showItemInfoCmd == null)
                {
                    _showItemInfoCmd = new RelayCommand(_ =>
                    {
                        IsMapContent1PopupOpen = true;
                    });
                };

                return _showItemInfoCmd;
            }
        }

        public ICommand MapContent2Command
        {
            get
            {
                if (_showItemInfo2Cmd == null)
                {
                    _showItemInfo2Cmd = new RelayCommand(_ =>
                    {
                        IsMapContent2PopupOpen = true;
                    });
                };

                return _showItemInfo2Cmd;
            }
        }

        /// <summary>
        /// Converts the parameter with Convert.ToBoolean: a null parameter gives false, the string
        /// "True" gives true, and a string that is not a boolean throws FormatException.
        /// </summary>
        public ICommand FinishCommand
        {
            get
            {
                if (_finishCommand == null)
                {
                    return _finishCommand = new RelayCommand(parameter => OnRequestClose(Convert.ToBoolean(parameter)));
                }
                return _finishCommand;
            }
        }

        /// <summary>
        /// Adds a Text field named by NameUtilities.GenerateNextName from the base "NewField" and
        /// the field names already in Model.RuleProperties.Fields. The new field is hooked for
        /// edits before it is added to FieldsViewModel.
        /// </summary>
        public ICommand AddFieldCommand
        {
            get
            {
                if (_addFieldCommand == null)
                {
                    return _addFieldCommand = new RelayCommand(parameter =>
                    {
                        var data = Model.RuleProperties.Fields.Select(f => f.FieldName);
                        var newName = NameUtilities.GenerateNextName(data, "NewField");

                        FieldViewModel newField = new FieldViewModel(new TMField { FieldName = newName, FieldType = XtFieldType.Text });
                        newField.PropertyChanged += CollectionItemOnPropertyChanged;

                        RulePropertiesViewModel.FieldsViewModel.Add(newField);
                    });
                }
                return _addFieldCommand;
            }
        }

        /// <summary>
        /// Can execute only while SelectedFields has items; execution asks for confirmation first.
        /// </summary>
        public ICommand DeleteFieldCommand
        {
            get { return _deleteFieldCommand ?? (_deleteFieldCommand = new RelayCommand(parameter => DeleteSelectedFields(), parameter => SelectedFields.Count > 0)); }
        }

        /// <summary>
        /// Deletion happens only inside the Yes action, so with no RequestYesNoMessage handler
        /// nothing is removed.
        /// </summary>
        private void DeleteSelectedFields()
        {
            if (SelectedFields == null || SelectedFields.Count <= 0)
                return;
            string message = Properties.Resources.ThemeManagerDeleteFieldsMsg;
            string caption = Properties.Resources.ThemeEditorTitle;

            Action<object> yesAction = p =>
            {
                // Iterates over a copy, so the loop is not affected if removing a field also
                // changes the selection collection.
                foreach (var item in SelectedFields.ToList())
                {
                    var selectedField = item as FieldViewModel;
                    if (selectedField != null)
                    {
                        RulePropertiesViewModel.FieldsViewModel.Remove(selectedField);
                        // Unhooked so a removed field no longer marks the theme applicable.
                        selectedField.PropertyChanged -= CollectionItemOnPropertyChanged;

                    }
                }
            };
            Action<object> noAction = p => { };
            OnRequestYesNoMessage(message, caption, yesAction, noAction, 1);
        }

        /// <summary>
        /// Builds a new label class with a generated default name, an empty expression and
        /// LabelFeature set to true, then passes it to the RequestAddLabelClass handler. The class
        /// is added to the list only when the handler returns true; without a handler the command
        /// does nothing.
        /// </summary>
        public ICommand AddLabelClassCommand
        {
            get
            {
                if (_addLabelClassCommand == null)
                {
                    return _addLabelClassCommand = new RelayCommand(parameter =>
                    {
                        if (_AddLabelClass == null)
                            return;

                        var existingLabelNames = ThemeMapBuilder.EnumerateAnnotationClasses(Model.LabelingData).Select(f => f.ClassName);
                        const string format = "LabelClass{0}";
                        // Default name from the format "LabelClass{0}" and the class names already
                        // in the labeling data.
                        var defaultName = NameUtilities.GenerateNextName(existingLabelNames, format);
                        var newLabelClassViewModel = new LabelClassViewModel(
                            new AnnotationClass { ClassName = defaultName, Expression = "", LabelFeature = true });
                        newLabelClassViewModel.PropertyChanged += CollectionItemOnPropertyChanged;
                        if (_AddLabelClass(LabelingDataViewModel.Model, newLabelClassViewModel.Model, true))
                        {
                            LabelingDataViewModel.LabelClassesViewModel.Add(newLabelClassViewModel);
                        }
                    });
                }
                return _addLabelClassCommand;
            }
        }


        /// <summary>
        /// Can execute only while SelectedLabelClasses has items; execution asks for confirmation
        /// first.
        /// </summary>
        public ICommand DeleteLabelClassCommand
        {
            get { return _deleteLabelClassCommand ?? (_deleteLabelClassCommand = new RelayCommand(parameter => DeleteSelecteLabelClasses(), parameter => SelectedLabelClasses.Count > 0)); }
        }

        /// <summary>
        /// Removes the selected label classes only inside the Yes action of the confirmation,
        /// iterating over a copy of the selection.
        /// </summary>
        private void DeleteSelecteLabelClasses()
        {
            if (SelectedLabelClasses == null || SelectedLabelClasses.Count <= 0)
                return;

            string message = Properties.Resources.ThemeManagerDeleteLabelClasses;
            string caption = Properties.Resources.ThemeEditorTitle;

            Action<object> yesAction = p =>
            {
                foreach (var item in SelectedLabelClasses.ToList())
                {
                    var selectedLabelClass = item as LabelClassViewModel;
                    if (selectedLabelClass != null)
                    {
                        LabelingDataViewModel.LabelClassesViewModel.Remove(selectedLabelClass);
                        selectedLabelClass.PropertyChanged -= CollectionItemOnPropertyChanged;

                    }
                }
            };

            Action<object> noAction = p => { };
            OnRequestYesNoMessage(message, caption, yesAction, noAction, 1);
        }

        /// <summary>
        /// The parameter must be a LabelClassViewModel that is in the list; its position is passed
        /// to the editor, e.g. the third class gives index 2. The list is then reloaded from the
        /// model so it reflects the editor's changes.
        /// </summary>
        public ICommand EditLabelSymbolCommand
        {
            get
            {
                if (_editLabelSymbolCommand == null)
                {
                    return _editLabelSymbolCommand = new RelayCommand(parameter =>
                    {
                        var selectedTag = parameter as LabelClassViewModel;

                        if (selectedTag != null)
                        {
                            if (_EditLabelSymbol != null)
                            {
                                int index = LabelingDataViewModel.LabelClassesViewModel.IndexOf(selectedTag);

                                if (index != -1)
                                {
                                    _EditLabelSymbol(LabelingDataViewModel.Model, index);

                                    LabelingDataViewModel.UpdateLabelClasses(LabelingDataViewModel.Model);
                                }
                            }
                        }
                    });
                }
                return _editLabelSymbolCommand;
            }
        }

        /// <summary>
        /// Replaces the labeling data with the annotations of the layer picked in the labeling
        /// picker and sets DisplayAnnotation to whether data was produced. Unlike the picker's
        /// selection handler, it neither reloads LabelingDataViewModel nor closes the popup.
        /// </summary>
        public ICommand ImportLabelingCommand
        {
            get
            {
                if (_importLabelingCommand == null)
                {
                    return _importLabelingCommand = new RelayCommand(parameter =>
                    {
                        if (MapLayersForLabelingVM.SelectedElement == null) return;
                        Model.LabelingData = new LabelingData { Data = ThemeMapBuilder.SerializeLayerAnnotations(MapLayersForLabelingVM.SelectedElement.Value as XtFeatureLayer) };
                        Model.LabelingData.DisplayAnnotation = Model.LabelingData.Data != null;
                        ThemeApplicable.Instance.IsApplicable = true;
                    });
                }
                return _importLabelingCommand;
            }
        }

        /// <summary>
        /// Asks for a layer file and applies its renderer to the rule. Status 0 rebuilds and
        /// redraws the legend and marks the theme applicable; status 2 shows the invalid-shape-type
        /// message with the file path on a second line. Any other status is ignored.
        /// </summary>
        public ICommand ImportSymbologyFromLayerFile
        {
            get
            {
                if (_importSymbologyFromLayerFile == null)
                {
                    return _importSymbologyFromLayerFile = new RelayCommand(parameter =>
                                                                                {
                                                                                    string layerFileName =
                                                                                        OnRequestOpenFileDialog(
                                                                                            Properties.Resources
                                                                                                .
                                                                                                OpenFileDialogFilterLayerFiles
                                                                                            ,
                                                                                            Properties.Resources
                                                                                                .
                                                                                                OutputStorageControl_SaveButtonCaption);

                                                                                    if (!string.IsNullOrEmpty(layerFileName))
                                                                                    {
                                                                                        // Status code from applying the file's renderer;
                                                                                        // only 0 and 2 are handled below.
                                                                                        int status = ThemeMapBuilder.ApplyRendererFile(layerFileName, Model);
                                                                                        switch (status)
                                                                                        {

                                                                                            case 2:
                                                                                                OnRequestShowMessage(Properties.Resources.ThemeManagerLayerShapeTypeInvalid + Environment.NewLine + layerFileName, Properties.Resources.ThemeEditorTitle);
                                                                                                break;
                                                                                            case 0:
                                                                                                _legendInfo = ThemeMapBuilder.GetLegendInfo(Model);
                                                                                                LegendGroups = new ObservableCollection<XtLegendGroup>((_legendInfo != null && _legendInfo.LegendGroups != null) ? _legendInfo.LegendGroups : new ObservableCollection<XtLegendGroup>());

                                                                                                DrawLegendClases(ModelDispatcher);
                                                                                                ThemeApplicable.Instance.IsApplicable = true;
                                                                                                break;

                                                                                        }
                                                                                    }
                                                                                });
                }
                return _importSymbologyFromLayerFile;
            }
        }

        /// <summary>
        /// Runs the symbol editor through RequestUpdateRendererFromSelectedSymbol; the legend is
        /// rebuilt and redrawn only when the handler reports that the renderer changed.
        /// </summary>
        public ICommand SelectSymbolCommand
        {
            get
            {
                if (_selectSymbolCommand == null)
                {
                    return _selectSymbolCommand = new RelayCommand(parameter =>
                    {
                        if (_UpdateRendererFromSelectedSymbol != null)
                        {
                            if (_UpdateRendererFromSelectedSymbol(Model))
                            {
                                _legendInfo = ThemeMapBuilder.GetLegendInfo(Model);
                                LegendGroups = new ObservableCollection<XtLegendGroup>((_legendInfo != null && _legendInfo.LegendGroups != null) ? _legendInfo.LegendGroups : new ObservableCollection<XtLegendGroup>());

                                DrawLegendClases(ModelDispatcher);
                                ThemeApplicable.Instance.IsApplicable = true;
                            }
                        }
                    });
                }
                return _selectSymbolCommand;
            }
        }

        /// <summary>
        /// Runs the same steps as ImportSymbologyFromLayerFile: asks for a layer file, applies it
        /// as the rule's renderer and handles status codes 0 and 2 in the same way.
        /// </summary>
        public ICommand ImportLabelFromCatalogCommand
        {
            get
            {
                if (_importLabelFromCatalogCommand == null)
                {
                    return _importLabelFromCatalogCommand = new RelayCommand(parameter =>
                    {
                        string layerFileName =
                                OnRequestOpenFileDialog(
                                    Properties.Resources
                                        .
                                        OpenFileDialogFilterLayerFiles
                                    ,
                                    Properties.Resources
                                        .
                                        OutputStorageControl_SaveButtonCaption);

                        if (!string.IsNullOrEmpty(layerFileName))
                        {
                            int status = ThemeMapBuilder.ApplyRendererFile(layerFileName, Model);
                            switch (status)
                            {

                                case 2:
                                    OnRequestShowMessage(Properties.Resources.ThemeManagerLayerShapeTypeInvalid + Environment.NewLine + layerFileName, Properties.Resources.ThemeEditorTitle);
                                    break;
                                case 0:
                                    _legendInfo = ThemeMapBuilder.GetLegendInfo(Model);
                                    LegendGroups = new ObservableCollection<XtLegendGroup>((_legendInfo != null && _legendInfo.LegendGroups != null) ? _legendInfo.LegendGroups : new ObservableCollection<XtLegendGroup>());

                                    DrawLegendClases(ModelDispatcher);
                                    ThemeApplicable.Instance.IsApplicable = true;
                                    break;

                            }
                        }
                    });
                }
                return _importLabelFromCatalogCommand;
            }
        }

        #endregion

        #region Request methods

        /// <summary>
        /// Passes null for the message box's last two arguments.
        /// </summary>
        protected void OnRequestShowMessage(string messageText, string caption)
        {
            if (_ShowMessageBox != null)
            {
                _ShowMessageBox(messageText, caption, null, null);
            }
        }

        /// <summary>
        /// Returns the handler's path, or an empty string when no handler is attached.
        /// </summary>
        protected string OnRequestOpenFileDialog(string filter, string title)
        {
            return _OpenFileDialog != null ? _OpenFileDialog(filter, title) : string.Empty;
        }

        /// <summary>
        /// Copies the delegate to a local first so it cannot become null between the check and the
        /// call.
        /// </summary>
        protected virtual void OnRequestClose(bool? dialogResult)
        {
            EventHandler<bool?> handler = _RequestClose;
            if (handler != null)
                handler(this, dialogResult);
        }

        /// <summary>
        /// Does nothing when no handler is attached, so neither action runs.
        /// </summary>
        void OnRequestYesNoMessage(string message, string caption, Action<object> yesAction, Action<object> noAction, object parameter)
        {
            if (_YesNoMessageDialog != null)
            {
                _YesNoMessageDialog(message, caption, yesAction, noAction, parameter);
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Decides which layers the symbology picker shows. A node with sub-items is kept when any
        /// descendant passes, recursively; a leaf is kept only when it is a feature layer whose
        /// geometry matches the rule's. Example: a group holding a polygon layer passes while the
        /// rule's type is Polygon.
        /// </summary>
        private bool FilterLayer(IXtTocItem tocItem)
        {
            if (tocItem == null)
                return false;

            if (tocItem.HasSubItems)
                return tocItem.SubItems.Any(FilterLayer);

            if (tocItem is XtFeatureLayer)
                return IsGeometryTypesEquals(((XtFeatureLayer)tocItem).GeometryType, Model.RuleProperties.GeometryType);

            return false;
        }

        /// <summary>
        /// Like FilterLayer, but any feature layer passes whatever its geometry.
        /// </summary>
        private bool FilterLayer2(IXtTocItem tocItem)
        {
            if (tocItem == null)
                return false;

            if (tocItem.HasSubItems)
                return tocItem.SubItems.Any(FilterLayer2);

            return tocItem is XtFeatureLayer;
        }

        /// <summary>
        /// Maps the layer geometry enum to the rule's geometry enum; Polyline corresponds to Line,
        /// and values outside the five cases never match.
        /// </summary>
        private bool IsGeometryTypesEquals(XtGeometryType geomType1, GeometryType geomType2)
        {
            switch (geomType1)
            {
                case XtGeometryType.Point:
                    return geomType2 == GeometryType.Point;
                case XtGeometryType.Multipoint:
                    return geomType2 == GeometryType.Multipoint;
                case XtGeometryType.Polyline:
                    return geomType2 == GeometryType.Line;
                case XtGeometryType.Polygon:
                    return geomType2 == GeometryType.Polygon;
                case XtGeometryType.Multipatch:
                    return geomType2 == GeometryType.Multipatch;

                default:
                    return false;
            }
        }

        private static void ResetTocSelectedItem(XtTocControlVM tocViewModel)
        {
            if (tocViewModel != null)
                tocViewModel.SelectedItem = null;
        }

        #endregion

        #region ITreeModel members

        /// <summary>
        /// A rule is a leaf in the theme tree: it has no children.
        /// </summary>
        public System.Collections.IEnumerable GetChildren(object parent)
        {
            return null;
        }

        public bool HasChildren(object parent)
        {
            return false;
        }

        #endregion

        #region IDropTarget Members

        /// <summary>
        /// Accepts payloads stored under the RuleViewModel or GroupViewModel type name. Holding
        /// either Ctrl key gives Copy, otherwise Move; any other payload gives None.
        /// </summary>
        public DragDropEffects GetDropEffects(Common.DragAndDrop.IDraggedData dataObject)
        {
            object data;
            if ((dataObject.Values.TryGetValue(typeof(RuleViewModel).FullName, out data) ||
                  dataObject.Values.TryGetValue(typeof(GroupViewModel).FullName, out data)) &&
                 data != null)
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    return DragDropEffects.Copy;
                }

                return DragDropEffects.Move;
            }

            return DragDropEffects.None;
        }

        /// <summary>
        /// Places a clone of the dragged rule or group next to this rule in this rule's parent
        /// collection, above it or below it according to isAboveElement. With ControlDroping.Move
        /// the original is then removed from its own parent collection; otherwise it stays, giving
        /// a copy. The clone is always inserted before the original is removed, so a move within
        /// one collection leaves the clone next to this rule.
        /// </summary>
        public void Drop(Common.DragAndDrop.IDraggedData dataObject, Common.DragAndDrop.ControlDroping controlFlag, bool isAboveElement)
        {
            object data;
            if (!(dataObject.Values.TryGetValue(typeof(RuleViewModel).FullName, out data) ||
                  dataObject.Values.TryGetValue(typeof(GroupViewModel).FullName, out data)) ||
                  data == null)
            {
                return;
            }

            ThemeBaseLayer draggedRule = null;
            if (data is RuleViewModel)
                draggedRule = ((RuleViewModel)data).Model;
            else if (data is GroupViewModel)
                draggedRule = ((GroupViewModel)data).Model;

            // Dropping a rule onto itself is allowed only with ControlDroping.Control.
            if (draggedRule == null || (draggedRule == Model && controlFlag != Common.DragAndDrop.ControlDroping.Control))
                return;

            ThemeGroupLayer draggedRuleParent = null;
            // This lookup fills draggedRuleParent with the group that contains this rule, not the
            // group of the dragged layer.
            var draggedRuleParentCollection = ThemeViewModel.FindLayerParentCollection(Model, ParentTheme.Model, ref draggedRuleParent);
            // Refuses a drop when the dragged layer is the group holding this rule, which would
            // place the group inside itself.
            if (draggedRuleParentCollection == null || draggedRule == draggedRuleParent)
                return;

            var ruleIndex = draggedRuleParentCollection.IndexOf(Model);
            if (ruleIndex != -1)
            {
                ThemeBaseLayer dropRule = draggedRule.Clone();
                // Example: this rule at index 2 dropped below gives index 3; dropped above it
                // stays 2, pushing this rule down.
                if (!isAboveElement)
                    ++ruleIndex;

                draggedRuleParentCollection.Insert(ruleIndex, dropRule);

                // Cleared so the second lookup fills it for the dragged layer.
                draggedRuleParent = null;
                var dropRuleParentCollection = (controlFlag == Common.DragAndDrop.ControlDroping.Move) ?
                    ThemeViewModel.FindLayerParentCollection(draggedRule, ParentTheme.Model, ref draggedRuleParent) : null;
                if (dropRuleParentCollection != null)
                {
                    dropRuleParentCollection.Remove(draggedRule);
                }

                // Lets the parent theme update the tree for the inserted clone.
                ParentTheme.UpdateNewTocItem(dropRule);
            }
        }

        /// <summary>
        /// No drop menu name is offered.
        /// </summary>
        public string GetDropMenuName(Common.DragAndDrop.IDraggedData dataObject)
        {
            return string.Empty;
        }

        #endregion

        #region IDragSource Members

        /// <summary>
        /// A rule may always be dragged as a copy or a move; GetDropEffects on the target picks
        /// between them.
        /// </summary>
        public DragDropEffects GetDragEffects(object dataContext)
        {
            return
                DragDropEffects.Copy |
                DragDropEffects.Move;
        }

        /// <summary>
        /// The data context must be a TreeNode, otherwise the cast throws. Its Tag is stored under
        /// the RuleViewModel type name that GetDropEffects and Drop look up.
        /// </summary>
        public IDictionary<string, object> GetData(object dataContext)
        {
            return new Dictionary<string, object>
                       {
                           {
                               typeof(RuleViewModel).FullName,
                               ((TreeNode)dataContext).Tag as RuleViewModel
                           }
                       };
        }

        /// <summary>
        /// Assigning a new dispatcher starts a legend drawing run with it; assigning the same value
        /// does nothing. Later redraws after renderer changes use this value.
        /// </summary>
        public Dispatcher ModelDispatcher
        {
            get
            {
                return _dispatcher;
            }
            set
            {
                if (_dispatcher == value)
                    return;
                _dispatcher = value;
                DrawLegendClases(_dispatcher);
            }
        }

        #endregion
    }
}
