using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
  /// <summary>
  /// Provides a ViewModel for the Name field property.
  /// </summary>
  public sealed class XtFieldNamePropertyVM : XtFieldPropertyVM<String>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="XtFieldNamePropertyVM"/> class.
    /// </summary>
    public XtFieldNamePropertyVM()
      : base(FieldPropertyType.Name) { }

    /// <summary>
    /// Reads the value of the Name property.
    /// </summary>
    /// <param name="field">The field to read the value from.</param>
    /// <returns>The value of the Name property of the given field.</returns>
    protected override string ReadInternal(IXtField field)
    {
      return field.Name;
    }

    /// <summary>
    /// Writes the Name property to the given field.
    /// </summary>
    /// <param name="field">The field to write the value to.</param>
    /// <param name="value">The value of the Name property we're going to write.</param>
    protected override void WriteInternal(IXtField field, string value)
    {
      field.Name = value;
    }

    /// <summary>
    /// Reads the value from a given XML stream.
    /// No missleading names, <paramref name="reader"/> already points to an element designated to this sub view model instance.
    /// </summary>
    /// <param name="reader">The XML reader to read xml from.</param>
    protected override void ReadXmlInternal(XmlReader reader)
    {
      if (reader.MoveToContent() == XmlNodeType.Element)
        Value = reader.ReadElementContentAsString();
    }

    /// <summary>
    /// Writes the Name property to a given XML stream.
    /// </summary>
    /// <param name="writer">The xml writer to write xml to.</param>
    protected override void WriteXmlInternal(XmlWriter writer)
    {
      if(Value != null)
        writer.WriteValue(Value);
    }
  }
}
