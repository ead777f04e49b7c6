/*
 * Event data naming a layer by caption and carrying its AttributeGridPresenter and attribute
 * table. All three values are fixed at construction, because the setters are private.
 */
using System;
using ESRI.ArcGIS.Carto;

namespace IxdaVan
{
    internal class LayerEventArgs : EventArgs
    {
        private string name;
        private AttributeGridPresenter source;
        private IAttributeTable table;

        /// <summary>
        /// The parameter names differ from the properties: captionNameOfDomain becomes Name and
        /// domainData becomes Source.
        /// </summary>
        internal LayerEventArgs(string captionNameOfDomain, AttributeGridPresenter domainData, IAttributeTable attributeTable)
        {
            Name = captionNameOfDomain;
            Source = domainData;
            Table = attributeTable;
        }

        internal string Name
        {
            get { return name; }
            private set { name = value; }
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
    }
}
