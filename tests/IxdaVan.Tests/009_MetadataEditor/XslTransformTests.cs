using System;
using System.IO;
using System.Reflection;
using System.Xml;
using MetadataEditor.UI.Forms;
using Xunit;

namespace IxdaVan.Tests.MetadataEditor
{
    // The viewer's XSL transform of a metadata document (ResourceLoading.XmlTransformer, which the viewer form calls).
    public class XslTransformTests : IDisposable
    {
        private const string Stylesheet =
            "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output method='html'/>" +
            "<xsl:template match='/'><h1><xsl:value-of select='metadata/idinfo/citation/title'/></h1></xsl:template></xsl:stylesheet>";

        private readonly string _path = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_path);
        }

        private string Transform(string stylesheet, string xml)
        {
            File.WriteAllText(_path, stylesheet);
            Type type = typeof(MetadataViewerForm).Assembly.GetType("ResourceLoading.XmlTransformer");
            try
            {
                return (string)type.GetMethod("TransformXml").Invoke(Activator.CreateInstance(type, true), new object[] { _path, xml });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        [Fact]
        public void MetadataIsTransformedByTheStylesheetIntoHtml()
        {
            string html = Transform(Stylesheet, "<metadata><idinfo><citation><title>Roads</title></citation></idinfo></metadata>");
            Assert.Contains("<h1>Roads</h1>", html);
        }

        [Fact]
        public void ADocumentThatDoesNotParseIsRefused()
        {
            Assert.Throws<XmlException>(() => Transform(Stylesheet, "<metadata><idinfo>"));
            Assert.Throws<XmlException>(() => Transform("<xsl:stylesheet", "<metadata/>"));
        }
    }
}
