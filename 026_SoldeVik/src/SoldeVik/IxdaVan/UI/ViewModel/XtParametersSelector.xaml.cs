/*
 * A WPF view model that lets the user tick entries from a keyed parameter set and pair each ticked
 * entry with a field name taken from an attribute table. It keeps one XtVariable per description
 * key in a private list and shows that list through a filtered default view that holds only the
 * active keys. The ticked keys and their field names are written back to the bound parameter.
 * During bulk changes a counter holds back per-item selection events until a single notification
 * at the end, which recomputes the tri-state select-all flag, pushes the selection and revalidates
 * through the tool. Moving the current entry narrows the field list to compatible field types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtParametersSelectorVM<TParam> : XtBaseControlVM where TParam : struct
  {
    #region Private fields

    /// <summary>
    /// Keys whose entries pass FilterParameter; null hides every entry.
    /// </summary>
    private IEnumerable<TParam> _activeParameters;
    /// <summary>
    /// Depth of bulk selection changes; while it is above zero, NotifyParameterSelectionChanged
    /// returns at once, so a loop raises one notification at its end instead of one per item.
    /// </summary>
    private int _selectionChangingCounter;
    /// <summary>
    /// Backing list of Parameters; UpdateDescriptions is the only code that edits it, one item at a
    /// time, so the Add and Remove handlers keep the item event subscriptions in step.
    /// </summary>
    private readonly ObservableCollection<XtVariable> _parametersList = new ObservableCollection<XtVariable>();
    private readonly ObservableCollection<XtFieldViewModelSimple> _fields = new ObservableCollection<XtFieldViewModelSimple>();
    private IXtParametersParameter<TParam> _parameter;
    /// <summary>
    /// Null means FilterFields applies no type restriction.
    /// </summary>
    private HashSet<XtFieldType> _fieldTypes;
    private string _parameterNameColumnHeader;
    private string _fieldNameColumnHeader;
    /// <summary>
    /// True when all visible entries are ticked, false when none are, null when mixed.
    /// </summary>
    private bool? _selectAll = false;

    #endregion

    #region Public members

    public ObservableCollection<XtVariable> SelectedItems { get; } = new ObservableCollection<XtVariable>();

    public XtParametersSelectorVM(IXtTool tool, XtBaseToolVM toolVM, IXtParametersParameter<TParam> parameter = null)
      : base(tool, toolVM)
    {
      _parameter = parameter;

      // Registered before UpdateDescriptions runs below, so the entries it creates get their
      // SelectionChanged and FieldNameChanged handlers.
      CollectionChangedEventManager.AddHandler(_parametersList, OnParametersListCollectionChanged);
      Parameters = CollectionViewSource.GetDefaultView(_parametersList)
        ;
      Parameters.Filter = FilterParameter;
      CurrentChangedEventManager.AddHandler(Parameters, OnParametersCurrentChanged);

      if (_parameter != null)
      {
        var availableKeys = _parameter.AvailableKeys;
        // A null or empty AvailableKeys list makes every description key active.
        _activeParameters = (availableKeys == null || !availableKeys.Any()) ?
          _parameter.Descriptions.Keys.ToArray() :
          availableKeys.ToArray();

        UpdateDescriptions(_parameter.Descriptions);
      }
      
      Fields = CollectionViewSource.GetDefaultView(_fields);
      // Live shaping re-runs the filter and sort when a field's IsSelected changes, without a
      // manual Refresh.
      if (Fields is ICollectionViewLiveShaping shaping)
      {
        shaping.IsLiveSorting = true;
        shaping.IsLiveFiltering = true;
        shaping.LiveFilteringProperties.Add(XtFieldViewModelSimple.PropertyNames.IsSelectedPropertyName);
      }
      Fields.Filter = FilterFields;

      // Applies the parameter's stored selection; with no parameter the value is null, so every
      // visible entry is unticked.
      SelectedParameters = _parameter?.SelectedParameters;
      SelectedItems.Clear();
      // The command argument is the clicked row's current state; the selected rows get its
      // negation, and null counts as false, so they become ticked.
      ToggleSelectedParameters = new RelayCommand(p => ToggleSelectedParametersImpl((bool?)p));
    }
    
    #endregion

    #region Public properties

    public string ParameterNameColumnHeader
    {
      // A null or empty header falls back to the resource text.
      get { return string.IsNullOrEmpty(_parameterNameColumnHeader) ? Resources.XtParametersSelector_NameColumnHeader :
        _parameterNameColumnHeader; }
      set
      {
        if (value == _parameterNameColumnHeader) return;
        OnPropertyChanging(nameof(ParameterNameColumnHeader));
        _parameterNameColumnHeader = value;
        OnPropertyChanged(nameof(ParameterNameColumnHeader));
      }
    }
    public string FieldNameColumnHeader
    {
      get { return string.IsNullOrEmpty(_fieldNameColumnHeader) ? Resources.XtParametersSelector_FieldNameColumnHeader :
        _fieldNameColumnHeader; }
      set
      {
        if (value == _fieldNameColumnHeader) return;
        OnPropertyChanging(nameof(FieldNameColumnHeader));
        _fieldNameColumnHeader = value;
        OnPropertyChanged(nameof(FieldNameColumnHeader));
      }
    }

    public IEnumerable<TParam> ActiveParameters
    {
      get { return _activeParameters; }
      set
      {
        // The value is copied to an array, so later changes to the caller's sequence do not alter
        // the filter.
        var parameters = value != null ? value.ToArray() : null;
        // Both null, or equal in order, means no change; [A,B] then [A,B] returns early, but [B,A]
        // counts as a change.
        if (_activeParameters == null && parameters == null ||
          _activeParameters != null && parameters != null && _activeParameters.SequenceEqual(parameters)) return;
        _activeParameters = parameters;
        // The refresh comes first so the view holds the new key set; entries now hidden are then
        // unticked under the counter, followed by one notification.
        Parameters.Refresh();
        _selectionChangingCounter++;
        try
        {
          foreach (var xtVariable in Parameters.SourceCollection.OfType<XtVariable>().Except(EnumerateActiveParameters))
          {
            xtVariable.IsSelected = false;
          }
        }
        finally
        {
          _selectionChangingCounter--;
        }
        NotifyParameterSelectionChanged();
      }
    }

    /// <summary>
    /// Searches only entries the filter currently hides; the first whose key equals the argument is
    /// ticked, and its SelectionChanged event raises the notification.
    /// </summary>
    public void SelectParameter(object key)
    {
      foreach (var xtVariable in Parameters.SourceCollection.OfType<XtVariable>().Except(EnumerateActiveParameters))
        if (xtVariable.Key.Equals(key))
        {
          xtVariable.IsSelected = true;
          break;
        }
    }

    public IDictionary<TParam, string> SelectedParameters
    {
      // Built from visible ticked entries only, keyed by the entry key with its field name as
      // value.
      get { return EnumerateActiveParameters.Where(p => p.IsSelected).ToDictionary(p => (TParam)p.Key, p => p.FieldName); }

      // Every visible entry is ticked exactly when its key is in the value, and ticked entries
      // take the dictionary's field name; a null value unticks them all, and hidden entries are
      // left unchanged.
      set
      {
        _selectionChangingCounter++;
        try
        {
          string fieldName = null;
          foreach (var xtVariable in EnumerateActiveParameters)
          {
            xtVariable.IsSelected = value != null && value.TryGetValue((TParam)xtVariable.Key, out fieldName);
            if (xtVariable.IsSelected) xtVariable.FieldName = fieldName;
          }
        }
        finally
        {
          _selectionChangingCounter--;
        }
        NotifyParameterSelectionChanged();
      }
    }

    public IEnumerable<XtFieldType> FieldTypes
    {
      get { return _fieldTypes; }
      set
      {
        // The types are copied into a set for lookups; null lifts the restriction, and the refresh
        // re-runs FilterFields.
        _fieldTypes = value == null ? null : new HashSet<XtFieldType>(value);
        Fields.Refresh();
      }
    }

    public bool Complete
    {
      get
      {
        // True when there is no error text and the parameter is absent, optional or not empty.
        return string.IsNullOrEmpty(Error) &&
          (_parameter == null || _parameter.ParamType == XtParameterType.Optional || !_parameter.IsEmpty);
      }
    }

    public ICollectionView Fields { get; }

    public ICollectionView Parameters { get; }

    public bool? SelectAll
    {
      get { return _selectAll; }
      set
      {
        // Setting null changes only the flag. True or false ticks or unticks the visible entries
        // that differ and counts them. The follow-up notification skips recomputing the flag so
        // the value just set stands, and nothing is raised when no entry changed.
        if (_selectAll == value) return;
        int toggledItemsCount = 0;
        _selectionChangingCounter++;
        try
        {
          if (value != null)
          {
            foreach (var parameter in EnumerateActiveParameters.Where(a => a.IsSelected != (bool)value))
            {
              toggledItemsCount++;
              parameter.IsSelected = (bool)value;
            }
          }
          OnPropertyChanging(nameof(SelectAll));
          _selectAll = value;
          OnPropertyChanged(nameof(SelectAll));
        }
        finally
        {
          _selectionChangingCounter--;
        }
        if (toggledItemsCount > 0)
          NotifyParameterSelectionChanged(false);
      }
    }

    #endregion

    #region Private helper methods

    /// <summary>
    /// Parameters is the filtered view, so only entries with active keys are yielded; nothing is
    /// yielded while Parameters is unassigned.
    /// </summary>
    private IEnumerable<XtVariable> EnumerateActiveParameters => Parameters?.OfType<XtVariable>() ?? Enumerable.Empty<XtVariable>();

    public override string Error
    {
      get
      {
        string newline = Environment.NewLine;
        // Gives one line per error of each visible entry, as display name, colon resource and
        // message; the result is an empty string when there are none, which Complete checks.
        return string.Join(newline, EnumerateActiveParameters.SelectMany(v => v.Messages.GetErrors()
          .Select(a => v.Description.DisplayName + Resources.XtParametersSelector_Colon + a.Message)));
      }
    }

    public override string Warning
    {
      get
      {
        string newline = Environment.NewLine;
        return string.Join(newline, EnumerateActiveParameters.SelectMany(v => v.Messages.GetWarnings()
          .Select(a => v.Description.DisplayName + Resources.XtParametersSelector_Colon + a.Message)));
      }
    }

    #region Event handlers

    /// <summary>
    /// Reacts first to changes of AvailableKeys, DisplayValue or Descriptions, and then, for host
    /// parameters only, reloads or relinks the data and revalidates.
    /// </summary>
    protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
    {
      base.OnParameterPropertyChanged(parameter, paramPropertyName);

      if (!string.IsNullOrEmpty(paramPropertyName) && paramPropertyName == ParameterPropertyNames.Parameter.AvailableKeys)
        ActiveParameters = _parameter.AvailableKeys;

      else if (paramPropertyName == ParameterPropertyNames.Parameter.DisplayValue)
        _tool.UpdateParameters(_toolVM.Parameters);

      else if (paramPropertyName == ParameterPropertyNames.Parameter.Descriptions)
        UpdateDescriptions(_parameter.Descriptions);

      // Changes on parameters that are not hosts stop here, so only host changes reach validation.
      if (_parameter == null || _parameter.HostParameters == null || !_parameter.HostParameters.Contains(parameter))
        return;
      // A value change on a multiple raster host of a band map parameter rebuilds everything: the
      // tool updates, all description keys become active, the entries are resynced and the stored
      // selection is reapplied.
      if ((_parameter is XtBandMapParameter && parameter is XtMultipleRasterDatasetParameter &&
          ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName)))
      {
        _tool.UpdateParameters(_toolVM.Parameters);
        _activeParameters = _parameter.Descriptions.Keys.ToArray();
        UpdateDescriptions(_parameter.Descriptions);
        SelectedItems.Clear();
        SelectedParameters = _parameter.SelectedParameters;
      }
      IXtAttributeTableParameter attrParam;
      // An empty property name is treated as a change to everything, so the field list is rebuilt
      // as it is for Fields or ValueAsText changes.
      if ((attrParam = parameter as IXtAttributeTableParameter) != null && (string.IsNullOrEmpty(paramPropertyName) ||
        string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.AttributeTable.Fields) == 0 ||
        (string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.ValueAsText) == 0)))
      {
        InitializeFields(attrParam.Fields);
      }
      ValidateParameters();
      SelectedItems.Clear();
    }

    protected override void OnShowWarningsChanged()
    {
      // Walks the source collection, so hidden entries also get the setting.
      foreach (var param in Parameters.SourceCollection.Cast<XtVariable>())
      {
        param.ShowWarnings = ShowWarnings;
      }
    }

    /// <summary>
    /// Detaches the weak-event handlers and the item events of every entry in the source list,
    /// visible or not.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!IsDisposed && disposing)
      {
        CollectionChangedEventManager.RemoveHandler(_parametersList, OnParametersListCollectionChanged);
        CurrentChangedEventManager.RemoveHandler(Parameters, OnParametersCurrentChanged);
        if (Parameters != null)
        {
          foreach (var param in (IEnumerable)Parameters.SourceCollection)
          {
            var xtVariable = (XtVariable) param;
            xtVariable.SelectionChanged -= OnParameterSelectionChanged;
            xtVariable.FieldNameChanged -= OnParameterFieldNameChanged;
          }
        }
      }

      base.Dispose(disposing);
    }

    private void OnParameterSelectionChanged(object sender, EventArgs e)
    {
      NotifyParameterSelectionChanged();
    }

    private void OnParameterFieldNameChanged(object sender, EventArgs e)
    {
      NotifyParameterSelectionChanged();
    }

    /// <summary>
    /// A hard-specified type allows only itself, FieldsOnly editing allows its subtypes, and any
    /// other editing type allows its supertypes; the list is assigned to FieldTypes, which
    /// refreshes Fields. With no current entry FieldTypes is left as it is.
    /// </summary>
    private void OnParametersCurrentChanged(object sender, EventArgs e)
    {
      var param = Parameters.CurrentItem as XtVariable;
      if (param == null) return;
      IReadOnlyList<XtFieldType> fieldTypes;
      var fieldType = param.Description.FieldType;
      if (param.Description.IsFieldTypeHardSpecified) fieldTypes = new[] { fieldType };
      else switch (param.Description.EditingTypes)
      {
        case XtParameterEditingType.FieldsOnly:
          fieldTypes = fieldType.GetSubTypes();
          break;
        default:
          fieldTypes = fieldType.GetSuperTypes();
          break;
      }
      FieldTypes = fieldTypes;
    }

    private void OnParametersListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (var param in (e.NewItems?.OfType<XtVariable>() ?? Enumerable.Empty<XtVariable>()))
          {
            param.SelectionChanged += OnParameterSelectionChanged;
            param.FieldNameChanged += OnParameterFieldNameChanged;
          }
          break;
        case NotifyCollectionChangedAction.Remove:
          foreach (var param in (e.OldItems?.OfType<XtVariable>() ?? Enumerable.Empty<XtVariable>()))
          {
            param.SelectionChanged -= OnParameterSelectionChanged;
            param.FieldNameChanged -= OnParameterFieldNameChanged;
          }
          break;
      }
    }

    public void Revalidate()
    {
      ValidateParameters(true);
    }

    /// <summary>
    /// Syncs entries to descriptions by key; e.g. entries {A,B} and descriptions {B,C} remove A,
    /// add C and reset the field names of B and C to their defaults, and because entries changed,
    /// select-all is recomputed. A null dictionary removes every entry.
    /// </summary>
    private void UpdateDescriptions(IDictionary<TParam, XtParameterDescription> descriptions)
    {
      SelectedItems.Clear();
      if (_parameter == null) return;
      descriptions = descriptions ?? new Dictionary<TParam, XtParameterDescription>();
      // The enumeration is lazy over the source list, so the reset loop below also sees the
      // entries added here.
      var vars = Parameters.SourceCollection?.OfType<XtVariable>() ?? Enumerable.Empty<XtVariable>();
      int numberRemoved = 0, numberAdded = 0;
      foreach (var param in vars.Where(a => !descriptions.ContainsKey((TParam)a.Key)).ToList())
        if (_parametersList.Remove(param))
          numberRemoved++;
      foreach (var param in descriptions.Where(a => !vars.Any(b => b.Key.Equals(a.Key))).Select(d => new XtVariable(d.Key, d.Value)).ToList())
      {
        _parametersList.Add(param);
        numberAdded++;
      }

      string path;
      foreach (var xtVar in vars)
      {
        XtParameterDescription desc;
        if (!descriptions.TryGetValue((TParam)xtVar.Key, out desc)) continue;
        path = desc.DefaultFieldName;
        xtVar.FieldName = path;
        xtVar.DefaultFieldName = path;
      }
      // Clears the current entry; the current-changed handler returns on null, so FieldTypes stays
      // as it was.
      Parameters.MoveCurrentTo(null);

      if (numberRemoved <= 0 && numberAdded <= 0) return;

      UpdateSelectAllState();
    }

    /// <summary>
    /// Rejects non-field items and invisible fields, then keeps a field whose type is in FieldTypes
    /// or, when FieldTypes is null, any type.
    /// </summary>
    private bool FilterFields(object item)
    {
      var field = item as XtFieldViewModelSimple;
      if (field == null) return false;
      if (!field.IsVisible) return false;
      return (FieldTypes == null || FieldTypes.Contains(field.Type));
    }

    /// <summary>
    /// Rebuilds the field list and links each visible entry to the field whose name matches its
    /// FieldName ignoring case, or to null when none matches.
    /// </summary>
    private void InitializeFields(IEnumerable<IXtField> fields)
    {
      _fields.Clear();
      if (fields != null)
      {
        foreach (var field in fields)
          _fields.Add(new XtFieldViewModelSimple(field));
      }
      foreach (var item in Parameters.OfType<XtVariable>().ToList())
      {
        item.Field = _fields.FirstOrDefault(a => string.Compare(a.Name, item.FieldName, StringComparison.OrdinalIgnoreCase) == 0);
      }
    }

    #endregion

    #region Validation

    /// <summary>
    /// Returns while a bulk change is open; bulk sections call this again after lowering the
    /// counter.
    /// </summary>
    private void NotifyParameterSelectionChanged(bool forceUpdateSelectAllState = true)
    {
      if (_selectionChangingCounter > 0)
        return;

      if (forceUpdateSelectAllState)
      {
        UpdateSelectAllState();
      }

      OnSelectedParametersChanged();

      ValidateParameters();
    }

    /// <summary>
    /// Raises the change and writes the visible ticked selection back to the bound parameter.
    /// </summary>
    private void OnSelectedParametersChanged()
    {
      OnPropertyChanged(nameof(SelectedParameters));
      if (_parameter != null)
        _parameter.SelectedParameters = SelectedParameters;
    }

    /// <summary>
    /// Shows an entry only if ActiveParameters contains its key; a null ActiveParameters hides
    /// everything.
    /// </summary>
    private bool FilterParameter(object obj)
    {
      var param = obj as XtVariable;
      return param != null && ActiveParameters != null && ActiveParameters.Contains((TParam)param.Key);
    }

    /// <summary>
    /// Counts visible entries; e.g. three with two ticked gives null, and zero entries gives false
    /// because count equals the unselected count. The field is set directly, so no entries are
    /// toggled.
    /// </summary>
    private void UpdateSelectAllState()
    {
      int count = 0, selectedCount = 0, unselectedCount = 0;
      foreach (var param in EnumerateActiveParameters)
      {
        count++;
        if (param.IsSelected)
          selectedCount++;
        else
          unselectedCount++;
      }
      if (count == unselectedCount)
        _selectAll = false;
      else if (count == selectedCount)
        _selectAll = true;
      else
        _selectAll = null;
      OnPropertyChanged(nameof(SelectAll));
    }

    /// <summary>
    /// Unticked entries are marked valid first. If the tool result is not a per-key collection
    /// result, the method stops there; otherwise each visible entry takes its key's messages or is
    /// marked valid, and the tool view model is told that errors and warnings changed.
    /// </summary>
    private void ValidateParameters(bool forceValidate = false)
    {
      foreach (var xtVariable in EnumerateActiveParameters.Where(p => !p.IsSelected))
      {
        xtVariable.MarkNameAsValid();
      }
      var result = _tool.ValidateParameter(_parameter, _toolVM.Parameters, validateParent: forceValidate) as IXtCollectionValidationResult<TParam>;
      if (result == null) return;
      XtValidationResultUtils.Success();
      foreach (var v in EnumerateActiveParameters)
      {
        var res = result[(TParam)v.Key];
        if (res != null)
          v.UpdateMessages(res);
        else
          v.MarkNameAsValid();
      }
      _toolVM.OnErrorPropertyChange();
      _toolVM.OnWarningPropertyChange();
    }

    /// <summary>
    /// Only rows in SelectedItems are changed, and each change raises its own notification, because
    /// no counter is held here.
    /// </summary>
    private void ToggleSelectedParametersImpl(bool? currentSelected)
    {
      foreach (var xtVariable in SelectedItems)
      {
        xtVariable.IsSelected = !currentSelected.GetValueOrDefault();
      }
    }

    public ICommand ToggleSelectedParameters { get; }

    #endregion

    #endregion
  }
}
