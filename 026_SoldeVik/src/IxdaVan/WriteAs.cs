/*
 * Turns the document info tree held by an MxdInfoModelView into an export file, either as XML or
 * as plain text. ExporterFactory picks a DocumentExporter subclass by AccessMode, and each
 * subclass keeps the model view from its constructor and writes it out in Export. The XML exporter
 * serializes the DocumentInfoNode tree to a temporary file, then runs a stylesheet from resources
 * over that file into the target path. The text exporter looks up named child nodes and writes
 * name and value lines under marked heading lines, recursing through nested layer groups.
 */
namespace IxdaVan
{
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Xml.Xsl;
    using BriteTra.MxdInfo;
    using BriteTra.Resources;

    internal class ExporterFactory
    {
        /// <summary>
        /// Only Xml and Text produce an exporter; any other mode returns null, so callers must
        /// check before calling Export.
        /// </summary>
        public static DocumentExporter CreateExporter(AccessMode mode, MxdInfoModelView MxDocumentInfoModelView)
        {
            switch (mode)
            {
                case AccessMode.Xml:
                    return new XmlDocumentExporter(MxDocumentInfoModelView);
                case AccessMode.Text:
                    return new TextDocumentExporter(MxDocumentInfoModelView);
                default:
                    return null;
            }
        }
    }

    internal abstract class DocumentExporter
    {
        protected DocumentExporter(MxdInfoModelView MxDocumentInfoModelView)
        {
            ModelView = MxDocumentInfoModelView;
        }
        /// <summary>
        /// Set once in the constructor and shared by both exporters.
        /// </summary>
        protected readonly MxdInfoModelView ModelView;

        public abstract void Export(string FilePath);
    }

    sealed class XmlDocumentExporter : DocumentExporter
    {
        public XmlDocumentExporter(MxdInfoModelView MxDocumentInfoModelView) : base(MxDocumentInfoModelView) { }

        /// <summary>
        /// Works in two passes: serialize the tree to a temporary file, then transform that file
        /// into FilePath; the finally block deletes the temporary file even when serializing or
        /// transforming throws.
        /// </summary>
        public override void Export(string FilePath)
        {
            // GetTempFileName creates an empty file with a unique name; if that file is not found,
            // nothing is written to FilePath.
            var xmlFileName = Path.GetTempFileName();
            if (!File.Exists(xmlFileName))
            {
                return;
            }

            try
            {
                using (TextWriter MyWriter = new StreamWriter(xmlFileName))
                {
                    var x = new XmlSerializer(typeof(DocumentInfoNode));
                    // The source path is stored on the tree before serializing so the XML carries
                    // it; this changes the model view's own object.
                    ModelView.MxDocumentInfo.DocumentPath = ModelView.MxdFilePath;
                    x.Serialize(MyWriter, ModelView.MxDocumentInfo);
                }

                // FilePath is overwritten, not appended to, and written as UTF-8.
                using (TextWriter writer = new StreamWriter(FilePath, false, Encoding.UTF8))
                {
                    // The stylesheet text comes from resources and is compiled again on each
                    // export.
                    using (var MyXmlReader = new XmlTextReader(new StringReader(Resource.MxdInfoXSLT)))
                    {
                        var MyXslTrans = new XslCompiledTransform();
                        MyXslTrans.Load(MyXmlReader);
                        MyXslTrans.Transform(xmlFileName, null, writer);
                    }
                }
            }
            finally
            {
                File.Delete(xmlFileName);
            }
        }
    }

    sealed class TextDocumentExporter : DocumentExporter
    {
        /// <summary>
        /// Heading lines wrap a title in these markers, so a path C:\a.mxd gives "++++++++++++
        /// C:\a.mxd ++++++++++++".
        /// </summary>
        private const string KEY_MARK_BEFORE = "++++++++++++ ";
        private const string KEY_MARK_AFTER = " ++++++++++++";

