using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Data;
using System.Xml;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
  /// <summary>
  /// Provides a ViewModel for the Type field property.
  /// </summary>
  public sealed class XtFieldTypePropertyVM : XtFieldPropertyVM<XtFieldType>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="XtFieldTypePropertyVM"/> class.
    /// </summary>
    public XtFieldTypePropertyVM()
      : base(FieldPropertyType.Type)
    {
      Types = CollectionViewSource.GetDefaultView(EnumUIItem<XtFieldType>.Wrap().ToList());
    }

    /// <summary>
    /// Gets a list of enum items for the type property ComboBox.
    /// </summary>
    public ICollectionView Types { get; private set; }

    /// <summary>
    /// Reads the value of the Type property.
    /// </summary>
    /// <param name="field">The field to read the value from.</param>
    /// <returns>The value of the Type property of the given field.</returns>
    protected override XtFieldType ReadInternal(IXtField field)
    {
      return field.Type;
    }

    /// <summary>
    /// Writes the Type property to the given field.
    /// </summary>
    /// <param name="field">The field to write the value to.</param>
    /// <param name="value">The value of the Type property we're going to write.</param>
    protected override void WriteInternal(IXtField field, XtFieldType value)
    {
      field.Type = value;
    }

    /// <summary>
    /// Reads the value from a given XML stream.
    /// No missleading names, <paramref name="reader"/> already points to an element designated to this sub view model instance.
    /// </summary>
    /// <param name="reader">The XML reader to read xml from.</param>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected override void ReadXmlInternal(XmlReader reader)
    {
      if (reader.MoveToContent() == XmlNodeType.Element)
      {
        XtFieldType type;
        if (Enum.TryParse(reader.ReadElementContentAsString(), true, out type))
          Value = type;
      }
    }

    /// <summary>
    /// Writes the Type property to a given XML stream.
    /// </summary>
    /// <param name="writer">The xml writer to write xml to.</param>
    protected override void WriteXmlInternal(XmlWriter writer)
    {
      writer.WriteValue(Enum.GetName(typeof(XtFieldType), Value));
    }
  }
}
