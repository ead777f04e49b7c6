/*
 * Turns the document-information tree held by an MxdInfoViewModel into an export file in one of
 * two formats. ExportWriterFactory picks the writer from a ConnectionMode. Each writer keeps the
 * view model from its base constructor and does all its work in Write(path). The HTML writer
 * serializes the tree to XML in a temporary file and runs a stylesheet over it. The text writer
 * walks chosen branches of the tree and prints framed section headers followed by "name: value"
 * lines.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Xsl;
using SoldeVik.IxdaVan.Tools.MxdInfo;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace IxdaVan
{
    internal sealed class ExportWriterFactory
    {
        /// <summary>
        /// Maps Html to the stylesheet writer and PlainText to the text writer; any other mode
        /// falls through the switch and yields null, so callers must check the result before
        /// calling Write.
        /// </summary>
        public static ExportWriter Create(ConnectionMode exportFormat, MxdInfoViewModel mxdInfoViewModel)
        {
            switch (exportFormat)
            {
                case ConnectionMode.Html:
                    return new XslExportWriter(mxdInfoViewModel);
                case ConnectionMode.PlainText:
                    return new TextExportWriter(mxdInfoViewModel);
            }
            return null;
        }
    }

    internal abstract class ExportWriter
    {
        protected readonly MxdInfoViewModel ViewModel;

        /// <summary>
        /// A null view model is rejected here so that each Write can use ViewModel without further
        /// checks.
        /// </summary>
        protected ExportWriter(MxdInfoViewModel mxdInfoViewModel)
        {
            if (null == mxdInfoViewModel)
                throw new ArgumentNullException(nameof(mxdInfoViewModel));
            ViewModel = mxdInfoViewModel;
        }

        /// <summary>
        /// Both subclasses create the file at path or overwrite an existing one.
        /// </summary>
        public abstract void Write(string path);
    }


    internal sealed class XslExportWriter : ExportWriter
    {
        public XslExportWriter(MxdInfoViewModel mxdInfoViewModel)
            : base(mxdInfoViewModel)
        { }


        public override void Write(string path)
        {

            // GetTempFileName creates an empty file and returns its name; that file only holds the
            // intermediate XML between serialization and transformation.
            var tempFile = Path.GetTempFileName();
            if (File.Exists(tempFile))
            {
                try
                {

                    using (TextWriter writer = new StreamWriter(tempFile))
                    {
                        // The extra types let the serializer handle the derived tree-model classes
                        // that can sit inside the tree, which it would otherwise reject as
                        // unexpected types.
                        var xmlSerializer = new XmlSerializer(typeof(DocumentInfoNode), new Type[] { typeof(MapInfoTreeModel), typeof(LayerInfosTreeModel), typeof(LayerInfoTreeModel) });
                        // Copying the file path onto the root before serializing puts the path
                        // into the XML that the stylesheet reads.
                        ViewModel.MxDocumentInfo.DocumentPath = ViewModel.MxdFilePath;
                        xmlSerializer.Serialize(writer, ViewModel.MxDocumentInfo);
                    }

                    // The using block for the temp writer must end first, so that the XML is
                    // flushed and the file is released before the transform opens it. The output
                    // is UTF-8 and replaces any existing file.
                    using (TextWriter writer = new StreamWriter(path, false, Encoding.UTF8))
                    {
                        // The stylesheet is read from a resource string through a StringReader,
                        // not from disk.
                        using (var reader = new XmlTextReader(new StringReader(Resources.LocalizedText3712)))
                        {
                            var trans = new XslCompiledTransform();
                            trans.Load(reader);
                            // Transforms the temp XML file with no argument list and writes the
                            // result straight into the output stream.
                            trans.Transform(tempFile, null, writer);
                        }
                    }

                }
                finally
                {
                    // Runs even when serialization or transformation throws, so no temp file is
                    // left behind.
                    File.Delete(tempFile);
                }
            }        
        }
    }

    internal sealed class TextExportWriter : ExportWriter
    {
        /// <summary>
        /// Together with c_trailing, this frames every section header, giving lines such as
        /// "++++++++++++ Name ++++++++++++".
        /// </summary>
        private const string c_leading = "++++++++++++ ";
        private const string c_trailing = " ++++++++++++";

        public TextExportWriter(MxdInfoViewModel mxdInfoViewModel)
            : base(mxdInfoViewModel)
        { }

        public override void Write(string path)
        {
            using (var writer = File.CreateText(path))
            {
                writer.WriteLine();
                // The document path heads the output as the first framed header, with a blank line
                // before and after it.
                writer.WriteLine(c_leading + ViewModel.MxdFilePath + c_trailing);
                writer.WriteLine();
                // These four resource labels name the top-level sections, which are written in
                // this order; each one is looked up in the tree by name.
                string[] labels = new[] { Resources.ResourceText68,
                                          Resources.ResourceText72,
                                          Resources.ResourceText59,
                                          Resources.LocalizedText1812 };
                int i;
                for (i = 0; i < labels.Length; i++)
                {
                    var label = labels[i];

                    var node = ViewModel.MxDocumentInfo.FindChildByName(label, 1);
                    // A section is skipped when its node is missing, has a null child list or has
                    // no children, so an empty section produces no header.
                    if (null != node)
                    {
                        if (null != node.Children)
                        {
                            if (node.Children.Count > 0)
                            {
                                writer.WriteLine();
                                writer.WriteLine(c_leading + node.PropName + c_trailing);
                                foreach (var childNode in node.Children)
                                {
                                    // Only direct children are written, one "PropertyName:
                                    // PropertyValueText" line each; deeper levels are not visited
                                    // here.
                                    writer.WriteLine(childNode.Value.PropertyName + @": " + childNode.Value.PropertyValueText);
                                }
                            }
                        }
                    }
                }

                // The layer branch is handled on its own because each layer has its own properties
                // plus a nested group that needs recursive output.
                var layerInfos = ViewModel.MxDocumentInfo.FindChildByName(Resources.LocalizedText1212, 1);
                if (layerInfos != null)
                {
                    writer.WriteLine();
                    writer.WriteLine(c_leading + layerInfos.Value.PropertyName + c_trailing);

                    foreach (var layerInfo in layerInfos.Children)
                    {
                        writer.WriteLine();
                        // Each layer starts with a blank line and its name, without the frame.
                        writer.WriteLine(layerInfo.Value.PropertyName);

                        foreach (var prop in layerInfo.Children)
                        {
                            // The property named by LocalizedText0712 is skipped here and is
                            // written after the flat properties through ExportNodeAsText.
                            if (prop.Value.PropertyName != Resources.LocalizedText0712)
                            {
                                // A spatial reference that has domain values is written as its
                                // key/value pairs instead of the single summary line; without
                                // domain values it falls through to the normal line.
                                if (prop.Value.PropertyType == MxdInfoPropertyType.SpatialReference)
                                {
                                    if (prop.Value.DomainValues != null)
                                    {
                                        foreach (var sp in prop.Value.DomainValues)
                                            writer.WriteLine(sp.Key + @": " + sp.Value);
                                        
                                        continue;
                                    }
                                }
                                
                                writer.WriteLine(prop.Value.PropertyName + @": " + prop.Value.PropertyValueText);
                            }
                        }

                        // The same name is looked up again under the layer so that its children
                        // can be written with full nesting.
                        var joinRelateInfos = layerInfo.FindChildByName(Resources.LocalizedText0712, 1);
                        if (joinRelateInfos != null)
                        {
                            foreach (var joinRelate in joinRelateInfos.Children)
                            {
                                ExportNodeAsText(joinRelate, writer);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Writes node as a framed header, then recurses into any child that has children, so
        /// nested groups get their own headers at any depth. A leaf writes its name and value line.
        /// A join/relate or spatial-reference leaf also writes every domain key/value pair; for
        /// example, such a leaf with two domain entries yields three lines.
        /// </summary>
        private static void ExportNodeAsText(DocumentInfoNode node, StreamWriter writer)
        {
            writer.WriteLine();
            writer.WriteLine(c_leading + node.Value.PropertyName + c_trailing);

            foreach (var childNode in node.Children)
            {
                if (childNode.Children.Count > 0)
                {
                    ExportNodeAsText(childNode, writer);
                    continue;
                }

                var prop = childNode.Value;
                writer.WriteLine(prop.PropertyName + @": " + prop.PropertyValueText);

                var propType = prop.PropertyType;
                if (propType != MxdInfoPropertyType.JoinOrRelate && propType != MxdInfoPropertyType.SpatialReference)
                    continue;

                if (childNode.Value.DomainValues != null)
                {
                    var mapInfoTreeModel = childNode.Value.DomainValues;
                    foreach (var spInfo in mapInfoTreeModel)
                        writer.WriteLine(spInfo.Key + @": " + spInfo.Value);

                }
            }
        }
    }
}
