/*
 * Bundles the manager, attribute table, document, editor, map and application references given at
 * construction so they can be passed around as one object. Every property has an internal setter,
 * so holders in the assembly can replace a reference later, and nothing here checks any reference
 * for null.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Framework;

namespace AttributeTable
{
    internal class ToolContext
    {
        #region Constructor

        internal ToolContext(AttributeTableManager context, IAttributeTable attributeTable, IMxDocument mxDocument, IEditor editor, IMap map, IApplication application)
        {
            Context = context;
            AttributeTable = attributeTable;
            MxDocument = mxDocument;
            Editor = editor;
            Map = map;
            Application = application;
        }
        #endregion

        internal AttributeTableManager Context
        {
            get;
            set;
        }

        internal IAttributeTable AttributeTable
        {
            get;
            set;
        }

        internal IMxDocument MxDocument
        {
            get;
            set;
        }

        internal IEditor Editor
        {
            get;
            set;
        }

        internal IMap Map
        {
            get;
            set;
        }

        internal IApplication Application
        {
            get;
            set;
        }
    }
}
