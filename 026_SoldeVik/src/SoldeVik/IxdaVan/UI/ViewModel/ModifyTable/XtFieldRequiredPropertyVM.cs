using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
  /// <summary>
  /// Provides a ViewModel for the Required field property.
  /// </summary>
  public sealed class XtFieldRequiredPropertyVM : XtFieldPropertyVM<Boolean>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="XtFieldRequiredPropertyVM"/> class.
    /// </summary>
    public XtFieldRequiredPropertyVM()
      : base(FieldPropertyType.Required) {
        IsEditable = false;
    }

    /// <summary>
    /// Reads the value of the Required property.
    /// </summary>
    /// <param name="field">The field to read the value from.</param>
    /// <returns>The value of the Required property of the given field.</returns>
    protected override bool ReadInternal(IXtField field)
    {
      return field.Required;
    }

    /// <summary>
    /// Writes the Required property to the given field.
    /// </summary>
    /// <param name="field">The field to write the value to.</param>
    /// <param name="value">The value of the Required property we're going to write.</param>
    protected override void WriteInternal(IXtField field, bool value)
    {
      field.Required = value;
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
    /// Writes the Required property to a given XML stream.
    /// </summary>
    /// <param name="writer">The xml writer to write xml to.</param>
    protected override void WriteXmlInternal(XmlWriter writer)
    {
      writer.WriteValue(Value);
    }
  }
}
