using System;

using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.Core;
using System.Xml;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
  /// <summary>
  /// Provides a ViewModel for the Precision field property.
  /// </summary>
  public sealed class XtFieldPrecisionPropertyVM : XtFieldPropertyVM<Int32>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="XtFieldPrecisionPropertyVM"/> class.
    /// </summary>
    public XtFieldPrecisionPropertyVM()
      : base(FieldPropertyType.Precision) { }

    /// <summary>
    /// Reads the value of the Precision property.
    /// </summary>
    /// <param name="field">The field to read the value from.</param>
    /// <returns>The value of the Precision property of the given field.</returns>
    protected override int ReadInternal(IXtField field)
    {
      return field.Precision;
    }

    /// <summary>
    /// Writes the Precision property to the given field.
    /// </summary>
    /// <param name="field">The field to write the value to.</param>
    /// <param name="value">The value of the Precision property we're going to write.</param>
    protected override void WriteInternal(IXtField field, int value)
    {
      field.Precision = value;
    }

    /// <summary>
    /// Reads the value from a given XML stream.
    /// No missleading names, <paramref name="reader"/> already points to an element designated to this sub view model instance.
    /// </summary>
    /// <param name="reader">The XML reader to read xml from.</param>
    protected override void ReadXmlInternal(XmlReader reader)
    {
      if (reader.MoveToContent() == XmlNodeType.Element)
        Value = reader.ReadElementContentAsInt();
    }

    /// <summary>
    /// Writes the Precision property to a given XML stream.
    /// </summary>
    /// <param name="writer">The xml writer to write xml to.</param>
    protected override void WriteXmlInternal(XmlWriter writer)
    {
      writer.WriteValue(Value);
    }
  }
}
