using System;

using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.Core;
using System.Xml;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
  /// <summary>
  /// Provides a ViewModel for the Scale field property.
  /// </summary>
  public sealed class XtFieldScalePropertyVM : XtFieldPropertyVM<Int32>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="XtFieldScalePropertyVM"/> class.
    /// </summary>
    public XtFieldScalePropertyVM()
      : base(FieldPropertyType.Scale) { }

    /// <summary>
    /// Reads the value of the Scale property.
    /// </summary>
    /// <param name="field">The field to read the value from.</param>
    /// <returns>The value of the Scale property of the given field.</returns>
    protected override int ReadInternal(IXtField field)
    {
      return field.Scale;
    }

    /// <summary>
    /// Writes the Scale property to the given field.
    /// </summary>
    /// <param name="field">The field to write the value to.</param>
    /// <param name="value">The value of the Scale property we're going to write.</param>
    protected override void WriteInternal(IXtField field, int value)
    {
      field.Scale = value;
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
    /// Writes the Scale property to a given XML stream.
    /// </summary>
    /// <param name="writer">The xml writer to write xml to.</param>
    protected override void WriteXmlInternal(XmlWriter writer)
    {
      writer.WriteValue(Value);
    }
  }
}
