namespace SoldeVik.IxdaVan.UI.ViewModel
{
  using System.Linq;
  using System.Windows.Input;
  using SoldeVik.IxdaVan.Core;
  using SoldeVik.IxdaVan.Core.Validation;
  using SoldeVik.IxdaVan.UI.View;

  /// <summary>
  /// The options page view model for the XtIdentityFieldsVM.
  /// </summary>
  public sealed class XtIdentityFieldsPageVM : XtBaseParamPageVM
  {
    /// <summary>
    /// Create the view for this view model.
    /// </summary>
    protected override System.Windows.Controls.UserControl ConstructView()
    {
      return new XtIdentityFieldsPage() { DataContext = this };
    }

    /// <summary>
    /// Override Complete to return false if the options are not valid.
    /// </summary>
    public override bool Complete
    {
      get
      {
        if (!base.Complete)
          return false;
        if (SourceIdFieldEnabled && string.IsNullOrWhiteSpace(SourceIdFieldName))
          return false;
        if (OverlayIdFieldEnabled && string.IsNullOrWhiteSpace(OverlayIdFieldName))
          return false;
        return true;
      }
    }

    #region Validation

    /// <summary>
    /// Do validation.
    /// </summary>
    /// <param name="parameter">The changed parameter.</param>
    /// <param name="paramPropertyName">Name of the changed parameter property.</param>
    protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
    {
      var isSourceParameter = SourceIdFieldNameParameter.HostParameters.Contains(parameter);
      if (isSourceParameter || OverlayIdFieldNameParameter.HostParameters.Contains(parameter))
        ValidateFieldNames();
    }

    #endregion

    #region Convenience Properties/Methods

    /// <summary>
    /// Gets the SourceIdFieldName parameter.
    /// </summary>
    private XtStringValueParameter SourceIdFieldNameParameter => (XtStringValueParameter)_toolVM.Parameters[@"SourceIdFieldName"];

    /// <summary>
    /// Gets the OverlayIdFieldName parameter.
    /// </summary>
    private XtStringValueParameter OverlayIdFieldNameParameter => (XtStringValueParameter)_toolVM.Parameters[@"OverlayIdFieldName"];

    /// <summary>
    /// Get/Sets the SourceIdFieldName.
    /// </summary>
    public string SourceIdFieldName
    {
      get { return SourceIdFieldNameParameter.Value; }
      set
      {
        if (value == SourceIdFieldName)
          return;

        OnPropertyChanging(@"SourceIdFieldName");
        SourceIdFieldNameParameter.Value = value;
        OnPropertyChanged(@"SourceIdFieldName");
        ValidateFieldNames();
      }
    }

    /// <summary>
    /// Gets/sets the enabled flag of SourceIdFieldName.
    /// </summary>
    public bool SourceIdFieldEnabled
    {
      get { return SourceIdFieldNameParameter.AddField; }
      set
      {
        if (value == SourceIdFieldEnabled)
          return;

        OnPropertyChanging(@"SourceIdFieldEnabled");
        SourceIdFieldNameParameter.AddField = value;
        OnPropertyChanged(@"SourceIdFieldEnabled");
        ValidateFieldNames();
      }
    }

    /// <summary>
    /// Get/Sets the OverlayIdFieldName.
    /// </summary>
    public string OverlayIdFieldName
    {
      get { return OverlayIdFieldNameParameter.Value; }
      set
      {
        if (value == OverlayIdFieldName)
          return;

        OnPropertyChanging(@"OverlayIdFieldName");
        OverlayIdFieldNameParameter.Value = value;
        OnPropertyChanged(@"OverlayIdFieldName");
        ValidateFieldNames();
      }
    }

    /// <summary>
    /// Gets/sets the enabled flag of OverlayIdFieldName.
    /// </summary>
    public bool OverlayIdFieldEnabled
    {
      get { return OverlayIdFieldNameParameter.AddField; }
      set
      {
        if (value == OverlayIdFieldEnabled)
          return;

        OnPropertyChanging(@"OverlayIdFieldEnabled");
        OverlayIdFieldNameParameter.AddField = value;
        OnPropertyChanged(@"OverlayIdFieldEnabled");
        ValidateFieldNames();
      }
    }

    /// <summary>
    /// Clear the Source ID Field Name text box command.
    /// </summary>
    public ICommand ClearSourceIdCommand { get; }

    /// <summary>
    /// Clear the Overlay ID Field Name text box command.
    /// </summary>
    public ICommand ClearOverlayIdCommand { get; }

    /// <summary>
    /// Validates the source ID and overlay ID field names.
    /// </summary>
    private void ValidateFieldNames()
    {
      ValidateFieldName(SourceIdFieldEnabled, SourceIdFieldNameParameter, @"SourceIdFieldName");
      ValidateFieldName(OverlayIdFieldEnabled, OverlayIdFieldNameParameter, @"OverlayIdFieldName");
      _toolVM.OnErrorPropertyChange();
      _toolVM.OnWarningPropertyChange();
    }

    /// <summary>
    /// Validate field.
    /// </summary>
    /// <param name="fieldEnabled">Whether the field is enabled.</param>
    /// <param name="parameter">The parameter.</param>
    /// <param name="propertyName">Name of the property.</param>
    private void ValidateFieldName(bool fieldEnabled, IXtParameter parameter, string propertyName)
    {
      IXtValidationResult validationResult = fieldEnabled ? _tool.ValidateParameter(parameter, _toolVM.Parameters) : null;
      SetMessages(propertyName, validationResult);
    }

    /// <summary>
    /// Clear the Source ID Field Name text box.
    /// </summary>
    /// <param name="parameter">The clear command parameter</param>
    private void OnClearSourceIdCommand(object parameter)
    {
      SourceIdFieldName = string.Empty;
    }

    /// <summary>
    /// Clear the Overlay ID Field Name text box.
    /// </summary>
    /// <param name="parameter">The clear command parameter</param>
    private void OnClearOverlayIdCommand(object parameter)
    {
      OverlayIdFieldName = string.Empty;
    }
    #endregion
  }
}
