/*
 * Applies an XSLT stylesheet read from a file path to XML given as a string, using MSXML 3.0 COM
 * objects, and returns the transform output. A parse failure in either document becomes an
 * XmlException carrying the parser's reason and error code.
 */
using System.Xml;
using System.Xml.Xsl;
using MSXML2;
using System.Globalization;
namespace ResourceLoading
{
	class XmlTransformer
	{
		public string TransformXml(string stylesheetPath, string sourceXml)
		{
			// MSXML requires a free-threaded document for XSLTemplate.stylesheet; synchronous
			// loading makes sure parseError is final when it is checked.
			FreeThreadedDOMDocument30Class stylesheetDocument = new FreeThreadedDOMDocument30Class() { async = false, validateOnParse = false };
			stylesheetDocument.load(stylesheetPath);
			if (stylesheetDocument.parseError.errorCode != 0)
			{
				throw new XmlException(string.Format(CultureInfo.InvariantCulture, ResourceLoader.LookupString(38693), stylesheetDocument.parseError.reason, stylesheetDocument.parseError.errorCode));
			}
			XSLTemplate30Class template = new XSLTemplate30Class();
			template.stylesheet = (IXMLDOMNode)stylesheetDocument;
			IXSLProcessor processor = template.createProcessor();
			if (processor == null)
			{
				throw new XsltException(ResourceLoader.LookupString(38719));
			}
			DOMDocument30Class sourceDocument = new DOMDocument30Class() { async = false, validateOnParse = false, resolveExternals = false };
			sourceDocument.loadXML(sourceXml);
			if (sourceDocument.parseError.errorCode != 0)
			{
				throw new XmlException(string.Format(CultureInfo.InvariantCulture, ResourceLoader.LookupString(38693), sourceDocument.parseError.reason, sourceDocument.parseError.errorCode));
			}
			processor.input = sourceDocument;
			processor.transform();
			// The as cast yields null if the processor output is not a string.
			return processor.output as string;
		}
	}
}
