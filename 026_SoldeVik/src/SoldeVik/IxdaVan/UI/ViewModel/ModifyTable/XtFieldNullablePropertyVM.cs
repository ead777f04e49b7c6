/*
 * Maps a field's IsNullable flag to a boolean view-model property that starts as true. It reads
 * and writes the flag directly on the field and stores it in XML as a boolean value.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
    using System;
    using System.Xml;
    using SoldeVik.IxdaVan.Core;
    using Tools.ModifyTable;

    public sealed class XtFieldNullablePropertyVM : XtFieldPropertyVM<bool>
    {
        public XtFieldNullablePropertyVM()
            : base(FieldPropertyType.Nullable)
        {
            Value = true;
        }

        protected override bool ReadInternal(IXtField field)
        {
            return field.IsNullable;
        }

        protected override void WriteInternal(IXtField field, bool value)
        {
            field.IsNullable = value;
        }

        protected override void ReadXmlInternal(XmlReader reader)
        {
            if (reader.MoveToContent() == XmlNodeType.Element)
            {
                // ReadElementContentAsBoolean throws when the element text is not a valid boolean,
                // so bad input is not skipped silently.
                Value = reader.ReadElementContentAsBoolean();
            }
        }

        protected override void WriteXmlInternal(XmlWriter writer)
        {
            writer.WriteValue(Value);
        }
    }
}
