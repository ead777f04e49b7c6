/*
 * Edits one thematic map theme: a Theme model is wrapped and mirrored as a tree of GroupViewModel
 * and RuleViewModel items in LayersViewModel, commands change that tree, and the theme is written
 * back to XML. Most commands change Model.Layers or a group's Sublayers first, then call
 * UpdateNewTocItem, which rebuilds the tree from the model and selects the view model that now
 * wraps the changed layer. Unsaved state is the shared flag ThemeApplicable.Instance.IsApplicable:
 * edits set it true, ApplyCommand clears it, and every change to it is relayed as IsApplicable and
 * IsEnabledSave notifications. Dialogs and closing are raised as Request* events for the view, and
 * the selected rule's own requests are forwarded through the same events. FinishCommand and
 * ClosingCommand share _closingByFinishButton so that a close they start is not prompted a second
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ThematicMapper;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Besides the editor state, the class also serves as a tree model for the table of contents, a
    /// drop target, and the view model behind the tool's option button list.
    /// </summary>
    public class ThemeViewModel : DynamicViewModel<Theme>, IDisposable, INotifyPropertyChanged, ITreeModel, IXtButtonListOptionalVM, IDropTarget
    {
        /// <summary>
        /// Map taken from the document when the view model is created; only its layer scales are
        /// read here.
        /// </summary>
        private IXtMap _map;
        private IXtDocument _doc;
        private ICommand _addThemeCommand;
        private ICommand _editRuleCommand;
        private ICommand _addGroupCommand;
        private ICommand _deleteGroupCommand;
        private ICommand _moveDownCommand;
        private ICommand _moveUpCommand;
        private ICommand _finishCommand;
        private ICommand _closingCommand;
        private ICommand _applyCommand;
        private ICommand _copyCommand;
        private ICommand _pasteCommand;
        private bool _isDefaultTheme;
        /// <summary>
        /// Theme name as loaded; a read-only theme still carrying this name gets a generated
        /// save-as name when it is saved or closed.
        /// </summary>
        private string _startThemeName;
        private GroupViewModel _selectedGroup;
        private object _selectedTocElement;
        private RuleViewModel _selectedRule;
        private ObservableCollection<object> _selectedRules;
        private ObservableCollection<object> _selectedGroups;
        /// <summary>
        /// Holds a clone made by CopyCommand; PasteCommand clones it again, so one copy can be
        /// pasted many times.
        /// </summary>
        private ThemeBaseLayer _copyBufferLayer;
        private bool _isSelected;
        private XtSpatialReferenceControlVM _spatialReferenceVM;
        private XtThemeManagerVM _toolVM;
        /// <summary>
        /// Set just before this view model raises RequestClose, so ClosingCommand lets that close
        /// through without prompting; ClosingCommand resets it.
        /// </summary>
        private bool _closingByFinishButton;
        private XtButtonListOptionsVM _buttonListOptionsVM;
        private ThemeRootViewModel _themeRootViewModel;

        /// <summary>
        /// The argument is the dialog result: true to keep the theme, false to discard, as passed
        /// by FinishCommand and ClosingCommand.
        /// </summary>
        public event EventHandler<bool?> RequestClose;
        public event ShowMessageBox RequestShowMessage;
        public event ShowEditDialog RequestOpenRuleEditor;
        public event OpenFileDialog RequestOpenFileDialog;
        public event ShowYesNoMessageDialog RequestYesNoMessage;
        public event ShowYesNoCancelMessageDialog RequestYesNoCancelMessage;
        public event ShowYesNoMessageDialog RequestOkCancelMessage;
        public event AddLabelClass RequestAddLabelClass;
        public event EditLabelSymbol RequestEditLabelSymbol;
        public event UpdateRendererFromSelectedSymbol RequestUpdateRendererFromSelectedSymbol;

        /// <summary>
        /// Model.Layers must be non-null here: UpdateLayersVM only builds LayersViewModel when it
        /// is, and the CollectionChanged subscription below needs that collection.
        /// </summary>
        public ThemeViewModel(Theme theme, IXtDocument doc, bool isNew = false)
            : base(theme)
        {
            _buttonListOptionsVM = new XtButtonListOptionsVM(this);
            _doc = doc;
            _map = doc.FocusMap;

            _startThemeName = theme.Name;
            // The singleton's event holds a reference to this instance until Dispose removes the
            // handler.
            ThemeApplicable.Instance.PropertyChanged += ThemeApplicablePropertyChanged;
            // Builds LayersViewModel and ThemeRootViewModel from the model before anything
            // subscribes to them.
            UpdateLayersVM();
            _selectedRules = new ObservableCollection<object>();
            _selectedGroups = new ObservableCollection<object>();
            // Scale choices come from the document's focus map.
            ScaleDomainValues = MapThemeStorage.GetLayerScales(_map);

            LayersViewModel.CollectionChanged += LayersViewModelOnCollectionChanged;

            _toolVM  = new XtThemeManagerVM(XtSingleton<XtThematicMapperTool>.Instance, _doc);          
            // Assigning through the property subscribes to the control's changes and also sets the
            // shared applicable flag, so a freshly constructed editor starts out marked as having
            // changes to apply.
            SpatialReferenceVM = new XtSpatialReferenceControlVM(XtSingleton<XtThematicMapperTool>.Instance, _toolVM, new XtCoordinateSystemParameter(Name, "", XtParameterType.CustomType, XtParameterDirection.Input))
            {
                Watermark = Resources.ThemeManagerMapSpatialReference,
            };

           // Selects the theme root, which also clears SelectedRule and SelectedGroup; from here
           // on SelectedTocElement is never null, because its setter replaces null with this.
           SelectedTocElement = this;
           IsNew = isNew;
          
        }

        #region IDispose

        /// <summary>
        /// Removes every handler this view model attached to objects that outlive it: the spatial
        /// reference control, the selected rule, the layer collection and the singleton.
        /// </summary>
        public void Dispose()
        {
            if (_spatialReferenceVM != null)
            {
                _spatialReferenceVM.PropertyChanged -=_spatialReferenceVM_PropertyChanged;
            }
            // Only the current rule carries our handlers, since the SelectedRule setter removes
            // them from the previous one.
            if (_selectedRule != null)
            {
                _selectedRule.RequestShowMessage -= OnRequestShowMessage;
                _selectedRule.RequestYesNoMessage -= OnRequestYesNoMessage;
                _selectedRule.RequestOpenFileDialog -= OnRequestFileDialog;
                _selectedRule.RequestAddLabelClass -= OnRequestAddLabelClass;
                _selectedRule.RequestEditLabelSymbol -= OnRequestEditLabelSymbol;
                _selectedRule.RequestUpdateRendererFromSelectedSymbol -= OnRequestUpdateRendererFromSelectedSymbol;
            }  

            LayersViewModel.CollectionChanged -= LayersViewModelOnCollectionChanged;
            ThemeApplicable.Instance.PropertyChanged -= ThemeApplicablePropertyChanged;
        }
        #endregion

        #region Get/Set
        #region public ThemeRootViewModel ThemeRootViewModel
        public ThemeRootViewModel ThemeRootViewModel
        {
            get { return _themeRootViewModel; }
            set
            {
                if (value != _themeRootViewModel)
                {
                    _themeRootViewModel = value;
                    OnPropertyChanged(() => ThemeRootViewModel);
                }
            }
        }
        #endregion
        #region public ObservableCollection<object> LayersViewModel { get; set; }
        /// <summary>
        /// Top-level tree items, each a GroupViewModel or a RuleViewModel; UpdateLayersVM replaces
        /// the whole collection, while ReadAllDataFromXml refills it in place.
        /// </summary>
        public ObservableCollection<Object> LayersViewModel { get; set; }
        #endregion

        #region public ObservableCollection<RuleViewModel> RulesViewModel { get; set; }
        public ObservableCollection<RuleViewModel> RulesViewModel { get; set; }
        #endregion

        #region public ObservableCollection<GroupViewModel> GroupsViewModel { get; private set; }
        public ObservableCollection<GroupViewModel> GroupsViewModel { get; private set; }
        #endregion
       
        #region public XtSpatialReferenceControlVM SpatialReferenceVM
        /// <summary>
        /// Replacing the control moves the PropertyChanged handler from the old instance to the new
        /// one and marks the theme applicable.
        /// </summary>
        public XtSpatialReferenceControlVM SpatialReferenceVM
        {
            get { return _spatialReferenceVM; }
            set
            {
                if (value != _spatialReferenceVM)
                {
                    if (_spatialReferenceVM != null)
                    {
                        _spatialReferenceVM.PropertyChanged -= _spatialReferenceVM_PropertyChanged;
                    }
                    _spatialReferenceVM = value;
                    // The new value is dereferenced here, so assigning null is not supported.
                    _spatialReferenceVM.PropertyChanged += _spatialReferenceVM_PropertyChanged;
                    OnPropertyChanged(() => SpatialReferenceVM);
                    ThemeApplicable.Instance.IsApplicable = true;
                }
            }
        }
        /// <summary>
        /// Any property change on the control copies its spatial reference into the theme model and
        /// marks the theme as having changes to apply.
        /// </summary>
        void _spatialReferenceVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ThemeMapBuilder.SetThemeSpatialReference(Model, _spatialReferenceVM.SpatialReference);
            ThemeApplicable.Instance.IsApplicable = true;
        }
        #endregion

        #region public ObservableCollection<KeyValuePair<string, object>> ScaleDomainValues { get; private set; }
        public ObservableCollection<KeyValuePair<string, object>> ScaleDomainValues { get; private set; }
        #endregion

        #region public bool IsApplicable { get; private set; }
        /// <summary>
        /// The value lives on the shared ThemeApplicable singleton, so every editor reads the same
        /// flag.
        /// </summary>
        public bool IsApplicable
        {
            get { return ThemeApplicable.Instance.IsApplicable; }
            // The assigned value is ignored; the setter only raises IsApplicable and IsEnabledSave
            // notifications so bindings re-read the singleton.
            private set
            {
                OnPropertyChanged(() => IsApplicable);
                OnPropertyChanged(() => ((IXtButtonListOptionalVM)this).IsEnabledSave);
            }
        }
        #endregion

        #region public bool IsDefaultTheme { get; set; }
        public bool IsDefaultTheme
        {
            get { return _isDefaultTheme; }
            set
            {
                if (value != _isDefaultTheme)
                {
                    _isDefaultTheme = value;
                    OnPropertyChanged(() => IsDefaultTheme);
                }
            }
        }
        #endregion

        #region public string Name { get; set; }
        /// <summary>
        /// Reads and writes the model's name directly, with no copy kept in this view model.
        /// </summary>
        public string Name
        {
            get { return Model.Name; }
            set
            {
                // A real change marks the theme applicable and re-runs the empty-name check before
                // notifying.
                if (value != Model.Name)
                {
                    Model.Name = value;
                    ThemeApplicable.Instance.IsApplicable = true;

                    // A blank or whitespace-only name records an error under the key ThemeName,
                    // and Validate reports it; a valid name clears that key.
                    if (string.IsNullOrWhiteSpace(Model.Name))
                    {
                        Messages.SetErrors("ThemeName", new string[] { Resources.ThemeManagerThemeNameEmpty });
                    }
                    else
                    {
                        Messages.ClearErrors("ThemeName");
                    }
                    OnPropertyChanged(() => Name);
                }
            }
        }
        #endregion

        #region public string Description { get; set; }
        /// <summary>
        /// Writes straight to the model and marks the theme applicable; no validation is done.
        /// </summary>
        public string Description
        {
            get { return Model.Description; }
            set
            {
                if (value != Model.Description)
                {
                    Model.Description = value;
                    ThemeApplicable.Instance.IsApplicable = true;
                    OnPropertyChanged(() => Description);
                }
            }
        }
        #endregion
        #region public bool IsSelected { get; set; }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged(() => IsSelected);
                }
            }
        }
        #endregion
        #region public object SelectedTocElement { get; set; }
        /// <summary>
        /// Single entry point for tree selection; SelectedRule and SelectedGroup are derived from
        /// it and never set independently by the tree.
        /// </summary>
        public object SelectedTocElement
        {
            get { return _selectedTocElement; }
            set
            {
                if (value != _selectedTocElement)
                {
                    // Null falls back to the theme itself, so the root is selected whenever
                    // nothing else is.
                    _selectedTocElement = value ?? this;

                    // The as-casts leave at most one of SelectedRule and SelectedGroup non-null;
                    // selecting the theme root clears both. They use the incoming value, so
                    // passing null also clears both.
                    SelectedRule = value as RuleViewModel;
                    SelectedGroup = value as GroupViewModel;
                    OnPropertyChanged(() => SelectedTocElement);
                    // Screenshot availability depends on the selection, so its binding is
                    // refreshed too.
                    OnPropertyChanged(() => ((IXtButtonListOptionalVM)this).IsEnabledScreenshot);

                }
            }
        }
        #endregion
        #region public RuleViewModel SelectedRule { get; set; }
        /// <summary>
        /// Changing the rule moves the message, dialog and label request handlers from the old rule
        /// to the new one, so only the selected rule's requests reach this view model's events.
        /// </summary>
        public RuleViewModel SelectedRule
        {
            get { return _selectedRule; }
            set
            {
                if (value != _selectedRule)
                {
                    if (_selectedRule != null)
                    {
                        _selectedRule.RequestShowMessage -= OnRequestShowMessage;
                        _selectedRule.RequestYesNoMessage -= OnRequestYesNoMessage;
                        _selectedRule.RequestOpenFileDialog -= OnRequestFileDialog;
                        _selectedRule.RequestAddLabelClass -= OnRequestAddLabelClass;
                        _selectedRule.RequestEditLabelSymbol -= OnRequestEditLabelSymbol;
                        _selectedRule.RequestUpdateRendererFromSelectedSymbol -= OnRequestUpdateRendererFromSelectedSymbol;
                    }
                    _selectedRule = value;
                    if (_selectedRule != null)
                    {
                        _selectedRule.RequestShowMessage += OnRequestShowMessage;
                        _selectedRule.RequestYesNoMessage += OnRequestYesNoMessage;
                        _selectedRule.RequestOpenFileDialog += OnRequestFileDialog;
                        _selectedRule.RequestAddLabelClass += OnRequestAddLabelClass;
                        _selectedRule.RequestEditLabelSymbol += OnRequestEditLabelSymbol;
                        _selectedRule.RequestUpdateRendererFromSelectedSymbol += OnRequestUpdateRendererFromSelectedSymbol;
                    }
                    OnPropertyChanged(() => SelectedRule);
                }
            }
        }

        #endregion
        #region public GroupViewModel SelectedGroup { get; set; }
        public GroupViewModel SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                if (value != _selectedGroup)
                {
                    _selectedGroup = value;
                    OnPropertyChanged(() => SelectedGroup);
                }
            }
        }
        #endregion

        #region public ObservableCollection<object> SelectedRules { get; set; }
        /// <summary>
        /// Multi-selection holder for rules; ReadAllDataFromXml replaces the backing field
        /// directly, so no change notification is raised there.
        /// </summary>
        public ObservableCollection<object> SelectedRules
        {
            get { return _selectedRules; }
            set
            {
                if (_selectedRules != value)
                {   
                    _selectedRules = value;
                    OnPropertyChanged(() =>SelectedRules);
                }
            }
        }
        #endregion

        #region public ObservableCollection<object> SelectedGroups { get; set; }
        public ObservableCollection<object> SelectedGroups
        {
            get { return _selectedGroups; }
            set
            {
                if (_selectedGroups != value)
                {   
                    _selectedGroups = value;
                    OnPropertyChanged(() =>SelectedGroups);

                }
            }
        }
        #endregion
        #region public ThemeBaseLayer CopyBufferLayer { get; set; }
        /// <summary>
        /// Set by CopyCommand, read by PasteCommand; null means there is nothing to paste.
        /// </summary>
        public ThemeBaseLayer CopyBufferLayer
        {
            get { return _copyBufferLayer; }
            set
            {
                if (_copyBufferLayer != value)
                {   
                    _copyBufferLayer = value;
                    OnPropertyChanged(() =>CopyBufferLayer);
                }
            }
        }
        #endregion
        #region public XtButtonListOptionsVM ButtonListOptionsVM
        public XtButtonListOptionsVM ButtonListOptionsVM
        {
            get
            {
                return _buttonListOptionsVM;
            }
        }
        #endregion
        #region public bool IsNew { get; set; }
        /// <summary>
        /// Lets FinishCommand show its confirmation for an unsaved new theme even when nothing is
        /// marked applicable; ApplyCommand clears it after writing the file.
        /// </summary>
        public bool IsNew { get; set; }
        #endregion
        #endregion
        /// <summary>
        /// Reloads the theme from Model.Path and rebuilds the tree, discarding any unsaved edits
        /// held in the model.
        /// </summary>
        public void ReadAllDataFromXml()
        {
            // Fresh multi-selection collections, since items of the old tree no longer exist after
            // the reload.
            _selectedRules = new ObservableCollection<object>();
            _selectedGroups = new ObservableCollection<object>();
            // Model is replaced with the deserialized theme, so every later read uses the reloaded
            // object.
            Model = ReadThemeFromXml(Model.Path);
            _startThemeName = Model.Name;
            // The existing LayersViewModel instance is cleared and refilled rather than replaced,
            // so each change raises CollectionChanged on it.
            LayersViewModel.Clear();

            // Only ThemeGroupLayer and ThemeLayer entries get tree items; layers of any other type
            // are skipped here.
            foreach (ThemeBaseLayer layer in Model.Layers)
            {
                if (layer is ThemeGroupLayer)
                {
                    LayersViewModel.Add(new GroupViewModel(layer as ThemeGroupLayer, this));
                }
                else if (layer is ThemeLayer)
                {
                    LayersViewModel.Add(new RuleViewModel(layer as ThemeLayer, this));
                }

            }
            ThemeRootViewModel = new ThemeRootViewModel { this };
          
            // Assigning the spatial reference triggers the control's PropertyChanged, which writes
            // the value back into the model and marks the theme applicable.
            SpatialReferenceVM.SpatialReference = ThemeMapBuilder.GetThemeSpatialReference(Model);
        
        }



        #region public static Theme ReadThemeFromXml(string path)
        /// <summary>
        /// Deserializes a Theme from the XML file at path and stores that path on the result, so a
        /// later ApplyCommand writes back to the same file.
        /// </summary>
        public static Theme ReadThemeFromXml(string path)
        {
            Theme readThemeFromXml = null;
            TextReader textReader = null;
            try
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Theme));
                // FileMode.Open requires the file to exist; a missing file raises
                // FileNotFoundException, which reaches the caller.
                using (FileStream fileStream = new FileStream(path, FileMode.Open))
                {
                    textReader = new StreamReader(fileStream);
                    readThemeFromXml = (Theme)serializer.Deserialize(textReader);
                    // The file path is set after deserialization, so it is never taken from the
                    // XML content.
                    readThemeFromXml.Path = path;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The reader is closed on both success and failure.
                if (textReader != null) { textReader.Close(); }
            }

            return readThemeFromXml;
        }
        #endregion

        #region public virtual bool FilterLayer(IXtLayer layer)
        /// <summary>
        /// A layer passes when it is a feature layer, or when it has sublayers and at least one of
        /// them passes, checked recursively. Example: a group containing only a group that holds
        /// one feature layer passes; a group containing no feature layer at any depth does not.
        /// </summary>
        public virtual bool FilterLayer(IXtLayer layer)
        {
            if (layer == null) return false;

            // A layer with sublayers is judged only by its children, never by its own type.
            return layer.HasSubLayers ? layer.SubLayers.Any(FilterLayer) : layer is XtFeatureLayer;
        }
        #endregion
        #region public void UpdateLayersVM()
        /// <summary>
        /// Rebuilds the tree from Model.Layers, creating new view model instances, so any item
        /// references held from before become stale.
        /// </summary>
        public void UpdateLayersVM()
        {
            // If the model has no layer list, LayersViewModel is left as it was.
            if (Model.Layers != null)
            {
                // Each group becomes a GroupViewModel; every other child is wrapped as a
                // RuleViewModel.
                LayersViewModel = new ObservableCollection<object>(Model.Layers.Select(child =>
                    (child is ThemeGroupLayer) ?
                      (object)new GroupViewModel(child as ThemeGroupLayer, this) :
                      new RuleViewModel(child as ThemeLayer, this)));
            }
            // The root is recreated as a collection holding this view model as its only item, so
            // the tree control starts from the theme node.
            ThemeRootViewModel = new ThemeRootViewModel { this };
        }
        #endregion
        #region public void UpdateNewTocItem(ThemeBaseLayer layer)
        /// <summary>
        /// Runs after a model change: rebuilds the tree, then selects the new view model that wraps
        /// layer, found by reference to the model object.
        /// </summary>
        public void UpdateNewTocItem(ThemeBaseLayer layer)
        {

            // Null means the command changed nothing, so no rebuild and no change to the
            // applicable flag happen.
            if (layer == null) { return; }
            UpdateLayersVM();
            // Selection has to follow the rebuild, because the items from before the rebuild are
            // no longer in the tree.
            SelectedTocElement = FindTocItem(layer, LayersViewModel);
            ThemeApplicable.Instance.IsApplicable = true;
        }
        #endregion

        #region public ICommand AddRuleCommand { get; set; }
        /// <summary>
        /// Adds a new rule either at the top level (parameter null or the theme itself) or inside
        /// the group passed as parameter; any other parameter adds nothing.
        /// </summary>
        public ICommand AddRuleCommand
        {
            get
            {
                // The command is created on first access and reused on every later access.
                return _addThemeCommand ?? (_addThemeCommand = new RelayCommand(parameter =>
                {

                    ThemeBaseLayer addedLayer = null;
                    if (parameter == null || parameter as ThemeViewModel != null)
                    {

                        // Only rule names at the same level are passed to GenerateNextName, with
                        // the base name Rule, so group names and rules in other groups do not
                        // affect the result.
                        var otherName =
                            LayersViewModel.Where(child => child is RuleViewModel)
                                           .Select(childGroup => ((RuleViewModel)childGroup).Model.Name);
                        addedLayer = new ThemeLayer { Name = NameUtilities.GenerateNextName(otherName, "Rule") };
                        Model.Layers.Add(addedLayer);
                    }
                    else
                    {
                        // The rule goes into the group's model Sublayers; the group's ChildLayers
                        // are refreshed by the rebuild in UpdateNewTocItem.
                        if (parameter is GroupViewModel)
                        {

                            var otherName =
                                (parameter as GroupViewModel).ChildLayers.Where(child => child is RuleViewModel)
                                               .Select(childGroup => ((RuleViewModel)childGroup).Model.Name);

                            addedLayer = new ThemeLayer { Name = NameUtilities.GenerateNextName(otherName, "Rule") };
                            (parameter as GroupViewModel).Model.Sublayers.Add(addedLayer);
                        }
                    }
                    // addedLayer is still null when the parameter was neither the theme nor a
                    // group, and UpdateNewTocItem then returns without doing anything.
                    UpdateNewTocItem(addedLayer);
                }));
            }
        }
        #endregion
        #region public ICommand AddGroupCommand { get; set; }
        /// <summary>
        /// Same scheme as AddRuleCommand but for groups: the name is chosen against sibling group
        /// names with the base Group, and the group is added at the top level or inside the given
        /// group.
        /// </summary>
        public ICommand AddGroupCommand
        {
            get
            {
                return _addGroupCommand ?? (_addGroupCommand = new RelayCommand(parameter =>
                {
                    ThemeGroupLayer group = null;
                    if (parameter == null || parameter as ThemeViewModel != null)
                    {
                        var otherName =
                            LayersViewModel.Where(child => child is GroupViewModel)
                                           .Select(childGroup => ((GroupViewModel)childGroup).Model.Name);
                        group = new ThemeGroupLayer { Name = NameUtilities.GenerateNextName(otherName, "Group") };
                        Model.Layers.Add(group);
                    }
                    else
                    {
                        if (parameter is GroupViewModel)
                        {
                            var otherName =
                                (parameter as GroupViewModel).ChildLayers.Where(child => child is GroupViewModel)
                                               .Select(childGroup => ((GroupViewModel)childGroup).Model.Name);
                            group = new ThemeGroupLayer { Name = NameUtilities.GenerateNextName(otherName, "Group") };
                            (parameter as GroupViewModel).Model.Sublayers.Add(group);
                        }
                    }
                    UpdateNewTocItem(group);
                }));
            }
        }
        #endregion


        #region public ICommand MoveUpCommand { get; set; }
        /// <summary>
        /// Moves a rule or group one place earlier within the collection that holds it; the
        /// parameter must be a RuleViewModel or a GroupViewModel.
        /// </summary>
        public ICommand MoveUpCommand
        {
            get
            {
                return _moveUpCommand ?? (_moveUpCommand = new RelayCommand(parameter =>
                {

                    // The usage counter is incremented before any check, so it counts attempts
                    // even when nothing moves.
                    StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ThemeEditorMove, 1);

                    var rule = parameter as RuleViewModel;
                    var themeBaseLayer = (rule != null) ? rule.Model : ((GroupViewModel)parameter).Model;
                    // Searches the whole theme, so items nested at any depth can be moved within
                    // their own parent.
                    var collection = FindLayerParentCollection(themeBaseLayer);

                    if (collection == null) { return; }
                    var index = collection.IndexOf(themeBaseLayer);
                    // The first item stays where it is. Example: in [A, B, C], moving C (index 2)
                    // calls Move(2, 1) and gives [A, C, B].
                    if (index > 0)
                    {
                        collection.Move(index, index - 1);
                    }

                    // Rebuilds and reselects the moved item, so the selection stays on it after
                    // the move.
                    UpdateNewTocItem(themeBaseLayer);

                }));
            }
        }
        #endregion
        #region public ICommand MoveDownCommand { get; set; }
        /// <summary>
        /// Mirror of MoveUpCommand: moves one place later within the parent collection, and the
        /// last item stays put.
        /// </summary>
        public ICommand MoveDownCommand
        {
            get
            {
                return _moveDownCommand ?? (_moveDownCommand = new RelayCommand(parameter =>
                {

                    StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ThemeEditorMove, 1);

                    var rule = parameter as RuleViewModel;
                    var themeBaseLayer = (rule != null) ? rule.Model : ((GroupViewModel)parameter).Model;
                    var collection = FindLayerParentCollection(themeBaseLayer);

                    if (collection == null) { return; }
                    var index = collection.IndexOf(themeBaseLayer);
                    // Example: in [A, B, C], moving A (index 0) calls Move(0, 1) and gives [B, A,
                    // C]; moving C (index 2) fails the Count - 1 test and nothing moves.
                    if (index != -1 && index < (collection.Count - 1))
                    {
                        collection.Move(index, index + 1);
                    }

                    UpdateNewTocItem(themeBaseLayer);

                }));
            }
        }
        #endregion


        #region public ICommand EditRuleCommand { get; set; }
        /// <summary>
        /// Asks the view to open the rule editor for the given rule; a parameter that is not a
        /// RuleViewModel is passed on as null.
        /// </summary>
        public ICommand EditRuleCommand
        {
            get
            {
                return _editRuleCommand ?? (_editRuleCommand = new RelayCommand(parameter =>
                {
                    var rule = parameter as RuleViewModel;
                    if (RequestOpenRuleEditor != null)
                    {
                        RequestOpenRuleEditor(rule);
                    }
                }));
            }

        }
        #endregion
        #region public ICommand DeleteCommand { get; set; }
        /// <summary>
        /// Deletes every tree node in the parameter after a yes/no confirmation; it can only run
        /// when the parameter is a non-empty sequence.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return _deleteGroupCommand ?? (_deleteGroupCommand = new RelayCommand(parameter =>
                {
                    StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ThemeEditorDelete, 1);
                    // Each element must be a TreeNode whose Tag is the GroupViewModel or
                    // RuleViewModel to delete.
                    var treeNodes = parameter as IEnumerable<object>;
                    Action<object> yes = a =>
                    {
                        // The index advances only when a delete fails. After a successful delete
                        // the same index is tried again: if the sequence has shrunk it now holds
                        // the next node, and if not, the node that was just removed is no longer
                        // found, so DeleteLayer returns false and the index moves on.
                        for (int i = 0; i < treeNodes.Count();)
                        {
                            var nodes = treeNodes.ElementAt(i);
                            if (!DeleteLayer(((TreeNode)nodes).Tag))
                            {
                                i++;
                            }
                        }
                    };
                    Action<object> no = p => { };

                    // Nothing is deleted until the view calls the yes action; the no action does
                    // nothing.
                    OnRequestYesNoMessage(Resources.ThemeManagerDeleteItems, Resources.ThemeEditorTitle, yes, no, 1);
                }
                ,
                parameter => parameter is IEnumerable<object> && ((IEnumerable<object>)parameter).Count() > 0
                ));
            }
        }

        #endregion
        #region public ICommand CopyCommand { get; set; }
        /// <summary>
        /// Copies a clone of the given group or rule into CopyBufferLayer, so later edits to the
        /// original do not change the copy. Any other non-null parameter clears the buffer.
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {

                return _copyCommand ?? (_copyCommand = new RelayCommand(parameter =>
                {
                    StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ThemeEditorCopy, 1);
                    if (parameter == null) { return; }

                    CopyBufferLayer = parameter is GroupViewModel
                                          ? ((GroupViewModel)parameter).Model.Clone()
                                          : (parameter is RuleViewModel)
                                                ? ((RuleViewModel)parameter).Model.Clone()
                                                : null;
                }));
            }
        }

        #endregion
        #region public ICommand PasteCommand { get; set; }
        /// <summary>
        /// Inserts a fresh clone of CopyBufferLayer at the place given by the parameter: the top
        /// level for null or the theme, the end of a group for a GroupViewModel, or the end of a
        /// rule's parent collection for a RuleViewModel.
        /// </summary>
        public ICommand PasteCommand
        {
            get
            {
                return _pasteCommand ?? (_pasteCommand = new RelayCommand(parameter =>
                {
                    StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.ThemeEditorPaste, 1);

                    if (CopyBufferLayer == null) { return; }
                    // Cloning on every paste means repeated pastes insert separate objects rather
                    // than the same instance twice.
                    ThemeBaseLayer layer = CopyBufferLayer.Clone();

                    // At the top level and in a group, a tree item is added alongside the model
                    // change, and UpdateNewTocItem then rebuilds the tree from the model anyway.
                    if (parameter == null || parameter as ThemeViewModel != null)
                    {

                        if (layer is ThemeLayer)
                        {
                            LayersViewModel.Add(new RuleViewModel(layer as ThemeLayer, this));
                        }
                        else if (CopyBufferLayer is ThemeGroupLayer)
                        {
                            LayersViewModel.Add(new GroupViewModel(layer as ThemeGroupLayer, this));
                        }
                        Model.Layers.Add(layer);
                    }
                    else
                    {
                        if (parameter is GroupViewModel)
                        {
                            ((GroupViewModel)parameter).Model.Sublayers.Add(layer);
                            if (layer is ThemeGroupLayer)
                            {
                                ((GroupViewModel)parameter).ChildLayers.Add(new GroupViewModel(layer as ThemeGroupLayer, this));
                            }
                            else
                            {
                                ((GroupViewModel)parameter).ChildLayers.Add(new RuleViewModel(layer as ThemeLayer, this));
                            }

                        }
                        else if (parameter is RuleViewModel)
                        {

                            // The pasted layer is appended at the end of the rule's parent
                            // collection, not directly after the rule.
                            var rVM = parameter as RuleViewModel;
                            var collection = FindLayerParentCollection(rVM.Model);
                            if (collection == null)
                            {
                                return;
                            }
                            // Only the model is changed in this branch; the tree item is created
                            // by the rebuild that follows.
                            collection.Add(layer);
                        }

                    }
                    // When the parameter matched no branch, nothing was added; the rebuild then
                    // finds no item and the selection falls back to the theme root.
                    UpdateNewTocItem(layer);
                }));
            }
        }
        #endregion

        #region public ICommand FinishCommand { get; set; }
        /// <summary>
        /// Handles the dialog's finish buttons. The parameter is converted to a boolean: true
        /// finishes and keeps the theme, false closes without keeping it. Validation errors block
        /// only a true finish.
        /// </summary>
        public ICommand FinishCommand
        {
            get
            {
                return _finishCommand ?? (_finishCommand = new RelayCommand(parameter =>
                {
                    var isFinished = System.Convert.ToBoolean(parameter);
                    // Non-empty when the theme, the first rule with errors or the first group with
                    // errors has messages; see Validate.
                    string warnings = Validate();
                    if (string.IsNullOrEmpty(warnings) || !isFinished)
                    {
                        var formName = Name;
                        // A read-only theme cannot be overwritten. If its name is unchanged, a new
                        // name is generated from the names of all stored themes with base Name +
                        // "_1", and the model path is pointed at that name's file.
                        if (Model.ReadOnly)
                        {
                            if (Name == _startThemeName)
                            {
                                formName = NameUtilities.GenerateNextName(ThemeMapBuilder.LoadThemes().Select(x => x.Name),
                                                                      Name + "_1");
                            }
                            Model.Path = MapThemeStorage.GetThemeFilePath(formName);
                            warnings += Resources.ThemeManagerSaveReadonly + " \"" + formName + "\".\n";
                        }
                        string msgWarnings = warnings;

                        // The spatial-reference warning is shown but never blocks finishing.
                        msgWarnings += string.IsNullOrEmpty(GetWarnings())
                                           ? string.Empty
                                           : System.Environment.NewLine + System.Environment.NewLine +
                                             Resources.ThemeManagerWarningText + GetWarnings();

                        // Confirmation is only asked for when finishing with something to report
                        // and there are changes to apply or the theme is new; otherwise the dialog
                        // closes at once with isFinished as its result.
                        if (!string.IsNullOrEmpty(msgWarnings) && (IsApplicable || IsNew) && isFinished)
                        {
                            OnRequestOkCancelMessage(msgWarnings, Resources.ThemeEditorTitle, p =>
                            {

                                if (formName != Name)
                                {
                                    Name = formName;
                                }

                                // The flag is set before the close is raised, so the
                                // ClosingCommand run by that close does not prompt again.
                                _closingByFinishButton = true;
                                OnRequestClose(true);
                            }, p => { }, this);
                        }
                        else
                        {
                            _closingByFinishButton = true;
                            OnRequestClose(isFinished);
                        }
                    }
                    else
                    {
                        // The validation errors are shown and the dialog stays open.
                        OnRequestShowMessage(warnings, Resources.XtWizard_Incomplete_Message);
                    }
                }));
            }
        }
        #endregion
        #region public ICommand ClosingCommand { get; set; }
        /// <summary>
        /// Handles a close started from outside this view model. The parameter must be the window's
        /// CancelEventArgs. With no changes to apply, or when the close came from this view model,
        /// it passes through; otherwise the user is asked Yes/No/Cancel.
        /// </summary>
        public ICommand ClosingCommand
        {
            get
            {
                return _closingCommand ?? (_closingCommand = new RelayCommand(parameter =>
                {
                    var e = parameter as System.ComponentModel.CancelEventArgs;
                    string msg;
                    // The flag is cleared here, so only the close directly after a finish is let
                    // through without a prompt.
                    if (_closingByFinishButton || !IsApplicable)
                    {

                        _closingByFinishButton = false;
                        e.Cancel = false;
                        return;
                    }
                    string save = Resources.ThemeManagerSaveThemeChanges;

                    string formName = Name;
                    // For a read-only theme, the prompt names the save-as theme that would be
                    // created, using the same naming rule as FinishCommand.
                    if (Model.ReadOnly)
                    {
                        if (Name == _startThemeName)
                        {
                            formName = NameUtilities.GenerateNextName(ThemeMapBuilder.LoadThemes().Select(x => x.Name),
                                                                      Name + "_1");
                        }
                        save += Environment.NewLine + Resources.ThemeManagerSaveReadonly +
                                " \"" + formName + "\".\n" + Environment.NewLine + Environment.NewLine;
                    }
                    msg = save + (string.IsNullOrEmpty(GetWarnings())
                              ? string.Empty
                              : Environment.NewLine + Environment.NewLine +
                                Resources.ThemeManagerWarningText + GetWarnings());
                    // This command writes nothing itself; Yes and No only report true or false
                    // through RequestClose, and Cancel does nothing.
                    OnRequestYesNoCancelMessage(msg, Resources.ThemeEditorTitle,
                        a =>
                        {
                            // Yes is refused while validation errors exist: they are shown and no
                            // close is raised.
                            string msgWarnings = Validate();
                            if (!string.IsNullOrEmpty(msgWarnings))
                            {
                                OnRequestShowMessage(msgWarnings, Resources.XtWizard_Incomplete_Message);
                                return;
                            }
                            // Only on Yes is the read-only theme renamed and pointed at its new
                            // file path.
                            if (Model.ReadOnly)
                            {
                                if (Name != formName)
                                {
                                    Name = formName;
                                }
                                Model.Path = MapThemeStorage.GetThemeFilePath(formName);
                            }

                            _closingByFinishButton = true;
                            OnRequestClose(true);
                        },
                        a =>
                        {
                            _closingByFinishButton = true;
                            OnRequestClose(false);
                        },
                        a => { }, this);
                }));
            }
        }
        #endregion
        #region public ICommand ApplyCommand { get; set; }

        /// <summary>
        /// Validates and saves the theme to its XML file; the toolbar Save command is mapped to
        /// this same command.
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                return _applyCommand ?? (_applyCommand = new RelayCommand(parameter =>
                {
                    StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, StatisticsPropertyType.AddThemeEditor, 1);

                    // Any validation error stops the save before anything is written.
                    string msgWarnings = Validate();
                    if (!string.IsNullOrEmpty(msgWarnings))
                    {
                        OnRequestShowMessage(msgWarnings, Resources.XtWizard_Incomplete_Message);
                        return;
                    }
                    // For a read-only theme the model is renamed and redirected to a new file, so
                    // the original file is left untouched.
                    string themeFormName = Name;
                    if (Model.ReadOnly)
                    {
                        if (Name == _startThemeName)
                        {
                            themeFormName = NameUtilities.GenerateNextName(ThemeMapBuilder.LoadThemes().Select(x => x.Name), Name + "_1");
                        }
                        // This assignment replaces the empty validation result with the read-only
                        // notice.
                        msgWarnings = Environment.NewLine + Resources.ThemeManagerSaveReadonly + " \"" + themeFormName + " \"";
                        // Only raises the IsApplicable and IsEnabledSave notifications; the shared
                        // flag itself is cleared further down.
                        IsApplicable = false;
                        if (themeFormName != Name)
                        {
                            Name = themeFormName;
                        }
                        // After the rename the path points at the save-as file, so the write below
                        // goes there.
                        Model.Path = MapThemeStorage.GetThemeFilePath(themeFormName);
                    }
                    // The missing spatial reference notice is added but does not block saving.
                    msgWarnings += string.IsNullOrEmpty(GetWarnings())
                                      ? string.Empty
                                      : Environment.NewLine + Environment.NewLine +
                                        Resources.ThemeManagerWarningText + GetWarnings();
                    if (!string.IsNullOrEmpty(msgWarnings))
                    {
                        OnRequestShowMessage(msgWarnings, Resources.ThemeEditorTitle);
                    }

                    // Cleared after the rename on purpose: the Name setter sets the flag to true,
                    // and clearing it earlier would leave the saved theme marked as having changes
                    // to apply.
                    ThemeApplicable.Instance.IsApplicable = false;
                    // A theme that has never been saved gets its path from its current name.
                    if (string.IsNullOrEmpty(Model.Path))
                    {
                        Model.Path = MapThemeStorage.GetThemeFilePath(Model.Name);
                    }

                    // StreamWriter creates the file or overwrites an existing one, and the whole
                    // model is serialized with XmlSerializer.
                    using (TextWriter textWriter = new StreamWriter(Model.Path))
                    {
                        var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Theme));
                        serializer.Serialize(textWriter, Model);
                        IsNew = false;

                    }
                }
                ));
            }
        }

        #endregion
        #region private object FindTocItem(ThemeBaseLayer layer, ObservableCollection<object> tocItems)
        /// <summary>
        /// Depth-first search for the tree item whose Model is layer, compared by reference;
        /// returns null when no item matches.
        /// </summary>
        private object FindTocItem(ThemeBaseLayer layer, ObservableCollection<object> tocItems)
        {
            object result = null;
            foreach (var tocItem in tocItems)
            {
                // A matching rule ends the search at once.
                if (tocItem is RuleViewModel && layer == ((RuleViewModel)tocItem).Model)
                {
                    result = tocItem;
                    break;
                }
                // Rules that do not match are skipped; only groups are descended into.
                if (!(tocItem is GroupViewModel)) continue;
                if (layer == ((GroupViewModel)tocItem).Model)
                {
                    result = tocItem; break;
                }
                // A group's own model is checked before its children, and the first match found in
                // any child ends the loop.
                result = FindTocItem(layer, ((GroupViewModel)tocItem).ChildLayers);
                if (result != null) break;
            }
            return result;
        }
        #endregion
        #region private ObservableCollection<ThemeBaseLayer> FindLayerParentCollection(ThemeBaseLayer themeLayer)
        /// <summary>
        /// Finds the model collection that directly contains themeLayer, searching the whole theme;
        /// the parent group found along the way is discarded.
        /// </summary>
        private ObservableCollection<ThemeBaseLayer> FindLayerParentCollection(ThemeBaseLayer themeLayer, ObservableCollection<ThemeBaseLayer> collection = null)
        {
            if (themeLayer == null) return null;

            ThemeGroupLayer group = null;
            return FindLayerParentCollection(themeLayer, Model,ref group, collection);
        }
        #endregion

        #region public static ObservableCollection<ThemeBaseLayer> FindLayerParentCollection(ThemeBaseLayer themeLayer, Theme theme, ref ThemeGroupLayer parentGroupLayer, ObservableCollection<ThemeBaseLayer> collection = null)
        /// <summary>
        /// Recursive search from collection, or from theme.Layers when collection is null, for the
        /// list that holds themeLayer by reference. Returns null when it is not found.
        /// parentGroupLayer is set to the innermost group that owns the returned list and stays
        /// unchanged when the layer is at the top level.
        /// </summary>
        public static ObservableCollection<ThemeBaseLayer> FindLayerParentCollection(ThemeBaseLayer themeLayer, Theme theme, ref ThemeGroupLayer parentGroupLayer, ObservableCollection<ThemeBaseLayer> collection = null)
        {
            var layers = (collection == null) ?  theme.Layers : collection;

            for (int i = 0; i < layers.Count; i++)
            {
                var layer = layers[i];
                // A direct hit returns the current list; the caller sets the parent group as the
                // recursion unwinds.
                if (layer == themeLayer)
                {
                    return layers;
                }
                ThemeGroupLayer group = layer as ThemeGroupLayer;
                if (group != null)
                {
                    // The local group is passed by ref, so deeper levels overwrite it with the
                    // innermost group. Example: with Top > G1 > G2 > rule, the level searching G1
                    // sets the top level's local to G2, and the caller receives G2.
                    ObservableCollection<ThemeBaseLayer> subRules = FindLayerParentCollection(themeLayer,theme, ref group, group.Sublayers);
                    if (subRules != null)
                    {
                        parentGroupLayer = group;
                        return subRules;
                    }
                }

            }
            // Reached when neither this list nor any group below it holds the layer.
            return null;
        }
        #endregion

        #region private bool DeleteLayer(object themeBaseLayer, GroupViewModel group = null)
        /// <summary>
        /// Removes the tree item themeBaseLayer, compared by reference, together with its model
        /// layer, searching the top level and then nested groups; returns true on the first
        /// removal.
        /// </summary>
        private bool DeleteLayer(object themeBaseLayer, GroupViewModel group = null)
        {
            if (themeBaseLayer == null) return false;

            var grouposcopy = group;

            // group selects the level to search: null means the top level, otherwise that group's
            // children.
            var groups = (grouposcopy == null) ? LayersViewModel : group.ChildLayers;

            // The loop runs backwards, so removing at index i does not shift items that have not
            // been checked yet.
            for (int i = groups.Count - 1; i >= 0; i--)
            {
                var layer = groups[i];
                if (layer == themeBaseLayer)
                {

                    // The model layer is taken from the view model, so the model list and the tree
                    // stay in step.
                    var rule = (layer is GroupViewModel) ? ((GroupViewModel)layer).Model : ((RuleViewModel)layer).Model;
                    var collection = (grouposcopy == null)
                                         ? Model.Layers
                                         : grouposcopy.Model.Sublayers;
                    // The model is removed from the list that matches the level searched:
                    // Model.Layers at the top level, the group's Sublayers inside a group.
                    collection.Remove(rule);
                    groups.RemoveAt(i);
                    return true;

                }
                if (layer is GroupViewModel)
                {
                    // Descends into each group that does not match, stopping as soon as a nested
                    // call removes the item.
                    if (DeleteLayer(themeBaseLayer, (GroupViewModel)layer)) return true;

                }

            }
            return false;
        }
        #endregion

        #region protected void OnRequestClose(bool? dialogResult)
        /// <summary>
        /// Raises RequestClose with this view model as sender; with no subscriber nothing happens.
        /// </summary>
        protected void OnRequestClose(bool? dialogResult)
        {
            var handler = RequestClose;
            if (handler != null)
            {
                handler(this, dialogResult);
            }

        }
        #endregion
        #region protected void OnRequestShowMessage(string messageText, string caption, Action<object> postSyncAction = null, object parameter = null)
        /// <summary>
        /// Only the text and caption are passed on; the handler receives null for both
        /// postSyncAction and parameter.
        /// </summary>
        protected void OnRequestShowMessage(string messageText, string caption, Action<object> postSyncAction = null, object parameter = null)
        {
            var handler = RequestShowMessage;
            if (handler != null)
            {
                handler(messageText, caption, null, null);
            }
        }
        #endregion
        #region private void OnRequestYesNoMessage(string message, string caption, Action<object> yesAction, Action<object> noAction, object parameter)
        /// <summary>
        /// The actions passed here run only if the view invokes them; with no subscriber the
        /// request is dropped and neither action runs.
        /// </summary>
        private void OnRequestYesNoMessage(string message, string caption, Action<object> yesAction, Action<object> noAction, object parameter)
        {
            var handler = RequestYesNoMessage;
            if (handler != null)
            {
                handler(message, caption, yesAction, noAction, parameter);
            }
        }
        #endregion
        #region private void OnRequestYesNoCancelMessage(string message, string caption, Action<object> yesAction, Action<object> noAction, Action<object> cancelAction, object parameter)
        private void OnRequestYesNoCancelMessage(string message, string caption, Action<object> yesAction, Action<object> noAction, Action<object> cancelAction, object parameter)
        {
            var handler = RequestYesNoCancelMessage;
            if (handler != null)
            {
                handler(message, caption, yesAction, noAction, cancelAction, parameter);
            }
        }
        #endregion
        #region private void OnRequestOkCancelMessage(string message, string caption, Action<object> okAction, Action<object> cancelAction, object parameter)
        private void OnRequestOkCancelMessage(string message, string caption, Action<object> okAction, Action<object> cancelAction, object parameter)
        {
            var handler = RequestOkCancelMessage;
            if (handler != null)
            {
                handler(message, caption, okAction, cancelAction, parameter);
            }
        }
        #endregion

        #region protected void OnRequestEditLabelSymbol(LabelingData labelingData, int index)
        protected void OnRequestEditLabelSymbol(LabelingData labelingData, int index)
        {
            var handler = RequestEditLabelSymbol;
            if (handler != null)
            {
                handler(labelingData, index);
            }
        }

        #endregion
        #region protected bool OnRequestUpdateRendererFromSelectedSymbol(ThemeLayer rule)
        /// <summary>
        /// Returns false when no handler is attached, so the rule treats the update as not done.
        /// </summary>
        protected bool OnRequestUpdateRendererFromSelectedSymbol(ThemeLayer rule)
        {
            var handler = RequestUpdateRendererFromSelectedSymbol;
            return (handler != null && handler(rule));
        }

        #endregion
        #region private bool OnRequestAddLabelClass(LabelingData labelingData, AnnotationClass annoClass, bool selectSymbol)
        /// <summary>
        /// False when no view handles the request.
        /// </summary>
        private bool OnRequestAddLabelClass(LabelingData labelingData, AnnotationClass annoClass, bool selectSymbol)
        {
            var handler = RequestAddLabelClass;
            return (handler != null && handler(labelingData, annoClass, selectSymbol));
        }
        #endregion
        #region protected string OnRequestFileDialog(string filter, string title)
        /// <summary>
        /// With no handler, an empty string is returned, which callers get as the result of a
        /// cancelled file choice.
        /// </summary>
        protected string OnRequestFileDialog(string filter, string title)
        {
            var handler = RequestOpenFileDialog;
            return (handler == null) ? string.Empty : handler(filter, title);
        }
        #endregion

        #region private void LayersViewModelOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        /// <summary>
        /// Any add, remove or move on the collection being watched marks the theme applicable and
        /// refreshes bindings to RulesViewModel.
        /// </summary>
        private void LayersViewModelOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            ThemeApplicable.Instance.IsApplicable = true;
            OnPropertyChanged(() => RulesViewModel);
        }
        #endregion
        #region private void ThemeApplicablePropertyChanged(object sender, PropertyChangedEventArgs e)
        /// <summary>
        /// Relays any change on the shared applicable flag to this view model's bindings, so the
        /// Save button follows the flag.
        /// </summary>
        private void ThemeApplicablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(() => IsApplicable);
            OnPropertyChanged(() => ((IXtButtonListOptionalVM)this).IsEnabledSave);
        }
        #endregion
        #region private string Validate()
        /// <summary>
        /// Builds one error text from the theme's own messages plus the messages of the first rule
        /// and the first group that have any, each block ending with a newline; empty means no
        /// errors. Example: a blank name and two faulty rules give the name error and the first
        /// rule's errors only.
        /// </summary>
        private string Validate()
        {
            string result = string.Empty;
            if (Messages.HasMessages())
            {
                result = string.Join(Environment.NewLine, Messages.GetErrors().Select(m => m.Message)) + Environment.NewLine;
            }

            // Goes through rules at every depth; the break reports only the first rule with
            // errors.
            foreach (var rule in GetLayersByType<RuleViewModel>(LayersViewModel))
            {
                if (rule.Messages.HasMessages())
                {
                    result += string.Join(Environment.NewLine, rule.Messages.GetErrors().Select(m => m.Message)) + Environment.NewLine;
                    break;
                }
            }
            // Groups at every depth are checked the same way, and again only the first group with
            // errors is reported.
            foreach (var group in GetLayersByType<GroupViewModel>(LayersViewModel))
            {
                if (group != null)
                {
                    if (group.Messages.HasMessages())
                    {
                        result += string.Join(Environment.NewLine, group.Messages.GetErrors().Select(m => m.Message)) + Environment.NewLine;
                        break;
                    }
                }
            }
            return result;
        }
        #endregion
        #region private string GetWarnings()
        /// <summary>
        /// Non-blocking warnings: a missing control, a missing spatial reference or an unknown
        /// spatial reference all produce the same notice; an empty string means none.
        /// </summary>
        private string GetWarnings()
        {
            string warnings = string.Empty;

            if (SpatialReferenceVM == null || SpatialReferenceVM.SpatialReference == null ||
                SpatialReferenceVM.SpatialReference is XtUnknownSpatialReference)
            {
                warnings += Resources.ThemeManagerSpatialRefEmpty;
            }

            return warnings;
        }
        #endregion
        #region private IEnumerable<T> GetLayersByType<T>(ObservableCollection<object> layers) where T : class
        /// <summary>
        /// Lazily walks the tree depth-first, yielding each item of type T and descending into
        /// every group, whether or not the group itself was yielded.
        /// </summary>
        private IEnumerable<T> GetLayersByType<T>(ObservableCollection<object> layers) where T : class
        {
            foreach (var layer in layers)
            {
                var t = layer as T;
                if (t != null)
                {
                    yield return t;
                }

                // Groups are descended into even when T is GroupViewModel, so nested groups are
                // yielded after their parent.
                var group = layer as GroupViewModel;
                if (group != null)
                {
                    foreach (var childLayer in GetLayersByType<T>(group.ChildLayers))
                    {
                        yield return childLayer;
                    }
                }
            }
        }
        #endregion

        #region Drag and Drop
        /// <summary>
        /// Tree model for the table of contents: null asks for the top level, a ThemeViewModel
        /// returns its own top level, and every other item has no children.
        /// </summary>
        public IEnumerable GetChildren(object parent)
        {
            if (parent == null) return LayersViewModel;
            // Groups return null here, so this model exposes only the top level.
            if (!(parent is ThemeViewModel)) return null;

            return ((ThemeViewModel)parent).LayersViewModel;
        }

        /// <summary>
        /// Counts through the sequence, so the answer is false for null and for an empty
        /// collection.
        /// </summary>
        public bool HasChildren(object parent)
        {
            var children = GetChildren(parent);
            return children != null && children.Cast<object>().Count() > 0;
        }

        /// <summary>
        /// Accepts only dragged data that holds a RuleViewModel or GroupViewModel under its full
        /// type name; holding Ctrl gives Copy, otherwise Move.
        /// </summary>
        public DragDropEffects GetDropEffects(IDraggedData dataObject)
        {
            object draggedObject;

            // The rule key is looked up first, so when both keys are present the rule wins.
            var isId = dataObject.Values.TryGetValue(typeof(RuleViewModel).FullName, out draggedObject);
            if (isId == false) isId = dataObject.Values.TryGetValue(typeof(GroupViewModel).FullName, out draggedObject);

            if (isId == false || draggedObject == null) return DragDropEffects.None;

            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                return DragDropEffects.Copy;
            }

            return DragDropEffects.Move;
        }

        /// <summary>
        /// Inserts a clone of the dragged rule or group at the top of the theme. When controlFlag
        /// is Top, the original is removed from its parent collection, which makes the drop a move.
        /// Then the tree is rebuilt.
        /// </summary>
        public void Drop(IDraggedData dataObject, ControlDroping controlFlag, bool isAboveElement)
        {

            object draggedObject;

            var isId = dataObject.Values.TryGetValue(typeof(RuleViewModel).FullName, out draggedObject);
            if (isId == false) isId = dataObject.Values.TryGetValue(typeof(GroupViewModel).FullName, out draggedObject);

            if (isId == false || draggedObject == null) return;

            ThemeBaseLayer rule = null;
            if (draggedObject is RuleViewModel)
            {
                rule = ((RuleViewModel)draggedObject).Model;
            }
            else if (draggedObject is GroupViewModel)
            {
                rule = ((GroupViewModel)draggedObject).Model;
            }
            if (rule == null) return;

            ThemeGroupLayer parentGroupLayer = null;

            // A clone is inserted rather than the original, so the layer is never in two lists at
            // once during the move.
            var cloneTheme = rule.Clone();
            Model.Layers.Insert(0, cloneTheme);

            // The search finds the original, not the clone, because the comparison is by
            // reference.
            ObservableCollection<ThemeBaseLayer> containerLayerOfListRule = (controlFlag == ControlDroping.Top)
                ? FindLayerParentCollection(rule, Model, ref parentGroupLayer)
                : null;

            if (containerLayerOfListRule != null)
            {
                containerLayerOfListRule.Remove(rule);
            }
            // The tree is rebuilt from the model without reselecting anything.
            UpdateLayersVM();
        }

        /// <summary>
        /// An empty name means the drop offers no menu text.
        /// </summary>
        public string GetDropMenuName(IDraggedData dataObject)
        {
            return string.Empty;
      
        }

        #endregion
        #region IXtButtonListVM

        #region string IXtButtonListOptionalVM.HelpName
        /// <summary>
        /// Help and the report are tied to the thematic mapper tool's name.
        /// </summary>
        string IXtButtonListOptionalVM.HelpName
        {
            get { return XtSingleton<XtThematicMapperTool>.Instance.Name; }
        }
        #endregion
        #region void IXtButtonListOptionalVM.ShowHelp()
        void IXtButtonListOptionalVM.ShowHelp()
        {
            // The tool name is mapped to an error code, which identifies the help topic.
            HelpService.Instance.ShowHelpTopicById(null, ErrorCodeMap2.GetErrorCode(((IXtButtonListOptionalVM)this).HelpName));
        }
        #endregion
        #region bool IXtButtonListOptionalVM.CanSave
        bool IXtButtonListOptionalVM.CanSave
        {
            get { return true; }
        }
        #endregion
        #region bool IXtButtonListOptionalVM.CanRunAsScript
        bool IXtButtonListOptionalVM.CanRunAsScript
        {
            get { return false; }
        }
        #endregion
        #region bool IXtButtonListOptionalVM.CanScreenshot
        bool IXtButtonListOptionalVM.CanScreenshot
        {
            get { return true; }
        }
        #endregion
        #region bool IXtButtonListOptionalVM.IsCustomizable
        bool IXtButtonListOptionalVM.IsCustomizable
        {
            get { return false; }
        }
        #endregion
        #region bool IXtButtonListOptionalVM.IsEnabledScreenshot
        /// <summary>
        /// True once the constructor has run, because SelectedTocElement falls back to the theme
        /// itself.
        /// </summary>
        bool IXtButtonListOptionalVM.IsEnabledScreenshot
        {
            get { return SelectedTocElement != null; }
        }
        #endregion
        #region bool IXtButtonListOptionalVM.IsEnabledSave
        /// <summary>
        /// Save is enabled only while the shared applicable flag is set.
        /// </summary>
        bool IXtButtonListOptionalVM.IsEnabledSave
        {
            get { return IsApplicable; }
        }
        #endregion

        public string VideoId
        {
            get { return "P-slMDJlrws"; }
        }

        /// <summary>
        /// Comes from the shared video link resources.
        /// </summary>
        public string VideoLink
        {
            get
            {
                return ToolVideoLinks.VideoLinkText127;
            }
        }
        #region ICommand IXtButtonListOptionalVM.SaveCommand { get; set; }
        /// <summary>
        /// Save from the button list runs ApplyCommand, with the same validation and XML write.
        /// </summary>
        ICommand IXtButtonListOptionalVM.SaveCommand
        {
            get { return ApplyCommand; }
        }
        #endregion
        #region XtToolParametersEventArgs IXtButtonListOptionalVM.PythonScriptParameters { get; set; }
        /// <summary>
        /// Null, consistent with CanRunAsScript being false.
        /// </summary>
        XtToolParametersEventArgs IXtButtonListOptionalVM.PythonScriptParameters
        {
            get { return null; }
        }
        #endregion
        #region XtComponentEventArgs IXtButtonListOptionalVM.ReportParameters
        /// <summary>
        /// A new argument object wrapping the thematic mapper tool is created on each read.
        /// </summary>
        XtComponentEventArgs IXtButtonListOptionalVM.ReportParameters
        {
            get { return new XtComponentEventArgs(XtSingleton<XtThematicMapperTool>.Instance); }
        }
        #endregion
        #region XtComponentEventArgs IXtButtonListOptionalVM.CustomTool
        XtComponentEventArgs IXtButtonListOptionalVM.CustomTool
        {
            // No custom tool is offered.
            get
            {
                return null;
            }
        }
        #endregion
        #endregion
    }
}
