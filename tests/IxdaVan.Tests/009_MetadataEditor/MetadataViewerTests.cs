using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using MetadataEditor.UI.Forms;
using MetadataEditor.UI.Xsl;
using Xunit;

namespace IxdaVan.Tests.MetadataEditor
{
    // The viewer: a metadata document shown as HTML through the chosen XSL stylesheet (ResourceLoading.XmlTransformer).
    [Collection("WinForms")]
    public class MetadataViewerTests : IDisposable
    {
        private const string Stylesheet =
            "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output method='html'/>" +
            "<xsl:template match='/'><h1><xsl:value-of select='metadata/idinfo/citation/title'/></h1></xsl:template></xsl:stylesheet>";

        private readonly string _path = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_path);
        }

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        [Fact]
        public void TheViewerShowsTheMetadataThroughTheChosenStylesheet()
        {
            File.WriteAllText(_path, Stylesheet);
            using (var viewer = new MetadataViewerForm())
            {
                var stylesheet = new FileSystemsStylesheet(_path);
                viewer.Stylesheets = new List<FileSystemsStylesheet> { stylesheet };
                viewer.DefaultStylesheet = stylesheet;
                viewer.LoadXml("<metadata><idinfo><citation><title>Roads</title></citation></idinfo></metadata>");

                var page = Field(viewer, "_tempFiles");
                Assert.Contains("<h1>Roads</h1>", File.ReadAllText((string)page.GetType().GetProperty("OutputPath").GetValue(page)));
            }
        }

        [Fact]
        public void ADocumentOrAStylesheetThatDoesNotParseIsRefused()
        {
            Type type = typeof(MetadataViewerForm).Assembly.GetType("ResourceLoading.XmlTransformer");
            Func<string, string, object> transform = (stylesheet, xml) =>
            {
                File.WriteAllText(_path, stylesheet);
                try
                {
                    return type.GetMethod("TransformXml").Invoke(Activator.CreateInstance(type, true), new object[] { _path, xml });
                }
                catch (TargetInvocationException ex)
                {
                    throw ex.InnerException;
                }
            };
            Assert.Throws<XmlException>(() => transform(Stylesheet, "<metadata><idinfo>"));
            Assert.Throws<XmlException>(() => transform("<xsl:stylesheet", "<metadata/>"));
        }
    }
}
