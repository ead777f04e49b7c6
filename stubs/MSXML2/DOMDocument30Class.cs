// Stand-in for the MSXML 3.0 COM library's DOMDocument30 (MSXML2), which cannot be had here: a System.Xml document
// loaded synchronously from a path or a text; a parse failure is kept in parseError, as MSXML does, not thrown.
using System.Xml;

namespace MSXML2
{
    public class DOMDocument30Class : IXMLDOMNode, IXMLDOMParseError
    {
        private XmlDocument _document = new XmlDocument();
        private int _errorCode;
        private string _reason = string.Empty;

        public bool async { get; set; }
        public bool validateOnParse { get; set; }
        public bool resolveExternals { get; set; }

        public XmlDocument Document { get { return _document; } }
        public IXMLDOMParseError parseError { get { return this; } }
        int IXMLDOMParseError.errorCode { get { return _errorCode; } }
        string IXMLDOMParseError.reason { get { return _reason; } }

        public bool load(object xmlSource)
        {
            return Parse(document => document.Load(xmlSource.ToString()));
        }

        public bool loadXML(string bstrXML)
        {
            return Parse(document => document.LoadXml(bstrXML));
        }

        private bool Parse(System.Action<XmlDocument> read)
        {
            XmlDocument document = new XmlDocument();
            if (!resolveExternals)
                document.XmlResolver = null;
            try
            {
                read(document);
            }
            catch (System.Exception ex)
            {
                _errorCode = ex.HResult == 0 ? -1 : ex.HResult;
                _reason = ex.Message;
                return false;
            }
            _document = document;
            _errorCode = 0;
            _reason = string.Empty;
            return true;
        }
    }
}
