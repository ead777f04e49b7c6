/*
 * Shows a field's domain as a hidden view-model property and keeps a cached domain name in step
 * with Value. Only that name, and not the domain object, goes to and from XML.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
    using System;
    using System.Xml;
    using SoldeVik.IxdaVan.Core;
    using Tools.ModifyTable;
    using SoldeVik.Common.Converters;

    public sealed class XtFieldDomainPropertyVM : XtFieldPropertyVM<XtDomain>
    {
        private string _domainName;

        public XtFieldDomainPropertyVM()
            : base(FieldPropertyType.Domain)
        {
            IsVisible = false;
        }

        public string DomainName
        {
            get { return _domainName; }
        }

        public override XtDomain Value
        {
            get { return base.Value; }
            set
            {
                // Change notifications are raised only on a real change. The cached name is
                // updated before OnPropertyChanged, so handlers read a name that matches, and a
                // null domain clears it.
                if (!object.Equals(_value, value))
                {
                    OnPropertyChanging(nameof(this.Value));
                    base.Value = value;
                    _domainName = (value != null) ? value.Name : null;
                    OnPropertyChanged(nameof(this.Value));
                }
            }
        }

        protected override XtDomain ReadInternal(IXtField field)
        {
            return field.Domain;
        }

        /// <summary>
        /// Writing does nothing, so the field's domain is never changed from here.
        /// </summary>
        protected override void WriteInternal(IXtField field, XtDomain value)
        {
        }

        protected override void ReadXmlInternal(XmlReader reader)
        {
            if (reader.MoveToContent() == XmlNodeType.Element)
            {
                // Only the name is restored and Value stays as it was. While Value is null,
                // WriteXmlInternal therefore writes nothing, even after a name has been read.
                _domainName = reader.ReadElementContentAsString();
            }
        }

        protected override void WriteXmlInternal(XmlWriter writer)
        {
            if (Value != null)
            {
                writer.WriteValue(DomainName);
            }
        }
    }
}
