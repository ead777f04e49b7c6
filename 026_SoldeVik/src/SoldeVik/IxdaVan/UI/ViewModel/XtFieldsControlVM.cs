/*
 * Backs a WPF field picker with three parts: a filtered, live-shaped view over field view models,
 * a separately ordered list of checked fields, and a two-way link to a tool parameter. Field view
 * models arrive through Initialize, and each one gets a weak IsSelected listener. That listener's
 * handler keeps the checked list in step and calls NotifyCheckedFieldsChanged, which raises
 * AreAllItemsChecked and SelectionChanged and then pushes values to the tool with
 * UpdateParameters. Parameter changes come back through OnParameterPropertyChanged, which rebuilds
 * the field list or re-applies the selected names. A shared counter, _monitorCounter, brackets
 * batch edits and SelectionChanged handlers so that notification and parameter-to-check syncing
 * stay off until the outer operation ends. Type, visibility, checked-only and text filters combine
 * in FilterImpl, and drag and drop reorders only the checked list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Statistics;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Implements IWeakEventListener so that field view models reach it only through
    /// PropertyChangedEventManager's weak subscription. Implements IDropTarget so the GongSolutions
    /// drag-drop handler sends drag-over and drop of checked fields here. IsMultiselect is fixed at
    /// construction and decides how FieldName and the checked list relate.
    /// </summary>
    public class XtFieldsControlVM : XtBaseControlVM, IWeakEventListener, IDropTarget
    {
        /// <summary>
        /// Property names used with OnPropertyChanging and OnPropertyChanged, read once in the
        /// static constructor from property-access lambdas through ReflectionUtils.GetPropertyName.
        /// ShowOnlyVisibleFields, ShowCaption and ShowSelectedFieldNameOnButton are raised with
        /// string literals instead and have no entry here.
        /// </summary>
        private static class PropertyNames
        {
            public static readonly string FieldName2;
            public static readonly string Enabled2;
            public static readonly string Label2;
            public static readonly string Tooltip2;
            public static readonly string Watermark2;
            public static readonly string ShowCheckedFields2;
            public static readonly string ShowNumericFields2;
            public static readonly string ShowDateFields2;
            public static readonly string ShowTextFields2;
            public static readonly string ShowOtherFields2;
            public static readonly string AreAllItemsChecked2;
            public static readonly string ShowNumericFilterButton2;
            public static readonly string ShowOtherFilterButton2;
            public static readonly string ShowTextFilterButton2;
            public static readonly string ShowDateFilterButton2;
            public static readonly string ShowSelectedOnlyFilterButton2;
            public static readonly string ShowAutoCompleteBox2;
            public static readonly string TextFilter2;

            static PropertyNames()
            {
                FieldName2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.FieldName);
                Enabled2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.Enabled);
                Label2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.Label);
                Tooltip2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.Tooltip);
                Watermark2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.Watermark);
                ShowCheckedFields2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.ShowCheckedFields);
                ShowNumericFields2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.ShowNumericFields);
                ShowDateFields2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.ShowDateFields);
                ShowTextFields2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.ShowTextFields);
                ShowOtherFields2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.ShowOtherFields);
                ShowNumericFilterButton2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.ShowNumericFilterButton);
                ShowOtherFilterButton2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.ShowOtherFilterButton);
                ShowTextFilterButton2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.ShowTextFilterButton);
                ShowDateFilterButton2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.ShowDateFilterButton);
                ShowSelectedOnlyFilterButton2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.ShowSelectedOnlyFilterButton);
                ShowAutoCompleteBox2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.ShowAutoCompleteBox);
                TextFilter2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.TextFilter);
                AreAllItemsChecked2 = ReflectionUtils.GetPropertyName((XtFieldsControlVM control) => control.AreAllItemsChecked);
            }
        }

        /// <summary>
        /// Raised from OnSelectionChanged whenever NotifyCheckedFieldsChanged runs with
        /// _monitorCounter at zero. Handlers run with the counter raised, so check changes they
        /// make update the checked list but are not announced again.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Groups field types per category filter button for the FieldTypes setter. FilterImpl's
        /// switch applies the same grouping, so a type added here also has to be added there to
        /// filter consistently. Any type not listed here counts as Other.
        /// </summary>
        private readonly Dictionary<FieldFilterType, HashSet<XtFieldType>> FieldTypesByCategory =
            new Dictionary<FieldFilterType, HashSet<XtFieldType>>
            {
                { FieldFilterType.Numeric, new HashSet<XtFieldType> { XtFieldType.Byte, XtFieldType.Double, XtFieldType.Int32, XtFieldType.Single } },
                { FieldFilterType.Text, new HashSet<XtFieldType> { XtFieldType.String } },
                { FieldFilterType.Date, new HashSet<XtFieldType> { XtFieldType.Date } },
            };

        /// <summary>
        /// Every field view model from the last Initialize, in source order; Fields is the filtered
        /// view over it.
        /// </summary>
        private readonly ObservableCollection<XtFieldViewModelSimple> _fields =
            new ObservableCollection<XtFieldViewModelSimple>();

        /// <summary>
        /// Rows highlighted in the list, which is distinct from checked. Nothing in this class adds
        /// to it; ToggleItemsImpl applies one check state to all of its rows.
        /// </summary>
        private readonly ObservableCollection<XtFieldViewModelSimple> _selectedFields =
            new ObservableCollection<XtFieldViewModelSimple>();

        /// <summary>
        /// Checked fields in user order. Initialize seeds it in source order, the IsSelected
        /// handler appends newly checked fields at the end, and drag and drop reorders it.
        /// CopyAllFieldsCmd and the single-select FieldName both read this order.
        /// </summary>
        private readonly ObservableCollection<XtFieldViewModelSimple> _checkedFields =
            new ObservableCollection<XtFieldViewModelSimple>();

        /// <summary>
        /// Bit flags read by FilterImpl; each Show* field setter flips one flag and refreshes the
        /// view.
        /// </summary>
        private FieldFilterType _filterType = FieldFilterType.All;
        /// <summary>
        /// Nesting depth of batch operations. While it is above zero, NotifyCheckedFieldsChanged
        /// does nothing and OnParameterPropertyChanged does not copy parameter selections into the
        /// checks. Every increment is paired with a decrement in a finally block.
        /// </summary>
        private int _monitorCounter;

        private bool _showNumericFilterButton = true;
        private bool _showTextFilterButton = true;
        private bool _showDateFilterButton = true;
        private bool _showOtherFilterButton = true;
        private bool _showSelectedOnlyFilterButton = true;
        private bool _showAutoCompleteBox = true;

        private bool _showCaption = true;
        private bool _enabled = true;

        /// <summary>
        /// Written to statistics as the cause of each IsSelected change when
        /// ChangedByStatisticsProperty is set; stays Keyboard unless reassigned.
        /// </summary>
        public FieldsChangedByType ChangingBy { get; set; } = FieldsChangedByType.Keyboard;

        private bool _showOnlyVisibleFilterButton = true;

        private string _textFilter;
        private string _textFilterWatermark;
        private string _textFilterDescription;

        private string _captionTextBlockLabel;
        private string _tooltip;

        private string _label;
        private string _watermark;

        private bool _showSelectedFieldNameOnButton;

        /// <summary>
        /// Builds the default collection view over _fields and installs FilterImpl on it. The
        /// statistics keys are chosen from the parameter's Name, so both stay null without a
        /// parameter. filterOids is kept for OnParameterPropertyChanged, which passes it to
        /// Initialize.
        /// </summary>
        public XtFieldsControlVM(IXtTool tool, XtBaseToolVM toolVM, bool supportMultiselect = true, IXtParameter parameter = null, bool filterOids = false) : base(tool, toolVM)
        {
            FilterOIDs = filterOids;
            _parameter = parameter;

            Fields = CollectionViewSource.GetDefaultView(_fields);

            // Live filtering on IsSelected makes the checked-only filter re-evaluate a row as soon
            // as its check changes, without a full Refresh; live sorting is switched on as well. A
            // view without live shaping relies on the explicit Refresh calls only.
            if (Fields is ICollectionViewLiveShaping liveShaping)
            {
                liveShaping.IsLiveSorting = true;
                liveShaping.IsLiveFiltering = true;
                liveShaping.LiveFilteringProperties.Add(XtFieldViewModelSimple.PropertyNames.IsSelectedPropertyName);
            }

            IsMultiselect = supportMultiselect;

            Fields.Filter = FilterImpl;

            InitializeChangedByStatisticsProperty();
            InitializeCopiedStatisticsProperty();
        }

        /// <summary>
        /// Statistics key set on every check change, with ChangingBy as the value; null means
        /// nothing is recorded.
        /// </summary>
        public StatisticsPropertyType? ChangedByStatisticsProperty { get; set; }

        /// <summary>
        /// Statistics key incremented by one each time CopyAllFieldsCmd runs; null means nothing is
        /// recorded.
        /// </summary>
        public StatisticsPropertyType? CopiedStatisticsProperty { get; set; }

        public bool FilterOIDs { get; }

        public IXtParameter Parameter
        {
            get
            {
                return _parameter;
            }
        }

        public ICollectionView Fields { get; private set; }

        /// <summary>
        /// Rows currently passing FilterImpl, enumerated from the view; the check-all, check-none,
        /// invert and AreAllItemsChecked setter act on these only.
        /// </summary>
        private IEnumerable<XtFieldViewModelSimple> VisibleFields
        {
            get
            {
                return Fields.OfType<XtFieldViewModelSimple>();
            }
        }

        /// <summary>
        /// Exposed as IList so the view can fill it with highlighted rows.
        /// </summary>
        public IList<XtFieldViewModelSimple> SelectedFields
        {
            get { return _selectedFields; }
        }

        /// <summary>
        /// Read-only access for callers; all changes go through the IsSelected handler, Initialize
        /// or MoveCheckedFields.
        /// </summary>
        public IList<XtFieldViewModelSimple> CheckedFields
        {
            get { return _checkedFields; }
        }

        /// <summary>
        /// Text in the field box. Setting goes through SetFieldName, which turns blanks into null,
        /// keeps the single-select check in step and revalidates.
        /// </summary>
        public string FieldName
        {
            get { return _fieldName; }
            set { SetFieldName(value); }
        }

        /// <summary>
        /// With a parameter, the getter copies the parameter's Enabled into _enabled on each read,
        /// so the parameter's value wins. The setter compares against that value and writes through
        /// to the parameter.
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (_parameter != null)
                {
                    _enabled = _parameter.Enabled;
                }
                return _enabled;
            }
            set
            {
                if (Enabled != value)
                {
                    OnPropertyChanging(PropertyNames.Enabled2);
                    _enabled = value;
                    if (_parameter != null)
                    {
                        _parameter.Enabled = value;
                    }
                    OnPropertyChanged(PropertyNames.Enabled2);
                }
            }
        }

        /// <summary>
        /// When empty, falls back to the parameter's DisplayName and caches it. Once it is cached,
        /// later DisplayName changes are not read until Label is set to null or empty again.
        /// </summary>
        public string Label
        {
            get
            {
                if (string.IsNullOrEmpty(_label) && _parameter != null)
                {
                    _label = _parameter.DisplayName;
                }
                return _label;
            }
            set
            {
                OnPropertyChanging(PropertyNames.Label2);
                _label = value;
                OnPropertyChanged(PropertyNames.Label2);
            }
        }

        /// <summary>
        /// Same lazy, cached fallback as Label, taken from the parameter's Description.
        /// </summary>
        public string Tooltip
        {
            get
            {
                if (string.IsNullOrEmpty(_tooltip) && _parameter != null)
                {
                    _tooltip = _parameter.Description;
                }
                return _tooltip;
            }
            set
            {
                OnPropertyChanging(PropertyNames.Tooltip2);
                _tooltip = value;
                OnPropertyChanged(PropertyNames.Tooltip2);
            }
        }

        /// <summary>
        /// Falls back to the parameter's Tooltip, or to the resource text when that tooltip is
        /// blank or there is no parameter. The fallback is cached in _watermark.
        /// </summary>
        public string Watermark
        {
            get
            {
                if (string.IsNullOrEmpty(_watermark))
                {
                    var tooltip = _parameter?.Tooltip;
                    _watermark = string.IsNullOrWhiteSpace(tooltip) ? Resources.XtFieldsControl_Watermark : tooltip;
                }
                return _watermark;
            }
            set
            {
                OnPropertyChanging(PropertyNames.Watermark2);
                _watermark = value;
                OnPropertyChanged(PropertyNames.Watermark2);
            }
        }

        /// <summary>
        /// Defaults to the multi- or single-select resource label depending on IsMultiselect. The
        /// setter only stores the value; setting null or empty brings the default back.
        /// </summary>
        public string CaptionTextBlockLabel
        {
            get
            {
                if (string.IsNullOrEmpty(_captionTextBlockLabel))
                {
                    return IsMultiselect ? Resources.XtFieldsControl_QuickLinks_Label : Resources.XtFieldsControl_QuickLinks_Label_Single;
                }
                return _captionTextBlockLabel;
            }
            set
            {
                _captionTextBlockLabel = value;
            }
        }


        /// <summary>
        /// Resource text until a non-empty value is set; the setter only stores the value and
        /// raises no change.
        /// </summary>
        public string TextFilterWatermark
        {
            get
            {
                if (string.IsNullOrEmpty(_textFilterWatermark))
                {
                    return Resources.XtFieldsControl_TextFilter_Watermark;
                }
                return _textFilterWatermark;
            }
            set
            {
                if (value == _textFilterWatermark)
                {
                    return;
                }
                _textFilterWatermark = value;
            }
        }

        /// <summary>
        /// Resource text until a non-empty value is set; same store-only setter as
        /// TextFilterWatermark.
        /// </summary>
        public string TextFilterDescription
        {
            get
            {
                if (string.IsNullOrEmpty(_textFilterDescription))
                {
                    return Resources.XtFieldsControl_TextFilter_Description;
                }
                return _textFilterDescription;
            }
            set
            {
                if (value == _textFilterDescription)
                {
                    return;
                }
                _textFilterDescription = value;
            }
        }

        /// <summary>
        /// Complete when there is no validation error and either the parameter has a value or it is
        /// an InputText parameter. An empty parameter of any other type is incomplete, and without
        /// a parameter the absence of an error is enough.
        /// </summary>
        public virtual bool Complete
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Error))
                {
                    if (_parameter != null && _parameter.IsEmpty)
                    {
                        return _parameter.ParamType == XtParameterType.InputText;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Optional. When null, there is no write-through of Enabled, no UpdateParameters call and
        /// no tool validation.
        /// </summary>
        protected readonly IXtParameter _parameter;

        public bool IsMultiselect { get; }

        /// <summary>
        /// Checked-only filter, stored as the Selected flag. Each Show*Fields setter raises its own
        /// change, refreshes the view, then raises AreAllItemsChecked, because that value is
        /// computed over the rows now in view.
        /// </summary>
        public bool ShowCheckedFields
        {
            get
            {
                return _filterType.HasFlag(FieldFilterType.Selected);
            }
            set
            {
                if (ShowCheckedFields == value)
                {
                    return;
                }
                OnPropertyChanging(PropertyNames.ShowCheckedFields2);
                if (value)
                {
                    _filterType |= FieldFilterType.Selected;
                }
                else
                {
                    _filterType &= ~FieldFilterType.Selected;
                }
                OnPropertyChanged(PropertyNames.ShowCheckedFields2);
                Fields.Refresh();
                OnPropertyChanged(PropertyNames.AreAllItemsChecked2);
            }
        }

        /// <summary>
        /// Hides rows whose IsVisible is false, using the Visible flag. Its toggle button is
        /// offered only when Initialize found hidden fields or no fields.
        /// </summary>
        public bool ShowOnlyVisibleFields
        {
            get
            {
                return _filterType.HasFlag(FieldFilterType.Visible);
            }
            set
            {
                if (ShowOnlyVisibleFields == value)
                {
                    return;
                }
                OnPropertyChanging("ShowOnlyVisibleFields");
                if (value)
                {
                    _filterType |= FieldFilterType.Visible;
                }
                else
                {
                    _filterType &= ~FieldFilterType.Visible;
                }
                OnPropertyChanged("ShowOnlyVisibleFields");
                Fields.Refresh();
                OnPropertyChanged("AreAllItemsChecked");
            }
        }

        /// <summary>
        /// Numeric covers Byte, Int32, Single and Double.
        /// </summary>
        public bool ShowNumericFields
        {
            get
            {
                return _filterType.HasFlag(FieldFilterType.Numeric);
            }
            set
            {
                if (ShowNumericFields == value)
                {
                    return;
                }
                OnPropertyChanging(PropertyNames.ShowNumericFields2);
                if (value)
                {
                    _filterType |= FieldFilterType.Numeric;
                }
                else
                {
                    _filterType &= ~FieldFilterType.Numeric;
                }
                OnPropertyChanged(PropertyNames.ShowNumericFields2);
                Fields.Refresh();
                OnPropertyChanged(PropertyNames.AreAllItemsChecked2);
            }
        }

        /// <summary>
        /// Date covers only XtFieldType.Date.
        /// </summary>
        public bool ShowDateFields
        {
            get
            {
                return _filterType.HasFlag(FieldFilterType.Date);
            }
            set
            {
                if (ShowDateFields == value)
                {
                    return;
                }
                OnPropertyChanging(PropertyNames.ShowDateFields2);
                if (value)
                {
                    _filterType |= FieldFilterType.Date;
                }
                else
                {
                    _filterType &= ~FieldFilterType.Date;
                }
                OnPropertyChanged(PropertyNames.ShowDateFields2);
                Fields.Refresh();
                OnPropertyChanged(PropertyNames.AreAllItemsChecked2);
            }
        }

        /// <summary>
        /// Text covers only XtFieldType.String.
        /// </summary>
        public bool ShowTextFields
        {
            get
            {
                return _filterType.HasFlag(FieldFilterType.Text);
            }
            set
            {
                if (ShowTextFields == value)
                {
                    return;
                }
                OnPropertyChanging(PropertyNames.ShowTextFields2);
                if (value)
                {
                    _filterType |= FieldFilterType.Text;
                }
                else
                {
                    _filterType &= ~FieldFilterType.Text;
                }
                OnPropertyChanged(PropertyNames.ShowTextFields2);
                Fields.Refresh();
                OnPropertyChanged(PropertyNames.AreAllItemsChecked2);
            }
        }

        /// <summary>
        /// Other covers every type outside FilterImpl's switch cases, ObjectId included when
        /// Initialize keeps it.
        /// </summary>
        public bool ShowOtherFields
        {
            get
            {
                return _filterType.HasFlag(FieldFilterType.Other);
            }
            set
            {
                if (ShowOtherFields == value)
                {
                    return;
                }
                OnPropertyChanging(PropertyNames.ShowOtherFields2);
                if (value)
                {
                    _filterType |= FieldFilterType.Other;
                }
                else
                {
                    _filterType &= ~FieldFilterType.Other;
                }
                OnPropertyChanged(PropertyNames.ShowOtherFields2);
                Fields.Refresh();
                OnPropertyChanged(PropertyNames.AreAllItemsChecked2);
            }
        }

        /// <summary>
        /// Button visibility, normally set by the FieldTypes setter; it does not change filtering
        /// itself.
        /// </summary>
        public bool ShowNumericFilterButton
        {
            get
            {
                return _showNumericFilterButton;
            }
            set
            {
                if (_showNumericFilterButton == value)
                {
                    return;
                }
                OnPropertyChanging(PropertyNames.ShowNumericFilterButton2);
                _showNumericFilterButton = value;
                OnPropertyChanged(PropertyNames.ShowNumericFilterButton2);
            }
        }

        /// <summary>
        /// Shown by the FieldTypes setter when the allowed types mix uncategorised types with
        /// categorised ones.
        /// </summary>
        public bool ShowOtherFilterButton
        {
            get
            {
                return _showOtherFilterButton;
            }
            set
            {
                if (_showOtherFilterButton == value)
                {
                    return;
                }
                OnPropertyChanging(PropertyNames.ShowOtherFilterButton2);
                _showOtherFilterButton = value;
                OnPropertyChanged(PropertyNames.ShowOtherFilterButton2);
            }
        }

        public bool ShowTextFilterButton
        {
            get
            {
                return _showTextFilterButton;
            }
            set
            {
                if (_showTextFilterButton == value)
                {
                    return;
                }
                OnPropertyChanging(PropertyNames.ShowTextFilterButton2);
                _showTextFilterButton = value;
                OnPropertyChanged(PropertyNames.ShowTextFilterButton2);
            }
        }

        public bool ShowDateFilterButton
        {
            get
            {
                return _showDateFilterButton;
            }
            set
            {
                if (_showDateFilterButton == value)
                {
                    return;
                }
                OnPropertyChanging(PropertyNames.ShowDateFilterButton2);
                _showDateFilterButton = value;
                OnPropertyChanged(PropertyNames.ShowDateFilterButton2);
            }
        }

        public bool ShowSelectedOnlyFilterButton
        {
            get { return _showSelectedOnlyFilterButton; }
            set
            {
                if (_showSelectedOnlyFilterButton == value)
                {
                    return;
                }
                OnPropertyChanging(PropertyNames.ShowSelectedOnlyFilterButton2);
                _showSelectedOnlyFilterButton = value;
                OnPropertyChanged(PropertyNames.ShowSelectedOnlyFilterButton2);
            }
        }

        /// <summary>
        /// Set by Initialize; uses the base SetProperty instead of the explicit changing/changed
        /// pair used elsewhere.
        /// </summary>
        public bool ShowOnlyVisibleFilterButton
        {
            get { return _showOnlyVisibleFilterButton; }
            set
            {
              SetProperty(ref _showOnlyVisibleFilterButton, value, "ShowOnlyVisibleFilterButton");
            }
        }

        public bool ShowAutoCompleteBox
        {
            get
            {
                return _showAutoCompleteBox;
            }
            set
            {
                if (value == _showAutoCompleteBox)
                {
                    return;
                }
                OnPropertyChanging(PropertyNames.ShowAutoCompleteBox2);
                _showAutoCompleteBox = value;
                OnPropertyChanged(PropertyNames.ShowAutoCompleteBox2);
            }
        }

        public bool ShowCaption
        {
            get
            {
                return _showCaption;
            }
            set
            {
                if (value == _showCaption)
                {
                    return;
                }
                OnPropertyChanging("ShowCaption");
                _showCaption = value;
                OnPropertyChanged("ShowCaption");
            }
        }

        public bool ShowSelectedFieldNameOnButton
        {
            get { return _showSelectedFieldNameOnButton; }
            set
            {
                if (value == _showSelectedFieldNameOnButton)
                {
                    return;
                }
                OnPropertyChanging("ShowSelectedFieldNameOnButton");
                _showSelectedFieldNameOnButton = value;
                OnPropertyChanged("ShowSelectedFieldNameOnButton");
            }
        }

        /// <summary>
        /// Restricts which field types FilterImpl lets through, where null means no restriction,
        /// and decides which category buttons make sense. A category button shows only when the
        /// allowed set has both types in that category and types outside it. For example, {Int32,
        /// Double, String} shows Numeric and Text, hides Date because no Date type is allowed, and
        /// hides Other because every type is categorised.
        /// </summary>
        public IEnumerable<XtFieldType> FieldTypes
        {
            get
            {
                return _fieldTypes;
            }
            set
            {
                // Copied into a HashSet, so FilterImpl's Contains is a hash lookup and the
                // caller's sequence is enumerated only once.
                _fieldTypes = value == null ? null : new HashSet<XtFieldType>(value);
                ShowNumericFilterButton = AnyButNotAll(_fieldTypes, _ => FieldTypesByCategory[FieldFilterType.Numeric].Contains(_));
                ShowTextFilterButton = AnyButNotAll(_fieldTypes, _ => FieldTypesByCategory[FieldFilterType.Text].Contains(_));
                ShowDateFilterButton = AnyButNotAll(_fieldTypes, _ => FieldTypesByCategory[FieldFilterType.Date].Contains(_));
                // Union of every categorised type; a type outside it counts as Other.
                var allTypes = new HashSet<XtFieldType>(FieldTypesByCategory.Values.SelectMany(_ => _));
                ShowOtherFilterButton = AnyButNotAll(_fieldTypes, _ => !allTypes.Contains(_));
                Fields.Refresh();
            }
        }

        private HashSet<XtFieldType> _fieldTypes;

        /// <summary>
        /// Gives every highlighted row one check state. Enabled only in multiselect with a
        /// non-empty view.
        /// </summary>
        public ICommand ToggleSelectedItemsCommand
        {
            get
            {
                return _toggleSelectedItemsCmd ?? (_toggleSelectedItemsCmd = new RelayCommand(
                    p => ToggleItemsImpl(p as XtFieldViewModelSimple),
                    p => CanToggleItems()));
            }
        }

        /// <summary>
        /// Puts the checked field names on the clipboard as Unicode text, joined with ", " in
        /// checked-list order, so drag-and-drop order is kept. SetDataObject is called with copy
        /// true, so the text stays on the clipboard after the application exits. Enabled only while
        /// something is checked.
        /// </summary>
        public ICommand CopyAllFieldsCmd
        {
            get
            {
                return _copyAllFieldsCmd ??
                       (_copyAllFieldsCmd = new RelayCommand(_ =>
                       {
                           var commandName = CopiedStatisticsProperty;
                           var tool = Tool;
                           if (commandName != null && tool != null)
                           {
                               global::IxdaVan.StatisticsRegistry.IncrementValue(tool.Name, commandName.Value, 1);
                           }
                           var dataObject = new System.Windows.DataObject();
                           dataObject.SetText(
                               System.Text.Encoding.Unicode.GetString(
                                   System.Text.Encoding.Convert(System.Text.Encoding.UTF8, System.Text.Encoding.Unicode, System.Text.Encoding.UTF8.GetBytes(string.Join(", ", _checkedFields.Select(x => x.Name))))),
                               System.Windows.TextDataFormat.UnicodeText);
                           System.Windows.Clipboard.SetDataObject(dataObject, true);
                       }, _ => _checkedFields.Any()));
            }
        }

        /// <summary>
        /// Turns a typed list into checks. For example, "Pop, area;Zip" splits on commas and
        /// semicolons into "Pop", " area" and "Zip", and each part is matched to a field name after
        /// trimming, ignoring case. Text without a separator splits into one part, so this command
        /// leaves it alone.
        /// </summary>
        public ICommand EnterTextFieldNamesCommand
        {
            get
            {
                return _enterTextFieldNamesCmd ?? (_enterTextFieldNamesCmd = new RelayCommand(a =>
                   {
                       string textWithCommas = FieldName;
                       List<string> splittedTextWithCommasAndColons = textWithCommas?.Split(new[] { ',', ';' }).ToList();
                       if (splittedTextWithCommasAndColons == null || splittedTextWithCommasAndColons.Count <= 1)
                       {
                           return;
                       }
                       // Raising the counter stops each per-field IsSelected change from notifying
                       // or pushing parameters. One notification follows in the finally block,
                       // once the counter is back down.
                       _monitorCounter++;
                       int checkedCount = 0;
                       var toReincert = new List<string>();
                       try
                       {
                           foreach (string fieldName in splittedTextWithCommasAndColons)
                           {
                               // In multiselect, each check runs the IsSelected handler, which
                               // clears FieldName. The loop is unaffected because it walks the
                               // list split beforehand.
                               var currentField = _fields.FirstOrDefault(_ => string.Equals(_.Name, fieldName.Trim(), StringComparison.OrdinalIgnoreCase));
                               if (currentField != null)
                               {
                                   currentField.IsSelected = true;
                                   ++checkedCount;
                               }
                               else
                               {
                                   // Unmatched parts are kept as typed, untrimmed, to be written
                                   // back into FieldName.
                                   toReincert.Add(fieldName);
                               }
                           }
                           if (checkedCount > 0)
                           {
                               Fields.Refresh();
                           }
                       }
                       finally
                       {
                           _monitorCounter--;
                           // When no part matched, nothing is notified and FieldName keeps the
                           // typed text. Otherwise, in multiselect the box is reset to the
                           // unmatched names, so "Pop, area;Zip" with no field Zip leaves "Zip".
                           // In single-select, FieldName keeps what the IsSelected handler set
                           // from the checked list.
                           if (checkedCount > 0)
                           {
                               NotifyCheckedFieldsChanged();
                               if (IsMultiselect)
                               {
                                   SetFieldName(string.Join(", ", toReincert));
                               }

                               // Raised even when SetFieldName found nothing to change, so
                               // bindings re-read the box text.
                               OnPropertyChanged(PropertyNames.FieldName2);
                           }
                       }
                   }));
            }
        }

        public ICommand ClearTextFilterCommand
        {
            get
            {
                // Setting null clears the filter; the TextFilter setter refreshes the view.
                return _clearTextFilterCmd ?? (_clearTextFilterCmd = new RelayCommand(_ => TextFilter = null));
            }
        }

        public ICommand CheckAllCommand
        {
            get
            {
                // Check all, check none and invert act on rows in view, and SetFieldsCheckedState
                // further skips rows whose IsVisible is false. All three are disabled in
                // single-select.
                return _checkAllCmd ?? (_checkAllCmd = new RelayCommand(
                    _ => SetFieldsCheckedState(VisibleFields, f => true),
                    _ => IsMultiselect));
            }
        }

        public ICommand CheckNoneCommand
        {
            get
            {
                return _checkNoneCmd ?? (_checkNoneCmd = new RelayCommand(
                    _ => SetFieldsCheckedState(VisibleFields, f => false),
                    _ => IsMultiselect));
            }
        }

        public ICommand InvertCheckedStateCommand
        {
            get
            {
                return _invertCheckedStateCmd ?? (_invertCheckedStateCmd = new RelayCommand(
                    _ => SetFieldsCheckedState(VisibleFields, f => !f.IsSelected),
                    _ => IsMultiselect));
            }
        }

        private ICommand _checkAllCmd;
        private ICommand _checkNoneCmd;
        private ICommand _copyAllFieldsCmd;
        private ICommand _clearTextFilterCmd;
        private ICommand _invertCheckedStateCmd;
        private ICommand _enterTextFieldNamesCmd;
        private ICommand _toggleSelectedItemsCmd;

        /// <summary>
        /// False in single-select and for an empty view. The current item is tested first as a
        /// quick exit before every row in view is scanned. The setter checks or unchecks all rows
        /// in view, so a header checkbox bound here acts like CheckAll or CheckNone.
        /// </summary>
        public bool AreAllItemsChecked
        {
            get
            {
                if (!IsMultiselect)
                {
                    return false;
                }
                if (Fields.IsEmpty)
                {
                    return false;
                }
                if (Fields.CurrentItem is XtFieldViewModelSimple current)
                {
                    if (!current.IsSelected)
                    {
                        return false;
                    }
                }
                return Fields.OfType<XtFieldViewModelSimple>().All(f => f.IsSelected);
            }
            set
            {
                SetFieldsCheckedState(VisibleFields, a => value);
            }
        }

        /// <summary>
        /// Trimmed on set and compared ignoring case, so "  Pop " is stored as "Pop" and a later
        /// "pop" changes nothing and skips the Refresh. FilterImpl also matches ignoring case, so
        /// the view result would be the same either way.
        /// </summary>
        public string TextFilter
        {
            get
            {
                return _textFilter;
            }
            set
            {
                if (value != null)
                {
                    value = value.Trim();
                }
                if (string.Equals(_textFilter, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                OnPropertyChanging(PropertyNames.TextFilter2);
                _textFilter = value;
                OnPropertyChanged(PropertyNames.TextFilter2);
                Fields.Refresh();
            }
        }

        /// <summary>
        /// Replaces the whole field list and rebuilds the checked list from each field's own
        /// IsSelected, in source order; with filterOID, ObjectId fields are left out. Existing
        /// checks are read directly rather than through the IsSelected handler, so no
        /// SelectionChanged or parameter update happens here. Afterwards one AreAllItemsChecked
        /// change is raised, then the OnInitialize hook runs.
        /// </summary>
        internal void Initialize(IEnumerable<IXtField> fields, bool filterOID = false)
        {
            bool hasHidden = false;
            _checkedFields.Clear();
            _fields.Clear();
            if (fields != null)
            {
                foreach (var field in fields)
                {
                    var vm = CreateFieldViewModel(field);
                    if (filterOID && field.Type == XtFieldType.ObjectId)
                    {
                        continue;
                    }
                    _fields.Add(vm);
                    if (!vm.IsVisible)
                    {
                        hasHidden = true;
                    }
                    if (vm.IsSelected)
                    {
                        _checkedFields.Add(vm);
                    }
                    WirePropertyChangedEvent(vm);
                }
            }

            // The only-visible button is offered when at least one field is hidden, and also when
            // there are no fields at all.
            ShowOnlyVisibleFilterButton = _fields.Count == 0 || hasHidden;

            OnPropertyChanged(PropertyNames.AreAllItemsChecked2);
            OnInitialize();
        }

        /// <summary>
        /// Checks exactly the named fields, ignoring case, and unchecks the rest; null unchecks
        /// everything. Only fields whose IsVisible is true are touched. The view is not refreshed
        /// here; where the view supports it, live filtering on IsSelected updates the checked-only
        /// filter.
        /// </summary>
        public void SetCheckedFields(IEnumerable<string> fieldNames)
        {
            SetFieldsCheckedState(_fields, a => fieldNames != null && fieldNames.Contains(a.Name, StringComparer.OrdinalIgnoreCase), false);
        }

        /// <summary>
        /// Blank or whitespace becomes null, and the change test is case-sensitive, so "pop"
        /// replacing "Pop" still counts as a change. In single-select, a name that no longer
        /// matches the checked field unchecks that field, which runs the IsSelected handler and
        /// removes it from the checked list. A notification follows either way. Validation runs
        /// last, so the message reflects the new text.
        /// </summary>
        protected void SetFieldName(string value)
        {
            string normalized = string.IsNullOrWhiteSpace(value) ? null : value;
            if (string.CompareOrdinal(_fieldName, normalized) == 0)
            {
                return;
            }
            OnPropertyChanging(PropertyNames.FieldName2);
            _fieldName = normalized;
            if (!IsMultiselect)
            {
                // Names are compared ignoring case here, and a null name also unchecks, so
                // clearing the box clears the single selection.
                if (_checkedFields.Count > 0 && (_fieldName == null || string.Compare(_fieldName, _checkedFields[0].Name, ignoreCase: true) != 0))
                {
                    _checkedFields[0].IsSelected = false;
                }
                NotifyCheckedFieldsChanged();
            }
            OnPropertyChanged(PropertyNames.FieldName2);
            Validate();
        }

        private string _fieldName;

        /// <summary>
        /// Hook for derived controls to supply their own view model; Initialize calls it once per
        /// incoming field.
        /// </summary>
        protected virtual XtFieldViewModelSimple CreateFieldViewModel(IXtField xtField)
        {
            return new XtFieldViewModelSimple(xtField);
        }

        /// <summary>
        /// PropertyChangedEventManager holds this listener weakly and filters to IsSelected, so
        /// ReceiveWeakEvent is called for that property only.
        /// </summary>
        protected virtual void WirePropertyChangedEvent(XtFieldViewModelSimple fieldViewModel)
        {
            PropertyChangedEventManager.AddListener(fieldViewModel, this, XtFieldViewModelSimple.PropertyNames.IsSelectedPropertyName);
        }

        /// <summary>
        /// Keeps _checkedFields in step with one field's IsSelected: a newly checked field goes to
        /// the end unless already present, and an unchecked one is removed. In single-select,
        /// FieldName follows the first checked field. In multiselect, FieldName is cleared and a
        /// notification is raised, which does nothing while _monitorCounter is above zero.
        /// </summary>
        protected virtual void HandleFieldViewModelPropertyChanged(XtFieldViewModelSimple fieldViewModel, string propertyName)
        {
            if (string.CompareOrdinal(propertyName, XtFieldViewModelSimple.PropertyNames.IsSelectedPropertyName) != 0)
            {
                return;
            }
            var tool = this.Tool;
            if (tool != null)
            {
                var commandName = ChangedByStatisticsProperty;
                if (commandName != null)
                {
                    // Records ChangingBy under the tool name for this parameter's key; the value
                    // is set, not counted.
                    global::IxdaVan.StatisticsRegistry.SetValue(tool.Name, commandName.Value, ChangingBy);
                }
            }
            if (fieldViewModel.IsSelected)
            {
                if (!_checkedFields.Contains(fieldViewModel))
                {
                    _checkedFields.Add(fieldViewModel);
                }
            }
            else
            {
                _checkedFields.Remove(fieldViewModel);
            }
            if (!IsMultiselect)
            {
                var last = _checkedFields.FirstOrDefault();
                if (last != null)
                {
                    SetFieldName(last.Name);
                }
            }
            else
            {
                SetFieldName(null);
                NotifyCheckedFieldsChanged();
            }
        }

        /// <summary>
        /// Returns true for every event, telling the event manager it was handled; anything other
        /// than a property change from a field view model is ignored.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (sender is XtFieldViewModelSimple fieldViewModel && e is PropertyChangedEventArgs args)
            {
                HandleFieldViewModelPropertyChanged(fieldViewModel, args.PropertyName);
            }
            return true;
        }

        /// <summary>
        /// Handles changes from three sources, tested in this order: a dependency parameter, a host
        /// parameter, and this control's own parameter; any other parameter is ignored. A
        /// dependency must be an attribute table whose field list feeds this one, and a host
        /// parameter only triggers revalidation. An empty paramPropertyName stands for a change of
        /// every property and passes every name test below.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            if (_parameter == null)
            {
                return;
            }
            var dependencies = _parameter.Dependencies;
            var hostParams = _parameter.HostParameters;
            if (dependencies != null && dependencies.Contains(parameter))
            {
                var attributeTable = parameter as IXtAttributeTableParameter;
                if (attributeTable == null)
                {
                    return;
                }
                // Only a change of the table's Fields or ValueAsText, or an all-properties change,
                // can alter the available fields.
                if (!string.IsNullOrEmpty(paramPropertyName) &&
                    string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.AttributeTable.Fields) != 0 &&
                    string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.ValueAsText) != 0)
                {
                    return;
                }
                var fieldsBased = _parameter as IXtFieldsBasedParameter;
                if (fieldsBased == null)
                {
                    return;
                }
                // The table's fields are narrowed by the parameter's own Filter and assigned to
                // it. Where is lazy, so the predicate runs when the result is enumerated.
                var tableFields = attributeTable.Fields;
                if (tableFields != null)
                {
                    tableFields = tableFields.Where(f => fieldsBased.Filter(f));
                }
                fieldsBased.Fields = tableFields;
                return;
            }
            if (hostParams != null && hostParams.Contains(parameter))
            {
                Validate();
                return;
            }
            if (_parameter != parameter)
            {
                return;
            }

            // The list is rebuilt on a Fields change or an all-properties change; in multiselect,
            // a ValueAsText change rebuilds it too. Initialize clears the checked list and reads
            // checks from the new view models.
            if (_parameter is IXtFieldsBasedParameter fieldsBasedParameter)
            {
                if (string.IsNullOrEmpty(paramPropertyName) ||
                    string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.FieldsBased.Fields) == 0 ||
                    IsMultiselect && string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.ValueAsText) == 0)
                {
                    Initialize(fieldsBasedParameter.Fields, FilterOIDs);
                }
            }

            // Parameter selections are copied into the checks only while no batch or
            // SelectionChanged handler is running, so checks are not overwritten halfway through
            // one. IXtFieldsParameter supplies several names and IXtFieldParameter one; a null
            // selection unchecks everything.
            if (_monitorCounter == 0)
            {
                if (_parameter is IXtFieldsParameter multi && (string.IsNullOrEmpty(paramPropertyName) ||
                                                                string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.FieldsBased.SelectedFields) == 0))
                {
                    var sel = multi.SelectedFields;
                    SetCheckedFields(sel != null ? new HashSet<string>(sel.Select(f => f.Name)) : null);
                }
                if (_parameter is IXtFieldParameter single && (string.IsNullOrEmpty(paramPropertyName) ||
                                                                string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.FieldsBased.SelectedField) == 0))
                {
                    var sel = single.SelectedField;
                    SetCheckedFields(sel != null ? new[] { sel.Name } : null);
                }
            }

            // An empty name passed to OnPropertyChanged tells WPF bindings that every property
            // changed. For Enabled, only that property is refreshed, after copying the parameter's
            // value.
            if (string.IsNullOrEmpty(paramPropertyName) ||
                IsMultiselect && string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.ValueAsText) == 0)
            {
                OnPropertyChanged(string.Empty);
            }
            else if (string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.Enabled) == 0)
            {
                _enabled = parameter.Enabled;
                OnPropertyChanged(PropertyNames.Enabled2);
            }
            Validate();
        }

        /// <summary>
        /// Applies action's result as the new check state to each field whose IsVisible is true,
        /// counting only real changes. The counter keeps each change's IsSelected handler from
        /// notifying; afterwards a single NotifyCheckedFieldsChanged runs if anything changed. For
        /// example, CheckNone over three visible rows with one checked changes one row, refreshes
        /// once and notifies once. When nothing changed in single-select, FieldName is cleared.
        /// </summary>
        private void SetFieldsCheckedState(IEnumerable<XtFieldViewModelSimple> fields, Func<XtFieldViewModelSimple, bool> action, bool refreshView = true)
        {
            bool value;
            int count = 0;
            _monitorCounter++;
            try
            {
                // IsVisible is the field's own flag, not whether it passes the view filter; fields
                // with IsVisible false keep their checks.
                foreach (var field in fields.Where(x => x.IsVisible))
                {
                    value = action(field);
                    if (field.IsSelected != value)
                    {
                        field.IsSelected = value;
                        count++;
                    }
                }
                // Refresh re-runs FilterImpl, so the checked-only filter sees the new states.
                if (count > 0 && refreshView)
                {
                    Fields.Refresh();
                }
            }
            finally
            {
                // Decremented before notifying; otherwise NotifyCheckedFieldsChanged would see the
                // counter above zero and return.
                _monitorCounter--;
                if (count > 0)
                {
                    NotifyCheckedFieldsChanged();
                }
                else if (!IsMultiselect)
                {
                    SetFieldName(null);
                }
            }
        }

        /// <summary>
        /// Tests in order: no flags hides everything; the Visible flag hides fields with IsVisible
        /// false; the Selected flag hides unchecked fields; a FieldTypes set hides other types. The
        /// field's type category must also have its flag, and a non-empty TextFilter must occur in
        /// the Name or, failing that, the Alias, ignoring case. With TextFilter "pop", a field
        /// named "POP_2020" passes on its name. Items that are not field view models are hidden;
        /// Validate also uses this test.
        /// </summary>
        private bool FilterImpl(object item)
        {
            if (_filterType == FieldFilterType.None)
            {
                return false;
            }
            if (item is XtFieldViewModelSimple xtField)
            {
                if (_filterType.HasFlag(FieldFilterType.Visible))
                {
                    if (!xtField.IsVisible)
                    {
                        return false;
                    }
                }
                if (_filterType.HasFlag(FieldFilterType.Selected))
                {
                    if (!xtField.IsSelected)
                    {
                        return false;
                    }
                }
                if (_fieldTypes != null)
                {
                    if (!_fieldTypes.Contains(xtField.Type))
                    {
                        return false;
                    }
                }

                // Same grouping as FieldTypesByCategory; anything else, ObjectId included, counts
                // as Other.
                FieldFilterType flag;
                switch (xtField.Type)
                {
                    case XtFieldType.Byte:
                    case XtFieldType.Int32:
                    case XtFieldType.Single:
                    case XtFieldType.Double:
                        flag = FieldFilterType.Numeric;
                        break;
                    case XtFieldType.Date:
                        flag = FieldFilterType.Date;
                        break;
                    case XtFieldType.String:
                        flag = FieldFilterType.Text;
                        break;
                    default:
                        flag = FieldFilterType.Other;
                        break;
                }
                if (!_filterType.HasFlag(flag))
                {
                    return false;
                }
                if (!string.IsNullOrEmpty(TextFilter))
                {
                    int matchIndex = xtField.Name.IndexOf(TextFilter, StringComparison.OrdinalIgnoreCase);
                    if (matchIndex >= 0)
                    {
                        return true;
                    }
                    matchIndex = xtField.Alias.IndexOf(TextFilter, StringComparison.OrdinalIgnoreCase);
                    return matchIndex >= 0;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps known statistics parameter names to the key set on each check change. Any other
        /// name leaves ChangedByStatisticsProperty null, so nothing is recorded.
        /// </summary>
        private void InitializeChangedByStatisticsProperty()
        {
            if (_parameter == null)
            {
                return;
            }
            switch (_parameter.Name)
            {
                case Definitions.ParameterNames.Statistics.FieldsToCompare:
                    ChangedByStatisticsProperty = StatisticsPropertyType.FieldsToCompareChangedBy;
                    break;
                case Definitions.ParameterNames.Statistics.GroupByFields:
                    ChangedByStatisticsProperty = StatisticsPropertyType.GroupByFieldsChangedBy;
                    break;
                case Definitions.ParameterNames.Statistics.InputFields:
                    ChangedByStatisticsProperty = StatisticsPropertyType.InputFieldsChangedBy;
                    break;
                case Definitions.ParameterNames.Statistics.FrequencyFields:
                    ChangedByStatisticsProperty = StatisticsPropertyType.FrequencyFieldsChangedBy;
                    break;
                case Definitions.ParameterNames.Statistics.OrderByFields:
                    ChangedByStatisticsProperty = StatisticsPropertyType.OrderByFieldsChangedBy;
                    break;
                case Definitions.ParameterNames.Statistics.OverlayFields:
                    ChangedByStatisticsProperty = StatisticsPropertyType.OverlayFieldsChangedBy;
                    break;
                case Definitions.ParameterNames.Statistics.SplitByFields:
                    ChangedByStatisticsProperty = StatisticsPropertyType.SplitByFieldsChangedBy;
                    break;
                case Definitions.ParameterNames.Statistics.SummaryFields:
                    ChangedByStatisticsProperty = StatisticsPropertyType.SummaryFieldsChangedBy;
                    break;
                case Definitions.ParameterNames.Statistics.InPoints:
                    ChangedByStatisticsProperty = StatisticsPropertyType.InPointsFieldsChangedBy;
                    break;
                case Definitions.ParameterNames.Statistics.MinDistanceFrom:
                    ChangedByStatisticsProperty = StatisticsPropertyType.MinDistanceFieldsChangedBy;
                    break;
            }
        }

        /// <summary>
        /// Same name mapping as above, for the key counted each time names are copied.
        /// </summary>
        private void InitializeCopiedStatisticsProperty()
        {
            if (_parameter == null)
            {
                return;
            }
            switch (_parameter.Name)
            {
                case Definitions.ParameterNames.Statistics.FieldsToCompare:
                    CopiedStatisticsProperty = StatisticsPropertyType.FieldsToCompareCopied;
                    break;
                case Definitions.ParameterNames.Statistics.GroupByFields:
                    CopiedStatisticsProperty = StatisticsPropertyType.GroupByFieldsCopied;
                    break;
                case Definitions.ParameterNames.Statistics.InputFields:
                    CopiedStatisticsProperty = StatisticsPropertyType.InputFieldsCopied;
                    break;
                case Definitions.ParameterNames.Statistics.FrequencyFields:
                    CopiedStatisticsProperty = StatisticsPropertyType.FrequencyFieldsCopied;
                    break;
                case Definitions.ParameterNames.Statistics.OrderByFields:
                    CopiedStatisticsProperty = StatisticsPropertyType.OrderByFieldsCopied;
                    break;
                case Definitions.ParameterNames.Statistics.OverlayFields:
                    CopiedStatisticsProperty = StatisticsPropertyType.OverlayFieldsCopied;
                    break;
                case Definitions.ParameterNames.Statistics.SplitByFields:
                    CopiedStatisticsProperty = StatisticsPropertyType.SplitByFieldsCopied;
                    break;
                case Definitions.ParameterNames.Statistics.SummaryFields:
                    CopiedStatisticsProperty = StatisticsPropertyType.SummaryFieldsCopied;
                    break;
                case Definitions.ParameterNames.Statistics.InPoints:
                    CopiedStatisticsProperty = StatisticsPropertyType.InPointsFieldsCopied;
                    break;
                case Definitions.ParameterNames.Statistics.MinDistanceFrom:
                    CopiedStatisticsProperty = StatisticsPropertyType.MinDistanceFieldsCopied;
                    break;
            }
        }

        /// <summary>
        /// Shared by the toggle command's CanExecute and ToggleItemsImpl's own guard.
        /// </summary>
        private bool CanToggleItems()
        {
            return IsMultiselect && !Fields.IsEmpty;
        }

        /// <summary>
        /// Makes every highlighted row share one check state. With no clicked field, the last
        /// highlighted row's state is inverted and applied to all. With a clicked field among the
        /// highlighted rows, its current state is applied to all; a clicked field outside them does
        /// nothing. For example, with A checked and B unchecked highlighted, B last, and no clicked
        /// field, checkValue is true and both end checked. The view is not refreshed.
        /// </summary>
        private void ToggleItemsImpl(XtFieldViewModelSimple currentField)
        {
            if (!CanToggleItems())
            {
                return;
            }
            bool? checkValue = null;
            if (currentField == null)
            {
                checkValue = !SelectedFields[SelectedFields.Count - 1].IsSelected;
            }
            else
            {
                if (SelectedFields.Contains(currentField))
                {
                    checkValue = currentField.IsSelected;
                }
            }

            if (checkValue != null)
            {
                SetFieldsCheckedState(SelectedFields, x => checkValue.Value, refreshView: false);
            }
        }

        /// <summary>
        /// Hook run at the end of Initialize, after the list, the checks and AreAllItemsChecked are
        /// updated.
        /// </summary>
        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Raises SelectionChanged with the counter raised, so check changes made by handlers
        /// update the checked list but neither notify again nor push parameters.
        /// </summary>
        protected virtual void OnSelectionChanged(EventArgs e)
        {
            _monitorCounter++;
            try
            {
                var handler = SelectionChanged;
                if (handler == null)
                {
                    return;
                }
                handler(this, e);
            }
            finally
            {
                _monitorCounter--;
            }
        }

        /// <summary>
        /// Announces a change to the checked set: AreAllItemsChecked, then SelectionChanged, then
        /// the tool's UpdateParameters with the tool view model's parameters, the last only when
        /// both a parameter and a tool exist. Returns at once while _monitorCounter is above zero,
        /// so batch operations call it once after lowering the counter.
        /// </summary>
        protected void NotifyCheckedFieldsChanged()
        {
            if (_monitorCounter > 0)
            {
                return;
            }
            OnPropertyChanged(PropertyNames.AreAllItemsChecked2);
            OnSelectionChanged(EventArgs.Empty);
            if (_parameter != null)
            {
                if (_tool != null)
                {
                    _tool.UpdateParameters(_toolVM.Parameters, null);
                }
            }
        }

        /// <summary>
        /// True when at least one item satisfies predicate and at least one does not, stopping as
        /// soon as a miss follows a hit. For {Int32, String} with a numeric test, Int32 hits and
        /// String then misses, so it returns true at once. For {String, Int32}, the miss comes
        /// first, then the hit, and the end test 1 &lt; 2 gives true. For {Int32, Double}, both hit
        /// and 2 &lt; 2 gives false; an empty collection gives false.
        /// </summary>
        private static bool AnyButNotAll<T>(IEnumerable<T> collection, Func<T, bool> predicate)
        {
            int total = 0;
            int valuableCount = 0;
            foreach (var item in collection)
            {
                total++;
                if (predicate(item))
                {
                    valuableCount++;
                    continue;
                }
                if (valuableCount > 0)
                {
                    return true;
                }
            }
            if (valuableCount > 0)
            {
                return valuableCount < total;
            }
            return false;
        }

        /// <summary>
        /// Starts from success and, with a tool and a parameter, asks the tool to validate the
        /// parameter against all current parameters. If the tool finds no errors but FieldName
        /// holds text that matches no field passing FilterImpl, ignoring case, a message is added.
        /// In multiselect it is a warning while some field is checked; otherwise it is an error.
        /// The result goes to SetMessages under this control's Name.
        /// </summary>
        private void Validate()
        {
            IXtValidationResult result = XtValidationResultUtils.Success();
            var tool = _tool;
            var param = _parameter;
            if (tool != null && param != null)
            {
                result = tool.ValidateParameter(param, _toolVM.Parameters, null, false, false);
                string fieldName = FieldName;
                // The All condition holds when no field both matches the name and passes
                // FilterImpl, so a name matching only a filtered-out field still counts as
                // unrecognised.
                if (!result.Errors.Any() && _fields != null && !string.IsNullOrEmpty(fieldName) &&
                    _fields.All(f => !string.Equals(fieldName, f.Name, StringComparison.OrdinalIgnoreCase) || !FilterImpl(f)))
                {
                    // Multiselect uses a general message; single-select names the typed field.
                    var message = IsMultiselect ? Resources.XtFieldsControl_Error_FieldNameIsNotRecognized : string.Format(Resources.XtFieldsControl_Error_NoSuchField, fieldName);
                    if (IsMultiselect && _fields.Any(f => f.IsSelected))
                    {
                        result.AddWarning(message);
                    }
                    else
                    {
                        result.AddError(message);
                    }
                }
            }
            SetMessages(Name, result, true);
        }

        /// <summary>
        /// Accepts only checked fields being moved within the checked list. A drop that would leave
        /// the item where it is gets no move effect: after the item just above it, or before or on
        /// the item just below it. For list A, B, C with B dragged, dropping after A or before C is
        /// refused.
        /// </summary>
        public void DragOver(IDropInfo dropInfo)
        {
            if (dropInfo.Data is XtFieldViewModelSimple sourceModel)
            {
                var index = _checkedFields.IndexOf(sourceModel);
                if (index < 0)
                {
                    return;
                }
                var targetModel = dropInfo.TargetItem as XtFieldViewModelSimple;
                if (sourceModel == targetModel)
                {
                    return;
                }
                var targetIndex = _checkedFields.IndexOf(targetModel);
                if (dropInfo.InsertPosition.HasFlag(RelativeInsertPosition.AfterTargetItem) && targetIndex + 1 == index)
                {
                    return;
                }
                if ((dropInfo.InsertPosition == RelativeInsertPosition.BeforeTargetItem || dropInfo.InsertPosition == RelativeInsertPosition.TargetItemCenter) &&
                    targetIndex - 1 == index)
                {
                    return;
                }
                dropInfo.Effects = DragDropEffects.Move | DragDropEffects.Scroll;
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            }
        }

        /// <summary>
        /// Computes the target index for ObservableCollection.Move, which removes the item first,
        /// so a forward move lands one lower. With A, B, C, D: dragging A before C gives Move(0, 1)
        /// and B, A, C, D; dragging D after A gives Move(3, 1) and A, D, B, C. Dropping A on the
        /// centre of C gives Move(0, 2) and B, C, A, D.
        /// </summary>
        public void Drop(IDropInfo dropInfo)
        {
            if (dropInfo.Data is XtFieldViewModelSimple sourceModel)
            {
                var index = _checkedFields.IndexOf(sourceModel);
                if (index < 0)
                {
                    return;
                }
                var targetModel = dropInfo.TargetItem as XtFieldViewModelSimple;
                if (sourceModel == targetModel)
                {
                    return;
                }
                var targetIndex = _checkedFields.IndexOf(targetModel);
                // Dropping on no item or on an unchecked row does nothing.
                if (targetIndex < 0)
                {
                    return;
                }

                if (dropInfo.InsertPosition == RelativeInsertPosition.BeforeTargetItem)
                {
                    MoveCheckedFields(index, index > targetIndex ? targetIndex : targetIndex - 1);
                }
                else if (dropInfo.InsertPosition.HasFlag(RelativeInsertPosition.AfterTargetItem))
                {
                    MoveCheckedFields(index, index > targetIndex ? targetIndex + 1 : targetIndex);
                }
                else if (dropInfo.InsertPosition == RelativeInsertPosition.TargetItemCenter)
                {
                    MoveCheckedFields(index, targetIndex);
                }
            }
        }

        /// <summary>
        /// Reorders without changing the checked set, then notifies, so SelectionChanged and
        /// UpdateParameters run with the new order.
        /// </summary>
        private void MoveCheckedFields(int oldIndex, int newIndex)
        {
            _checkedFields.Move(oldIndex, newIndex);
            NotifyCheckedFieldsChanged();
        }

    }
}
