// Stand-in for the MSXML 3.0 COM library's XSLTemplate30 (MSXML2), which cannot be had here: compiles its stylesheet
// with System.Xml's XslCompiledTransform and hands out processors that run it.
using System.IO;
using System.Xml;
using System.Xml.Xsl;

namespace MSXML2
{
    public class XSLTemplate30Class
    {
        private IXMLDOMNode _stylesheet;
        private XslCompiledTransform _transform;

        public IXMLDOMNode stylesheet
        {
            get { return _stylesheet; }
            set
            {
                XslCompiledTransform transform = new XslCompiledTransform();
                transform.Load(value.Document, new XsltSettings(true, true), null);
                _transform = transform;
                _stylesheet = value;
            }
        }

        public IXSLProcessor createProcessor()
        {
            return _transform == null ? null : new Processor(_transform);
        }

        private sealed class Processor : IXSLProcessor
        {
            private readonly XslCompiledTransform _transform;
            private object _output;

            public Processor(XslCompiledTransform transform)
            {
                _transform = transform;
            }

            public object input { get; set; }
            public object output { get { return _output; } }

            public bool transform()
            {
                using (StringWriter writer = new StringWriter())
                {
                    _transform.Transform(((IXMLDOMNode)input).Document, null, writer);
                    _output = writer.ToString();
                }
                return true;
            }
        }
    }
}
