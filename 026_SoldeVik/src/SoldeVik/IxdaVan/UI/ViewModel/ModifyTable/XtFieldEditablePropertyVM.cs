using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
  /// <summary>
  /// Provides a ViewModel for the Editable field property.
  /// </summary>
  public sealed class XtFieldEditablePropertyVM : XtFieldPropertyVM<Boolean>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="XtFieldEditablePropertyVM"/> class.
    /// </summary>
    public XtFieldEditablePropertyVM()
      : base(FieldPropertyType.Editable) {
      IsEditable = false;
      Value = true;
    }

    /// <summary>
    /// Reads the value of the Editable property.
    /// </summary>
    /// <param name="field">The field to read the value from.</param>
    /// <returns>The value of the Editable property of the given field.</returns>
    protected override bool ReadInternal(IXtField field)
    {
      return field.Editable;
    }

    /// <summary>
    /// Writes the Editable property to the given field.
    /// </summary>
    /// <param name="field">The field to write the value to.</param>
    /// <param name="value">The value of the Editable property we're going to write.</param>
    protected override void WriteInternal(IXtField field, bool value)
    {
      field.Editable = value;
    }

    /// <summary>
    /// Reads the value from a given XML stream.
    /// No missleading names, <paramref name="reader"/> already points to an element designated to this sub view model instance.
    /// </summary>
    /// <param name="reader">The XML reader to read xml from.</param>
    protected override void ReadXmlInternal(XmlReader reader)
    {
      if (reader.MoveToContent() == XmlNodeType.Element)
        Value = reader.ReadElementContentAsBoolean();
    }

    /// <summary>
    /// Writes the Editable property to a given XML stream.
    /// </summary>
    /// <param name="writer">The xml writer to write xml to.</param>
    protected override void WriteXmlInternal(XmlWriter writer)
    {
      writer.WriteValue(Value);
    }
  }
}
