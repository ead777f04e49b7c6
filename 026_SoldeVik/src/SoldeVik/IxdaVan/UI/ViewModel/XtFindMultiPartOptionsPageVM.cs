/*
 * View model for an options page of the multipart-finding tool, built on XtBaseParamPageVM. Its
 * bindable properties read and write three parameters looked up by name in the tool view model's
 * parameter collection. Each setter stores the value, raises change notifications and revalidates
 * only its own property. The two boolean setters also call the tool's UpdateParameters. When any
 * parameter reports a property change after the view exists, the page refreshes every binding and
 * revalidates all three properties.
 */
using System.Windows.Input;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Core.Utilities;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtFindMultiPartOptionsPageVM : XtBaseParamPageVM
  {
    #region Constructors

    /// <summary>
    /// The parameterless constructor uses the singleton tool instance and passes no tool view
    /// model.
    /// </summary>
    public XtFindMultiPartOptionsPageVM() : this(XtSingleton<XtFindMultipartFeaturesTool>.Instance, null) { }

    public XtFindMultiPartOptionsPageVM(IXtTool tool, XtBaseToolVM toolVM) : base(tool, toolVM, string.Empty)
    {
      _title = Resources.OptionsPageTitle;
      // The command ignores its argument and clears the name through the PartsFieldName setter, so
      // notification and validation still run.
      ClearContentCommand = new RelayCommand((_) => PartsFieldName = string.Empty);
      // The field-name parameter defaults to the tool's count field name. The cast throws
      // InvalidCastException unless the tool is an XtFindMultipartFeaturesTool.
      XtGpUtilities.SetupDefaultFieldValue(MultipartsFieldNameParam, ((XtFindMultipartFeaturesTool)tool).MultipartCountField.FieldName);
    }

    #endregion Constructors

    #region Overide Properties/Methods

    protected override System.Windows.Controls.UserControl ConstructView()
    {
      return new XtFindMultiPartOptionsPage() { DataContext = this };
    }

    protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
    {
      base.OnParameterPropertyChanged(parameter, paramPropertyName);

      // Parameter changes can arrive before ConstructView has produced the page control, and
      // nothing is refreshed until that control exists.
      System.Windows.Controls.UserControl control = _pageControl;
      if (control is null)
        return;

      // An empty property name tells listeners that every property changed, so all bindings reread
      // their values.
      OnPropertyChanged(string.Empty);
      ValidatePartsFieldName();
      ValidateSelectMultiparts();
      ValidateNavigateToMultiparts();
    }

    #endregion Overide Properties/Methods

    #region Properties

    /// <summary>
    /// True if page is complete meaning parameters pass validation
    /// </summary>
    public override bool Complete
    {
      get
      {
        if (!base.Complete)
          return false;
        // For example, AddPartsField true with a name of "  " makes the page incomplete.
        if (AddPartsField && string.IsNullOrWhiteSpace(PartsFieldName))
          return false;
        // The page needs at least one output action. With SelectMultiparts and AddPartsField both
        // false it is incomplete even when valid, and NavigateToMultiparts alone does not complete
        // it.
        return SelectMultiparts || AddPartsField;
      }
    }

    /// <summary>
    /// The parameter is looked up by name on every access. The cast throws if the stored parameter
    /// is not of the expected type.
    /// </summary>
    public XtBooleanValueParameter SelectMultipartsParameter => (XtBooleanValueParameter)_toolVM.Parameters[XtFindMultipartFeaturesTool.ParameterNames.SelectMultiparts];

    public XtBooleanValueParameter NavigateToMultipartsParameter => (XtBooleanValueParameter)_toolVM.Parameters[XtFindMultipartFeaturesTool.ParameterNames.NavigateToMultiparts];

    public XtStringValueParameter MultipartsFieldNameParam => (XtStringValueParameter)_toolVM.Parameters[XtFindMultipartFeaturesTool.ParameterNames.MultipartsFieldName];

    #endregion Properties

    #region

    public bool SelectMultiparts
    {
      get { return SelectMultipartsParameter.Value; }
      set
      {
        OnPropertyChanging(nameof(SelectMultiparts));
        SelectMultipartsParameter.Value = value;
        // UpdateParameters runs after the value is stored and before notification, so listeners
        // and validation see the parameters the tool has updated.
        _tool.UpdateParameters(_toolVM.Parameters, null);
        OnPropertyChanged(nameof(SelectMultiparts));
        ValidateSelectMultiparts();
      }
    }

    public bool NavigateToMultiparts
    {
      get { return NavigateToMultipartsParameter.Value; }
      set
      {
        OnPropertyChanging(nameof(NavigateToMultiparts));
        NavigateToMultipartsParameter.Value = value;
        _tool.UpdateParameters(_toolVM.Parameters, null);
        OnPropertyChanged(nameof(NavigateToMultiparts));
        ValidateNavigateToMultiparts();
      }
    }

    public string PartsFieldName
    {
      get { return MultipartsFieldNameParam.Value; }
      set
      {
        OnPropertyChanging(nameof(PartsFieldName));
        MultipartsFieldNameParam.Value = value;
        OnPropertyChanged(nameof(PartsFieldName));
        ValidatePartsFieldName();
      }
    }

    public bool AddPartsField
    {
      get { return MultipartsFieldNameParam.AddField; }
      set
      {
        OnPropertyChanging(nameof(AddPartsField));
        MultipartsFieldNameParam.AddField = value;
        OnPropertyChanged(nameof(AddPartsField));
        ValidatePartsFieldName();
      }
    }

    /// <summary>
    /// Enabled state is read straight from the parameter. It is refreshed only by the blanket
    /// notification in OnParameterPropertyChanged.
    /// </summary>
    public bool PartsFieldEnabled => MultipartsFieldNameParam.Enabled;

    public string PartsFieldTooltip => MultipartsFieldNameParam.Description;

    /// <summary>
    /// The watermark comes from the parameter's Tooltip, while the tooltip above comes from its
    /// Description.
    /// </summary>
    public string PartsFieldWatermark => MultipartsFieldNameParam.Tooltip;

    public ICommand ClearContentCommand { get; }

    #endregion

    private void ValidatePartsFieldName()
    {
      // When no field is being added, validation is skipped and null results are handed to
      // SetMessages for PartsFieldName.
      var results = AddPartsField ? _tool.ValidateParameter(MultipartsFieldNameParam, _toolVM.Parameters, null, false, false) : null;
      SetMessages(nameof(PartsFieldName), results, markIsTouched: true);
    }

    private void ValidateSelectMultiparts()
    {
      var results = _tool.ValidateParameter(SelectMultipartsParameter, _toolVM.Parameters, null, false, false);
      // Every validation marks its property as touched, so its messages appear even before the
      // user edits that control.
      SetMessages(nameof(SelectMultiparts), results, markIsTouched: true);
    }

    private void ValidateNavigateToMultiparts()
    {
      var results = _tool.ValidateParameter(NavigateToMultipartsParameter, _toolVM.Parameters, null, false, false);
      SetMessages(nameof(NavigateToMultiparts), results, markIsTouched: true);
    }
  }
}
