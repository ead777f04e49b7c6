/*
 * Connects a field's default value to the view model. Reading normalises the stored value, writing
 * assigns it back to the field as given, and XML keeps it as typed element content.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
    using System;
    using System.Xml;
    using SoldeVik.IxdaVan.Core;
    using Tools.ModifyTable;

    public sealed class XtFieldDefaultValuePropertyVM : XtFieldPropertyVM<object>
    {
        public XtFieldDefaultValuePropertyVM()
            : base(FieldPropertyType.DefaultValue)
        {
        }

        protected override object ReadInternal(IXtField field)
        {
            var value = field.DefaultValue;
            // Values that ObjectChecks.IsNull accepts are returned as they are, before the field
            // type is checked.
            if (global::IxdaVan.ObjectChecks.IsNull(value))
            {
                return value;
            }

            XtFieldType oType = field.Type;

            // An empty string is kept only for string fields. On any other type it reads as null,
            // so "" on an Int32 field gives null.
            if (value is string v && string.IsNullOrEmpty(v))
            {
                if (oType != XtFieldType.String)
                {
                    return null;
                }
            }

            // Int16 and Int32 defaults both come back as Int32, so a short 5 reads as the int 5.
            if (oType == XtFieldType.Int16 || oType == XtFieldType.Int32)
            {
                value = Convert.ToInt32(value);
            }

            return value;
        }

        protected override void WriteInternal(IXtField field, object value)
        {
            field.DefaultValue = value;
        }

        protected override void ReadXmlInternal(XmlReader reader)
        {
            if (reader.MoveToContent() == XmlNodeType.Element)
            {
                Value = reader.ReadElementContentAsObject();
            }
        }

        protected override void WriteXmlInternal(XmlWriter writer)
        {
            // Null and DBNull produce no element content.
            if (Value != null && !Convert.IsDBNull(Value))
            {
                writer.WriteValue(Value);
            }
        }
    }
}
