/*
 * Holds a field's capitalization choice as an editable view-model property that starts at
 * CapitalizationType.None and offers the enum items wrapped by EnumUIItem through a default
 * collection view. Reading from or writing to a field only returns or stores the view model's own
 * Value and leaves the field itself unchanged. The XML round trip writes the enum name as element
 * text and parses it back without regard to case.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
    using System;
    using System.Linq;
    using System.Windows.Data;
    using System.Xml;
    using Common;
    using SoldeVik.IxdaVan.Core;
    using Tools.ModifyTable;
    using SoldeVik.Common.Converters;

    public sealed class XtFieldCapitalizationPropertyVM : XtFieldPropertyVM<CapitalizationType>
    {
        public XtFieldCapitalizationPropertyVM()
            : base(FieldPropertyType.Capitalization)
        {
            Value = CapitalizationType.None;

            Types = CollectionViewSource.GetDefaultView(EnumUIItem<CapitalizationType>.Wrap().ToList());
        }

        public System.ComponentModel.ICollectionView Types { get; }

        protected override CapitalizationType ReadInternal(IXtField field)
        {
            return Value;
        }

        protected override void WriteInternal(IXtField field, CapitalizationType value)
        {
            Value = value;
        }

        protected override void ReadXmlInternal(XmlReader reader)
        {
            if (reader.MoveToContent() == XmlNodeType.Element)
            {
                var value = reader.ReadElementContentAsString();

                // Text that does not parse leaves Value as it was instead of throwing.
                if (Enum.TryParse(value, true, out CapitalizationType cap))
                {
                    Value = cap;
                }
            }
        }

        protected override void WriteXmlInternal(XmlWriter writer)
        {
            writer.WriteValue(Enum.GetName(typeof(CapitalizationType), Value));
        }
    }
}
