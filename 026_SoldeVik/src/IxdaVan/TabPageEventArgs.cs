/*
 * Event data pairing a WinForms TabPage with the AttributeGridPresenter and attribute table shown
 * on it, plus an Active flag. Every value is set once in the public constructor and exposed
 * through internal properties that handlers can read but not replace.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;

namespace IxdaVan
{
    internal class TabPageEventArgs : EventArgs
    {
        private TabPage page;
        private AttributeGridPresenter source;
        private IAttributeTable table;
        private bool active;

        /// <summary>
        /// The isRowSubset argument is stored as Active. The order of the assignments does not
        /// matter, because each setter only stores its value.
        /// </summary>
        public TabPageEventArgs(TabPage tabPage, AttributeGridPresenter domainData, IAttributeTable attributeTable, bool isRowSubset)
        {
            Active = isRowSubset;
            Table = attributeTable;
            Source = domainData;
            Page = tabPage;
        }

        internal TabPage Page
        {
            get { return page; }
            private set { page = value; }
        }

        internal AttributeGridPresenter Source
        {
            get { return source; }
            private set { source = value; }
        }

        internal IAttributeTable Table
        {
            get { return table; }
            private set { table = value; }
        }

        internal bool Active
        {
            get { return active; }
            private set { active = value; }
        }
    }
}