        public TextDocumentExporter(MxdInfoModelView MxDocumentInfoModelView) : base(MxDocumentInfoModelView) { }

        public override void Export(string FilePath)
        {
            using (StreamWriter VarTXTOut = File.CreateText(FilePath))
            {
                VarTXTOut.WriteLine();
                VarTXTOut.WriteLine(KEY_MARK_BEFORE + ModelView.MxdFilePath + KEY_MARK_AFTER);
                VarTXTOut.WriteLine();

                // The array order sets the section order; a section that is missing, has null
                // children or has none is skipped, heading included.
                string[] nodes = { Resource.MxdInfoGeneralInfo, Resource.MxdInfoInitialData, Resource.MxdInfoDate, Resource.MxdInfoRasterizingLayers };
                for (int i = 0; i < nodes.Length; i++)
                {
                    string nodeNameToFind = nodes[i];

                    DocumentInfoNode Node = ModelView.MxDocumentInfo.FindChildByName(nodeNameToFind, false);
                    if (Node != null)
                    {
                        if (Node.Children != null)
                        {
                            if (Node.Children.Count > 0)
                            {
                                VarTXTOut.WriteLine();
                                // These sections take their heading from PropName, while the maps
                                // and layer headings use Value.PropertyName.
                                VarTXTOut.WriteLine(KEY_MARK_BEFORE + Node.PropName + KEY_MARK_AFTER);
                                foreach (DocumentInfoNode MyNode1 in Node.Children)
                                {
                                    // Each child becomes one line: property name, the string from
                                    // StringLookup.Decrypt, then the value text.
                                    VarTXTOut.WriteLine(MyNode1.Value.PropertyName + StringLookup.Decrypt("", 62588) + MyNode1.Value.PropertyValueText);
                                }
                            }
                        }
                    }
                }

                DocumentInfoNode myNode = ModelView.MxDocumentInfo.FindChildByName(Resource.MxdInfoMaps, false);
                if (myNode != null)
                {
                    VarTXTOut.WriteLine();
                    VarTXTOut.WriteLine(KEY_MARK_BEFORE + myNode.Value.PropertyName + KEY_MARK_AFTER);

                    // Each map gets a blank line and its name, then its own properties, then its
                    // layers.
                    foreach (DocumentInfoNode innerNode in myNode.Children)
                    {
                        VarTXTOut.WriteLine();
                        VarTXTOut.WriteLine(innerNode.Value.PropertyName);

                        foreach (var FirstMasterNode in innerNode.Children)
                        {
                            // The layers child is left out here because it is written below
                            // through WriteLayers.
                            if (FirstMasterNode.Value.PropertyName != Resource.MxdInfoLayers)
                                VarTXTOut.WriteLine(FirstMasterNode.Value.PropertyName + StringLookup.Decrypt("", 62588) + FirstMasterNode.Value.PropertyValueText);
                        }

                        var layersNode = innerNode.FindChildByName(Resource.MxdInfoLayers, true);
                        if (layersNode != null)
                        {
                            foreach (var layerNode in layersNode.Children)
                            {
                                WriteLayers(layerNode, VarTXTOut);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a heading for Node, then walks its children in order: a child with children of
        /// its own is written as a nested heading by recursion, and a leaf becomes a name and value
        /// line, so the output follows the tree depth-first.
        /// </summary>
        static void WriteLayers(DocumentInfoNode Node, StreamWriter VarTXTOut)
        {
            VarTXTOut.WriteLine();
            VarTXTOut.WriteLine(KEY_MARK_BEFORE + Node.Value.PropertyName + KEY_MARK_AFTER);

            foreach (DocumentInfoNode group in Node.Children)
            {
                if (group.Children.Count > 0)
                {
                    WriteLayers(group, VarTXTOut);
                }
                else
                {
                    VarTXTOut.WriteLine(group.Value.PropertyName + StringLookup.Decrypt("", 62588) + group.Value.PropertyValueText);
                }
            }
        }
    }
} // IxdaVan
