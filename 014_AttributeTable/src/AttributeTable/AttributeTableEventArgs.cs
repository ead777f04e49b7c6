/*
 * Event data that bundles a name, an owning AttributeGridPresenter and an IAttributeTable. All
 * three are fixed in the constructor and can be read only inside the assembly.
 */
using ESRI.ArcGIS.Carto;

namespace AttributeTable
{
    internal class AttributeTableEventArgs : System.EventArgs
    {
        private string name;

        private AttributeGridPresenter owner;

        private IAttributeTable attributeTable;

        /// <summary>
        /// Arguments are stored exactly as given, with no null checks, so any of the three
        /// properties may be null.
        /// </summary>
        internal AttributeTableEventArgs(string name_, AttributeGridPresenter owner_, IAttributeTable attributeTable_)
        {
            Name = name_;
            Owner = owner_;
            AttributeTable = attributeTable_;
        }



        #region Properties

        internal string Name
{ get { return name; } private set { name = value; } }



        internal AttributeGridPresenter Owner
{ get { return owner; } private set { owner = value; } }



        internal IAttributeTable AttributeTable
{ get { return attributeTable; } private set { attributeTable = value; } }

        #endregion
    }
}
