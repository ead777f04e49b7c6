namespace SoldeVik.IxdaVan.UI.ViewModel
{
  using System.Linq;
  using System.Windows.Input;
  using SoldeVik.IxdaVan.Core;
  using SoldeVik.IxdaVan.Core.Validation;
  using SoldeVik.IxdaVan.UI.View;

  /// <summary>
  /// The options page view model for the XtGraphics2ShapesVM.
  /// </summary>
  public sealed class XtGraphics2ShapesOptionsPageVM : XtBaseParamPageVM
  {
    /// <summary>
    /// Create the view for this view model.
    /// </summary>
    protected override System.Windows.Controls.UserControl ConstructView()
    {
      return new XtGraphics2ShapesOptionsPage() { DataContext = this };
    }

    /// <summary>
    /// Override complete to return false if the field names are not valid.
    /// </summary>
    public override bool Complete
    {
      get
      {
        if (!base.Complete)
          return false;
        if (IdFieldEnabled && string.IsNullOrWhiteSpace(IdFieldName))
          return false;
        if (TextFieldEnabled && string.IsNullOrWhiteSpace(TextFieldName))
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
      var isSourceParameter = IdFieldNameParameter?.HostParameters?.Any(a => a.Name == parameter.Name) == true;
      if (isSourceParameter || TextFieldNameParameter?.HostParameters?.Any(a => a.Name == parameter.Name) == true)
        ValidateFieldNames();
    }

    #endregion

    #region Convenience Properties/Methods

    /// <summary>
    /// <para>Keyword: IdFieldName</para>
    /// <para>Argument Name: idFieldName</para>
    /// <para>Data Type: GPString</para>
    /// <para>Help: Field name for unique ID</para>
    /// </summary>
    public XtStringValueParameter IdFieldNameParameter => (XtStringValueParameter)_toolVM.Parameters[@"IdFieldName"];

    /// <summary>
    /// <para>Keyword: TextFieldName</para>
    /// <para>Argument Name: textFieldName</para>
    /// <para>Data Type: GPString</para>
    /// <para>Help: Field name for text</para>
    /// </summary>
    public XtStringValueParameter TextFieldNameParameter => (XtStringValueParameter)_toolVM.Parameters[@"TextFieldName"];

    /// <summary>
    /// <para>Keyword: DeleteGraphics</para>
    /// <para>Argument Name: deleteGraphics</para>
    /// <para>Data Type: GPBoolean</para>
    /// <para>Help: Delete the source graphics</para>
    /// </summary>
    public XtBooleanValueParameter DeleteGraphicsParameter => (XtBooleanValueParameter)_toolVM.Parameters[@"DeleteGraphics"];

    /// <summary>
    /// Get/Sets the IdFieldName.
    /// </summary>
    public string IdFieldName
    {
      get { return IdFieldNameParameter.Value; }
      set
      {
        OnPropertyChanging(@"IdFieldName");
        IdFieldNameParameter.Value = value;
        OnPropertyChanged(@"IdFieldName");
        ValidateFieldNames();
      }
    }

    /// <summary>
    /// Gets the description of IdFieldName parameter.
    /// </summary>
    public string IdFieldNameDescription => IdFieldNameParameter.Description;

    /// <summary>
    /// Gets the tooltip of IdFieldName parameter.
    /// </summary>
    public string IdFieldNameToolTip => IdFieldNameParameter.Tooltip;

    /// <summary>
    /// Gets/sets the enabled flag of IdFieldName.
    /// </summary>
    public bool IdFieldEnabled
    {
      get { return IdFieldNameParameter.AddField; }
      set
      {
        OnPropertyChanging(@"IdFieldEnabled");
        IdFieldNameParameter.AddField = value;
        OnPropertyChanged(@"IdFieldEnabled");
        ValidateFieldNames();
      }
    }

    /// <summary>
    /// Get/Sets the TextFieldName.
    /// </summary>
    public string TextFieldName
    {
      get { return TextFieldNameParameter.Value; }
      set
      {
        OnPropertyChanging(@"TextFieldName");
        TextFieldNameParameter.Value = value;
        OnPropertyChanged(@"TextFieldName");
        ValidateFieldNames();
      }
    }

    /// <summary>
    /// Gets the description of TextFieldName parameter.
    /// </summary>
    public string TextFieldNameDescription => TextFieldNameParameter.Description;

    /// <summary>
    /// Gets the tooltip of TextFieldName parameter.
    /// </summary>
    public string TextFieldNameToolTip => TextFieldNameParameter.Tooltip;

    /// <summary>
    /// Gets/sets the enabled flag of TextFieldName.
    /// </summary>
    public bool TextFieldEnabled
    {
      get { return TextFieldNameParameter.AddField; }
      set
      {
        OnPropertyChanging(@"TextFieldEnabled");
        TextFieldNameParameter.AddField = value;
        OnPropertyChanged(@"TextFieldEnabled");
        ValidateFieldNames();
      }
    }

    /// <summary>
    /// Gets the description of DeleteGraphics parameter.
    /// </summary>
    public string DeleteGraphicsDescription => DeleteGraphicsParameter.Description;

    /// <summary>
    /// Gets the tooltip of DeleteGraphics parameter.
    /// </summary>
    public string DeleteGraphicsLabel => DeleteGraphicsParameter.Tooltip;

    /// <summary>
    /// Clear the ID Field Name text box command.
    /// </summary>
    public ICommand ClearIdFieldCommand { get; }

    /// <summary>
    /// Clear the Text Field Name text box command.
    /// </summary>
    public ICommand ClearTextFieldCommand { get; }

    /// <summary>
    /// Validates the ID and text field names.
    /// </summary>
    private void ValidateFieldNames()
    {
      _tool.UpdateParameters(_toolVM.Parameters, null);
      ValidateFieldName(IdFieldEnabled, IdFieldNameParameter, @"IdFieldName");
      ValidateFieldName(TextFieldEnabled, TextFieldNameParameter, @"TextFieldName");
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
    /// Clear the ID Field Name text box.
    /// </summary>
    /// <param name="parameter">The clear command parameter</param>
    private void OnClearIdFieldCommand(object parameter)
    {
      IdFieldName = string.Empty;
    }

    /// <summary>
    /// Clear the Text Field Name text box.
    /// </summary>
    /// <param name="parameter">The clear command parameter</param>
    private void OnClearTextFieldCommand(object parameter)
    {
      TextFieldName = string.Empty;
    }

    #endregion
  }
}
