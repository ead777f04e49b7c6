/*
 * Holds an error value that exists only in the view model. It starts as DBNull, reading from a
 * field yields null, writing to a field does nothing, and only the XML round trip keeps it.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
    using System;
    using System.Xml;
    using SoldeVik.IxdaVan.Core;
    using Tools.ModifyTable;

    public sealed class XtFieldErrorValuePropertyVM : XtFieldPropertyVM<object>
    {
        public XtFieldErrorValuePropertyVM()
            : base(FieldPropertyType.ErrorValue)
        {
            Value = DBNull.Value;
        }

        protected override object ReadInternal(IXtField field)
        {
            return null;
        }

        protected override void WriteInternal(IXtField field, object value)
        {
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
            // Null and DBNull produce no content, so the starting DBNull is never written out.
            if (Value != null && !Convert.IsDBNull(Value))
            {
                writer.WriteValue(Value);
            }
        }
    }
}
