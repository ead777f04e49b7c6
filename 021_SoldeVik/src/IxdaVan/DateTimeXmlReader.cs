using System;
using System.IO;
using System.Globalization;
using System.Xml;
using IxdaVan;

namespace IxdaVan
{
    /// <summary>
    /// A workaround for a known XML deserialization bug in .NET.
    /// 
    /// The XmlTextReader "helpfully" auto-parses DateTime fields that conform
    /// to the Zulu date time format (yyyy-mm-ddThh:mm:ssZ) into System.DateTime
    /// objects, but it always returns a local time zone DateTime. It doesn't
    /// account for the fact that if it's Zulu, it should be read as universal
    /// time zone (GMT).
    /// 
    /// Ref: http://connect.microsoft.com/VisualStudio/feedback/details/97653/xmlserializer-does-not-preserve-utc-information-for-the-datetime-value-in-xml-data
    /// </summary>
    internal sealed class DateTimeXmlReader : XmlTextReader
    {
        bool isDateElement;

        const string DateFormatLong = "ddd MMM dd HH:mm:ss Z yyyy";
        const string DateFormatShort = "ddd dd MMM HH:mm:ss";

        public DateTimeXmlReader(Stream stream) : base(stream) { }
        public DateTimeXmlReader(string name) : base(name) { }

        public override void ReadStartElement()
        {
            if (string.Equals(NamespaceURI, string.Empty, StringComparison.InvariantCultureIgnoreCase)
                && (string.Equals(LocalName, StringLookup.GetMessage("", 58672), StringComparison.InvariantCultureIgnoreCase)
                || string.Equals(LocalName, StringLookup.GetMessage("", 57407), StringComparison.InvariantCultureIgnoreCase)))
            {
                isDateElement = true;
            }

            base.ReadStartElement();
        }

        public override void ReadEndElement()
        {
            if (isDateElement)
            {
                isDateElement = false;
            }

            base.ReadEndElement();
        }

        public override string ReadString()
        {
            if (!isDateElement)
            {
                return base.ReadString();
            }

            var value = base.ReadString();
            System.DateTime dateTime;

            if (!System.DateTime.TryParse(value, out dateTime))
            {
                dateTime = System.DateTime.ParseExact(value, StringLookup.GetMessage("", 61712), CultureInfo.InvariantCulture);
            }

            return dateTime.ToUniversalTime().ToString(StringLookup.GetMessage("", 62411), CultureInfo.InvariantCulture);
        }
    }
}
