using System;


namespace SoldeVik.IxdaVan.Core
{
  /// <summary>
  /// Structure containing validation results and error messages for <see cref="IXtField">XtFields</see>.
  /// </summary>
  public sealed class XtFieldValidationResult
  {
    XtFieldValidationErrorType _error;
    IXtField _originalField, _validField, _existingField;
    Boolean
      _isNew,
      _isExistingFieldTypeCompatible,
      _isExistingFieldTypeExact,
      _isReserved,
      _isSpecifiedRepeatedly;
    String _customMessage;


    /// <summary>
    /// Gets a value specifying whether the field is valid (no error detected).
    /// </summary>
    public Boolean IsOk
    {
      get { return this.Error == XtFieldValidationErrorType.NoError; }
    }

    /// <summary>
    /// Gets or sets the detected error.
    /// </summary>
    public XtFieldValidationErrorType Error
    {
      get { return _error; }
      set { _error = value; }
    }


    /// <summary>
    /// Gets or sets the field specified by user.
    /// </summary>
    public IXtField OriginalField
    {
      get { return _originalField; }
      set { _originalField = value; }
    }

    /// <summary>
    /// Gets or sets the valid, sanitized field.
    /// </summary>
    public IXtField ValidField
    {
      get { return _validField; }
      set { _validField = value; }
    }

    /// <summary>
    /// Existing field with same name as specified.
    /// </summary>
    public IXtField ExistingField
    {
      get { return _existingField; }
      set { _existingField = value; }
    }

    /// <summary>
    /// Specifies whether the field is new to the destination (does not exist in the target destination table); otherwise, the field exists.
    /// </summary>
    public Boolean IsFieldNew
    {
      get { return _isNew; }
      set { _isNew = value; }
    }

    /// <summary>
    /// Specifies whether the type specified for the existing field is compatible with it.
    /// </summary>
    public Boolean IsExistingFieldTypeCompatible
    {
      get { return _isExistingFieldTypeCompatible; }
      set { _isExistingFieldTypeCompatible = value; }
    }

    /// <summary>
    /// Specifies whether the field has exactly the same type as the type specified for duplicate field.
    /// </summary>
    public Boolean IsExistingFieldTypeExact
    {
      get { return _isExistingFieldTypeExact; }
      set { _isExistingFieldTypeExact = value; }
    }

    /// <summary>
    /// Specifies whether the field name has been flagged as a reserved word by a data store.
    /// </summary>
    public Boolean IsReservedWord
    {
      get { return _isReserved; }
      set { _isReserved = value; }
    }

    /// <summary>
    /// Specifies whether any field was specified multiple times.
    /// </summary>
    public Boolean SpecifiedMultipleTimes
    {
      get { return _isSpecifiedRepeatedly; }
      set { _isSpecifiedRepeatedly = value; }
    }

    /// <summary>
    /// Custom message to report. Use along with <see cref="XtFieldValidationErrorType.Custom"/>.
    /// </summary>
    public String CustomErrorMessage
    {
      get { return _customMessage; }
      set { _customMessage = value; }
    }

    /// <summary>
    /// Whether the name of <see cref="OriginalField"/> was changed by sanitization.
    /// </summary>
    Boolean IsNameChanged
    {
      get
      {
        String name1 = this.OriginalField?.Name ?? String.Empty;
        String name2 = this.ValidField?.Name ?? String.Empty;
        return !String.Equals(name1, name2, StringComparison.InvariantCultureIgnoreCase);
      }
    }

    /// <summary>
    /// Gets the error message.
    /// </summary>
    public String GetErrorMessage(Boolean allowExistingField = false)
    {
      if (this.IsOk) return String.Empty;
      String message = String.Empty;

      switch (this.Error)
      {
        case XtFieldValidationErrorType.SqlReservedWord:
          message = IxdaVan.Core.Properties.Resources.XtFieldValidationErrorType_SqlReservedWord;
          break;

        case XtFieldValidationErrorType.InvalidNameLength:
          message = IxdaVan.Core.Properties.Resources.XtFieldValidationErrorType_InvalidNameLength;
          break;

        case XtFieldValidationErrorType.DuplicatedName:
          if (this.SpecifiedMultipleTimes)
            message = IxdaVan.Core.Properties.Resources.XtFieldValidationErrorType_DuplicatedInTheDialog;

          else if (this.IsReservedWord)
            message = IxdaVan.Core.Properties.Resources.XtFieldValidationErrorType_GeodatabaseReservedWord;

          else if (!this.IsFieldNew && !(this.ExistingField?.Editable ?? false))
            message = IxdaVan.Core.Properties.Resources.XtFieldValidationErrorType_NoneditableExistingFieldType;

          else if (!this.IsFieldNew && !this.IsExistingFieldTypeCompatible)
            message = IxdaVan.Core.Properties.Resources.XtFieldValidationErrorType_IncompatibleExistingFieldType;

          else if (allowExistingField)
            break;

          else message = IxdaVan.Core.Properties.Resources.XtFieldValidationErrorType_DuplicatedName;
          break;

        case XtFieldValidationErrorType.InvalidCharacter:
          message = IxdaVan.Core.Properties.Resources.XtFieldValidationErrorType_InvalidCharacter;
          break;

        case XtFieldValidationErrorType.Custom:
          message = this.CustomErrorMessage;
          break;
      }

      if (String.IsNullOrWhiteSpace(message))
        return message;

      if (this.IsNameChanged)
        message += "\r\n" + String.Format(IxdaVan.Core.Properties.Resources.XtFieldNameReplace, this.ValidField.Name);
      
      return message;
    }
  }
}
