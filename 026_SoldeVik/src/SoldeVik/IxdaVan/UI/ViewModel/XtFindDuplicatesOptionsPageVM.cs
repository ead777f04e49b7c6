/*
 * Presents a duplicate-finding tool's options page by exposing four tool parameters, looked up by
 * resource-key names in the tool view model's parameter collection, as bindable properties. A
 * setter writes the parameter value and raises change notifications. It then passes the whole
 * parameter set back to the tool through UpdateParameters and revalidates that one parameter,
 * storing the messages under its key. Complete and Error read those stored messages together with
 * the two toggle view models. Changes made elsewhere reach OnParameterPropertyChanged and trigger
 * the same validation.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtFindDuplicatesOptionsPageVM : XtBaseParamPageVM
  {
    public XtFindDuplicatesOptionsPageVM(IXtTool tool, XtBaseToolVM toolVM)
      : base(tool, toolVM)
    {
      _title = Resources.XtFindDuplicatesOptionsPage_DisplayName;

      // Each toggle maps a checkbox state onto one of the two enum values passed here.
      RemoveDuplicatesVM = new XtEnumAsBooleanControlVM<ActionType>(tool, toolVM, RemoveDuplicatesParam, ActionType.DISABLE, ActionType.COPY);
      CopyOnlyDuplicatesVM = new XtEnumAsBooleanControlVM<OutputRecordsOption>(tool, toolVM, CopyOnlyDuplicatesParam, OutputRecordsOption.NOCOPY, OutputRecordsOption.COPY);

      // The cast to XtFindDuplicatesTool throws if the page is built for any other tool type.
      XtGpUtilities.SetupDefaultFieldValue(IndexFieldNameParam, ((XtFindDuplicatesTool)tool).IndexFieldName);

      // Clearing goes through the IndexFieldName setter, so notifications, UpdateParameters and
      // validation all run. The resulting blank name then skips ValidateParameter.
      ClearIndexFieldNameCommand = new RelayCommand(_ => IndexFieldName = string.Empty);
    }


    #region Parameters

    /// <summary>
    /// These lookups run on every access. A cast throws if the parameter stored under a key has a
    /// different type.
    /// </summary>
    XtEnumValueParameter<ActionType> RemoveDuplicatesParam => (XtEnumValueParameter<ActionType>)_toolVM.Parameters[Resources.XtFindDuplicatesOptionsPage_RemoveDuplicatesVM];
    XtEnumValueParameter<OutputRecordsOption> CopyOnlyDuplicatesParam => (XtEnumValueParameter<OutputRecordsOption>)_toolVM.Parameters[Resources.XtFindDuplicatesOptionsPage_CopyOnlyDuplicatesVM];
    XtEnumValueParameter<GroupingIndexType> IndexTypeParam => (XtEnumValueParameter<GroupingIndexType>)_toolVM.Parameters[Resources.XtFindDuplicatesOptionsPage_IndexTypeParam];
    XtStringValueParameter IndexFieldNameParam => (XtStringValueParameter)_toolVM.Parameters[Resources.XtFindDuplicatesOptionsPage_IndexFieldNameParam];

    public XtEnumAsBooleanControlVM<ActionType> RemoveDuplicatesVM { get; private set; }
    public XtEnumAsBooleanControlVM<OutputRecordsOption> CopyOnlyDuplicatesVM { get; private set; }

    public string IndexTypeDisplayName => IndexTypeParam.DisplayName;
    public bool IndexTypeEnabled => IndexTypeParam.Enabled;
    public GroupingIndexType IndexType
    {
      get => IndexTypeParam.Value;
      set
      {
        // The equality guard stops a re-bound identical value from triggering UpdateParameters and
        // validation again.
        if (IndexTypeParam.Value != value)
        {
          OnPropertyChanging(Resources.XtFindDuplicatesOptionsPage_IndexTypeParam);
          IndexTypeParam.Value = value;
          OnPropertyChanged(Resources.XtFindDuplicatesOptionsPage_IndexTypeParam);
          // UpdateParameters is called before ValidateIndexType, so validation runs after the tool
          // has received the new value.
          _tool.UpdateParameters(_toolVM.Parameters);
          ValidateIndexType();
        }
      }
    }
    public string IndexFieldNameDisplayName => IndexFieldNameParam.DisplayName;
    public string IndexFieldNameDescription => IndexFieldNameParam.Description;
    public string IndexFieldNameTooltip => IndexFieldNameParam.Tooltip;
    public bool IndexFieldNameEnabled => IndexFieldNameParam.Enabled;
    public string IndexFieldName
    {
      get => IndexFieldNameParam.Value;
      set
      {
        if (IndexFieldNameParam.Value != value)
        {
          OnPropertyChanging(Resources.XtFindDuplicatesOptionsPage_IndexFieldNameParam);
          IndexFieldNameParam.Value = value;
          OnPropertyChanged(Resources.XtFindDuplicatesOptionsPage_IndexFieldNameParam);
          _tool.UpdateParameters(_toolVM.Parameters);
          ValidateIndexFieldName();
        }
      }
    }
    public ICommand ClearIndexFieldNameCommand { get; private set; }

    #endregion

    #region Page

    public override bool Complete
    {
      get
      {
        if (!base.Complete)
          return false;

        // Only an enabled remove-duplicates parameter set to COPY requires an index field name.
        // For example, enabled with DISABLE returns true even when the name is blank.
        if (RemoveDuplicatesParam.Enabled && RemoveDuplicatesParam.Value == ActionType.COPY)
          return !IndexFieldNameParam.IsEmpty;

        return true;
      }
    }

    public override string Error
    {
      get
      {
        // When the value is not COPY, only the remove-duplicates toggle's error is reported, and
        // messages stored for the other parameters are not gathered.
        if (RemoveDuplicatesParam.Value != ActionType.COPY)
          return RemoveDuplicatesVM.Error;

        var sb = new StringBuilder();

        if (RemoveDuplicatesParam.Enabled)
        {
          var error = RemoveDuplicatesVM.Error;
          if (!string.IsNullOrWhiteSpace(error))
            sb.AppendLine(error);
        }
        if (CopyOnlyDuplicatesParam.Enabled)
        {
          var error = CopyOnlyDuplicatesVM.Error;
          if (!string.IsNullOrWhiteSpace(error))
            sb.AppendLine(error);
        }
        if (IndexTypeParam.Enabled)
        {
          foreach (var msg in Messages.GetErrors(Resources.XtFindDuplicatesOptionsPage_IndexTypeParam))
            sb.AppendLine(msg.Message);
        }
        if (IndexFieldNameParam.Enabled)
        {
          foreach (var msg in Messages.GetErrors(Resources.XtFindDuplicatesOptionsPage_IndexFieldNameParam))
            sb.AppendLine(msg.Message);
        }

        // Trim drops the newline left by the last AppendLine. If nothing was appended, the result
        // is an empty string.
        return sb.ToString().Trim();
      }
    }

    #endregion

    #region Control Construction

    protected override UserControl ConstructView()
    {
      return new XtFindDuplicatesOptionsPage();
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
      // The toggles are disposed only on the first Dispose call with disposing true, while the
      // base class is always called.
      if (!IsDisposed)
      {
        if (disposing)
        {
          RemoveDuplicatesVM?.Dispose();
          CopyOnlyDuplicatesVM?.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
    {
      if (parameter == IndexTypeParam)
      {
        // Only a whole-parameter refresh (null or empty property name) or an Enabled change is
        // handled. Changes to other properties of these two parameters are ignored.
        if (string.IsNullOrEmpty(paramPropertyName) || paramPropertyName == ParameterPropertyNames.Parameter.Enabled)
        {
          OnPropertyChanged(Resources.XtFindDuplicatesOptionsPage_IndexTypeDisplayName);
          ValidateIndexType();
        }
      }
      else if (parameter == IndexFieldNameParam)
      {
        if (string.IsNullOrEmpty(paramPropertyName) || paramPropertyName == ParameterPropertyNames.Parameter.Enabled)
        {
          OnPropertyChanged(Resources.XtFindDuplicatesOptionsPage_IndexFieldNameValue);
          ValidateIndexFieldName();
        }
      }
      else if (IndexFieldNameParam.HostParameters.Any(p => p.Name == parameter.Name))
      {
        // Any change on a host parameter of the index field, matched by name, revalidates the
        // field name whichever property changed.
        OnPropertyChanged(Resources.XtFindDuplicatesOptionsPage_IndexFieldNameValue);
        ValidateIndexFieldName();
      }
    }

    void ValidateIndexType()
    {
      // A disabled parameter passes null to SetMessages instead of being validated.
      var result = IndexTypeParam.Enabled ? _tool.ValidateParameter(IndexTypeParam, _toolVM.Parameters) : null;
      SetMessages(Resources.XtFindDuplicatesOptionsPage_IndexTypeParam, result, true);
    }
    void ValidateIndexFieldName()
    {
      // A blank name also skips validation, so it yields no field message. Complete still reports
      // the page incomplete in that case through IsEmpty.
      var result = IndexFieldNameParam.Enabled && !string.IsNullOrWhiteSpace(IndexFieldName) ? _tool.ValidateParameter(IndexFieldNameParam, _toolVM.Parameters) : null;
      SetMessages(Resources.XtFindDuplicatesOptionsPage_IndexFieldNameParam, result, true);
    }
  }
}
