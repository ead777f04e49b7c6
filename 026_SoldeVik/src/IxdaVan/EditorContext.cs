/*
 * Bundles the objects an attribute-table operation needs (the owning AttributeTableManager, the
 * attribute table, the map document, editor, map and application) into one holder that can be
 * passed around as a unit. The constructor sets all six through the property setters. Each
 * property stays writable afterwards, so an existing holder can be repointed instead of building a
 * new one.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Framework;

namespace IxdaVan
{
    internal class EditorContext
    {
        private AttributeTableManager host;
        private IAttributeTable table;
        private IMxDocument document;
        private IEditor editor;
        private IMap map;
        private IApplication application;

        /// <summary>
        /// Arguments are stored as given with no null checks, so a null editor, map or table
        /// reaches every consumer unchanged.
        /// </summary>
        internal EditorContext(AttributeTableManager attributeManager, IAttributeTable attributeTable, IMxDocument mxDocument, IEditor editor, IMap map, IApplication application)
        {
            Host = attributeManager;
            Table = attributeTable;
            Document = mxDocument;
            Editor = editor;
            Map = map;
            Application = application;
        }

        internal AttributeTableManager Host
        {
            get { return host; }
            set { host = value; }
        }

        internal IAttributeTable Table
        {
            get { return table; }
            set { table = value; }
        }

        internal IMxDocument Document
        {
            get { return document; }
            set { document = value; }
        }

        internal IEditor Editor
        {
            get { return editor; }
            set { editor = value; }
        }

        internal IMap Map
        {
            get { return map; }
            set { map = value; }
        }

        internal IApplication Application
        {
            get { return application; }
            set { application = value; }
        }
    }
}
