/*
 * Represents a pairing of an old and a new data source path, with nested child pairings, and
 * stores lists of them as XML. Serialize writes a DatasourcesList root holding one Datasource
 * element per mapping. Deserialize reads such a file back through FromXElement, which recurses
 * into Children. FlattenMappings then reduces a tree of mappings to its leaf pairings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtDataSourceMapping
    {
        #region Constants

        const string DatasourceNode = "Datasource";
        const string CurrentDatasourceNode = "CurrentDatasource";
        const string NewDatasourceNode = "NewDatasource";
        const string ChildrenNode = "Children";
        const string DatasourcesListNode = "DatasourcesList";

        #endregion

        #region Properties

        public string OldDataSourcePath { get; private set; }
        public string NewDataSourcePath { get; private set; }
        public IEnumerable<XtDataSourceMapping> Children { get; private set; }

        #endregion

        #region Constructors

        XtDataSourceMapping()
        { }

        public XtDataSourceMapping
            (XtDataSource oldDataSource,
            XtDataSource newDataSource,
            IEnumerable<XtDataSourceMapping> children)
        {
            if (oldDataSource == null) {
                throw new System.ArgumentNullException("oldDataSource");
            }

            if (newDataSource == null) {
                throw new System.ArgumentNullException("newDataSource");
            }

            OldDataSourcePath = oldDataSource.FullPath;
            NewDataSourcePath = newDataSource.FullPath;
            // Children is stored as given and may be null; FlattenMappings treats null the same as
            // an empty sequence.
            Children = children;
        }

        #endregion

        #region Static Serialization/Deserialization Methods

        public XElement ToXElement() {
            return new XElement
                (DatasourceNode,
                    new XElement(CurrentDatasourceNode, OldDataSourcePath),
                    new XElement(NewDatasourceNode, NewDataSourcePath),
                    new XElement(ChildrenNode)
                );
        }

        public static XtDataSourceMapping FromXElement(XElement element) {
            var mapping = new XtDataSourceMapping();
            // A missing element gives an empty string rather than null, so readers always get a
            // non-null path.
            mapping.OldDataSourcePath = element.Element(CurrentDatasourceNode)?.Value ?? string.Empty;
            mapping.NewDataSourcePath = element.Element(NewDatasourceNode)?.Value ?? string.Empty;
            // Children is a lazy query over the element, so each enumeration builds new mapping
            // objects.
            mapping.Children =
                element.Element(ChildrenNode)?.Elements(DatasourceNode).Select(e => FromXElement(e)) ??
                Enumerable.Empty<XtDataSourceMapping>();

            return mapping;
        }

        public static void Serialize(string filePath, IEnumerable<XtDataSourceMapping> mappings) {
            var doc = new XDocument(new XElement(DatasourcesListNode, mappings.Select(m => m.ToXElement())));
            doc.Save(filePath);
        }

        public static IEnumerable<XtDataSourceMapping> Deserialize(string filePath) {
            if (string.IsNullOrWhiteSpace(filePath)) {
                return Enumerable.Empty<XtDataSourceMapping>();
            }

            // DTDs are skipped and no external resources are resolved while the file is read.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            XDocument doc;
            using (var reader = XmlReader.Create(filePath, settings)) {
                doc = XDocument.Load(reader);
            }
            // The file is fully loaded and closed before this point, but the Select is deferred
            // and runs only when the result is enumerated. A root other than DatasourcesList makes
            // Element return null, and the chained call throws.
            var maps =
                doc.Element(DatasourcesListNode).
                    Elements(DatasourceNode).
                    Select(e => FromXElement(e));

            return maps;
        }

        #endregion

        public static IEnumerable<XtDataSourceMapping> FlattenMappings(IEnumerable<XtDataSourceMapping> mappings) {
            foreach(var m in mappings) {
                // Only leaves are returned, and a mapping with children is replaced by its
                // flattened children. For A with children B and C, where C has child D, the output
                // is B then D.
                if (m.Children == null || !m.Children.Any()) {
                    yield return m;
                    continue;
                }

                foreach(var mChild in FlattenMappings(m.Children)) {
                    yield return mChild;
                }
            }
        }
    }
}
