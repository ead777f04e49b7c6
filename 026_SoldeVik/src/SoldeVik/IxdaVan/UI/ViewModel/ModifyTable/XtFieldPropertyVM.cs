using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

using Localization2;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ModifyTable;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
  /// <summary>
  /// Provides the base view model for field properties.
  /// </summary>
  public abstract class XtFieldPropertyVM : XtBaseVM, IXmlSerializable
  {
    #region [Constants]
    private static readonly String _resPrefix = "F_";
    /// <summary>
    /// The name of the field property XML element.
    /// </summary> 
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    protected internal const String RootXmlElementName = "Property";
    /// <summary>
    /// The name of the PropertyType XML element.
    /// </summary>
    protected internal const String PropertyTypeXmlElementName = "PropertyType";
    /// <summary>
    /// The name of the IsVisible XML element.
    /// </summary>
    protected internal const String IsVisibleXmlElementName = "IsVisible";
    /// <summary>
    /// The name of the IsEditable XML element.
    /// </summary>
    protected internal const String IsEditableXmlElementName = "IsEditable";
    /// <summary>
    /// The name of the IsExpanded XML element.
    /// </summary>
    protected internal const String IsExpandedXmlElementName = "IsExpanded";
    #endregion

    #region [Fields]
    /// <summary>
    /// A reference to the current field property value.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
    protected object _value;
    /// <summary>
    /// A reference to the current field instance.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
    protected IXtField _field;

    private Boolean _isExpanded;
    private Boolean _isVisible = true;
    private Boolean _isEditable = true;
    #endregion

    #region [Constructor]
    /// <summary>
    /// Initializes a new instance of the <see cref="XtFieldPropertyVM"/> class.
    /// </summary>
    /// <param name="propertyType">The current field property type.</param>
    /// <param name="field">The current field instance.</param>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    protected XtFieldPropertyVM(FieldPropertyType propertyType, IXtField field)
    {
      if (!Enum.IsDefined(typeof(FieldPropertyType), propertyType))
        throw new InvalidEnumArgumentException("propertyType", (int)propertyType, typeof(FieldPropertyType));

      PropertyType = propertyType;
      _field = field;
      { // Localize captions.
        var type = propertyType.ToString();
        var resMan = ModifyTableResources.ResourceManager;
        var ci = ConfigurationManager.CurrentUiCulture;
        Caption = resMan.GetString(_resPrefix + type + "_Caption", ci);
        DisplayName = resMan.GetString(_resPrefix + type + "_DisplayName", ci);
        if (DisplayName == null) { DisplayName = Caption; }
        Description = resMan.GetString(_resPrefix + type + "_Description", ci);
      }
    }
    #endregion

    #region [Properties]
    /// <summary>
    /// Gets the property type.
    /// </summary>
    public FieldPropertyType PropertyType { get; private set; }
    /// <summary>
    /// Gets the caption of the field property.
    /// </summary>
    public String Caption { get; private set; }
    /// <summary>
    /// Gets the DisplayName of the field property.
    /// </summary>
    public String DisplayName { get; private set; }
    /// <summary>
    /// Gets the description of the field property.
    /// </summary>
    public virtual String Description { get; private set; }
    
    /// <summary>
    /// Gets or sets a value indicating that the ViewModel is editable.
    /// </summary>
    public Boolean IsEditable
    {
      get { return _isEditable; }
      set
      {
        SetProperty(ref _isEditable, value, "IsEditable");
      }
    }
    /// <summary>
    /// Gets or sets a value indicating that the property is expanded.
    /// </summary>
    public Boolean IsExpanded
    {
      get { return _isExpanded; }
      set
      {
        SetProperty(ref _isExpanded, value, "IsExpanded");
      }
    }
    /// <summary>
    /// Gets or sets a value indicating that the ViewModel is visible.
    /// </summary>
    public Boolean IsVisible
    {
      get { return _isVisible; }
      set
      {
        if (value == _isVisible) return;
        OnPropertyChanging("IsVisible");
        _isVisible = value;
        OnPropertyChanged("IsVisible");
      }
    }
    #endregion

    #region [Member Functions]
    /// <summary>
    /// Writes the property value to a given field instance.
    /// </summary>
    /// <param name="field">The field to write the value to.</param>
    public abstract void Write(IXtField field);

    /// <summary>
    /// Reads the property value of a given field instance.
    /// </summary>
    /// <param name="field">The field to read the value from.</param>
    public abstract void Read(IXtField field);

    /// <summary>
    /// Gets a list of errors for this property.
    /// </summary>
    /// <returns>A list of errors.</returns>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    internal IEnumerable<String> GetErrors()
    {
      return Messages.GetErrors("Value").Select(x => x.Message);
    }

    /// <summary>
    /// Sets the error messages to this property.
    /// </summary>
    /// <param name="messages">A list of error messages.</param>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
    internal void SetErrors(params String[] messages)
    {
      Messages.SetErrors("Value", messages);
      OnPropertyChanged("CaptionStatus");
      OnPropertyChanged("IsValid");
      OnErrorsChanged("Value");
    }

    /// <summary>
    /// Gets a list of warnings for this property.
    /// </summary>
    /// <returns>A list of warnings.</returns>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    internal IEnumerable<String> GetWarnings()
    {
      return Messages.GetWarnings("Value").Select(x => x.Message);
    }

    /// <summary>
    /// Sets the warning messages to this property.
    /// </summary>
    /// <param name="messages">A list of warning messages.</param>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
    internal void SetWarnings(params String[] messages)
    {
      Messages.SetWarnings("Value", messages);
      OnPropertyChanged("CaptionStatus");
      OnPropertyChanged("HasWarnings");
      OnErrorsChanged("Value");
    }

    /// <summary>
    /// Clears all error and warning messages from the property.
    /// </summary>
    internal void ClearMessages()
    {
      Messages.Clear();
      OnPropertyChanged("CaptionStatus");
      OnPropertyChanged("IsValid");
      OnPropertyChanged("HasWarnings");
      OnErrorsChanged("Value");
    }
    #endregion

    #region [IXmlSerializable Implementation]
    /// <summary>
    /// Not Implemented. Returns null.
    /// </summary>
    /// <returns>null</returns>
    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
    XmlSchema IXmlSerializable.GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Reads this sub view model from an XML stream.
    /// </summary>
    /// <param name="reader">The XML reader to read xml from.</param>
    public void ReadXml(XmlReader reader)
    {
      if (reader == null)
        throw new ArgumentNullException("reader");

      var root = XElement.Load(reader);
      if (root == null || root.IsEmpty || (root.Name != "Property")) { return; }

      {
        FieldPropertyType type;
        var xType = root.Attribute("PropertyType");
        if (!Enum.TryParse(xType == null ? null : xType.Value, true, out type) || type != PropertyType)
          throw new InvalidOperationException("Property type mismatch.");
      }
      _isVisible = XmlConvert.ToBoolean(root.Attribute("IsVisible") == null ? null : root.Attribute("IsVisible").Value);
      _isEditable = XmlConvert.ToBoolean(root.Attribute("IsEditable") == null ? null : root.Attribute("IsEditable").Value);
      _isExpanded = XmlConvert.ToBoolean(root.Attribute("IsExpanded") == null ? null : root.Attribute("IsExpanded").Value);

      using (var r = root.CreateReader()) { ReadXmlInternal(r); }
    }
    /// <summary>
    /// Writes this sub view model to an XML stream.
    /// </summary>
    /// <param name="writer">The xml writer to write xml to.</param>
    [SuppressMessage("Microsoft.Security", "CA2103:ReviewImperativeSecurity")]
    public void WriteXml(XmlWriter writer)
    {
      if (writer == null)
        throw new ArgumentNullException("writer");

      var root = new XElement("Property",
        new XAttribute("PropertyType", Enum.GetName(typeof(FieldPropertyType), PropertyType)),
        new XAttribute("IsVisible", XmlConvert.ToString(IsVisible)),
        new XAttribute("IsEditable", XmlConvert.ToString(IsEditable)),
        new XAttribute("IsExpanded", XmlConvert.ToString(IsExpanded)));

      using (var w = root.CreateWriter()) { WriteXmlInternal(w); }

      root.WriteTo(writer);
    }
    /// <summary>
    /// Writes the value of the field proeprty to a given XML stream.
    /// </summary>
    /// <param name="writer">The xml writer to write xml to.</param>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    protected abstract void WriteXmlInternal(XmlWriter writer);
    /// <summary>
    /// Reads the value for the field property from a given XML stream.
    /// </summary>
    /// <param name="reader">The XML reader to read xml from.</param>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    protected abstract void ReadXmlInternal(XmlReader reader);
    #endregion
  }

  /// <summary>
  /// Provides the base typed view model for field properties.
  /// </summary>
  /// <typeparam name="TValue">The (editable) value type of the field.</typeparam>
  public abstract class XtFieldPropertyVM<TValue> : XtFieldPropertyVM
  {
    #region [Constructor]
    /// <summary>
    /// Initializes a new instance of the <see cref="XtFieldPropertyVM{TValue}"/> class.
    /// </summary>
    /// <param name="propertyType">The property type.</param>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    protected XtFieldPropertyVM(FieldPropertyType propertyType)
      : base(propertyType, null)
    {
      _value = default(TValue);
    }
    #endregion

    #region [Properties]
    /// <summary>
    /// Gets or sets the field property value.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames")]
    public virtual TValue Value
    {
      get { return (TValue)_value; }
      set
      {
        if (Equals(_value, value)) { return; }
        OnPropertyChanging("Value");
        _value = value;
        OnPropertyChanged("Value");
      }
    }
    #endregion

    #region [Member Functions]
    /// <summary>
    /// Reads the property value of a given field instance.
    /// </summary>
    /// <param name="field">The field to read the value from.</param>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public sealed override void Read(IXtField field)
    {
      Value = ReadInternal(field);
    }
    /// <summary>
    /// Writes the property value to a given field instance.
    /// </summary>
    /// <param name="field">The field to write the value to.</param>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public sealed override void Write(IXtField field)
    {
      WriteInternal(field, Value);
    }

    /// <summary>
    /// Reads the property value of a given field instance.
    /// </summary>
    /// <param name="field">The field to read the value from.</param>
    /// <returns>The property value of the given field.</returns>
    protected abstract TValue ReadInternal(IXtField field);
    /// <summary>
    /// Writes the property value to a given field instance.
    /// </summary>
    /// <param name="field">The field to write the value to.</param>
    /// <param name="value">The value to write.</param>
    protected abstract void WriteInternal(IXtField field, TValue value);
    #endregion
  }
}
