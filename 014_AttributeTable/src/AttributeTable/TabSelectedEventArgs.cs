/*
 * Event data describing a tab page that has been selected or deselected. It carries the TabPage,
 * its AttributeGridPresenter owner, the associated IAttributeTable and an IsSelected flag. All
 * four values are set in the constructor, and their setters are private, so they cannot change
 * afterwards.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;

namespace AttributeTable
{
    internal class TabSelectedEventArgs : System.EventArgs
    {
        #region Fields

        System.Windows.Forms.TabPage page;

        AttributeGridPresenter owner;

        IAttributeTable attributeTable;

        bool isSelected;

        #endregion

        public TabSelectedEventArgs(TabPage page_, AttributeGridPresenter owner_, IAttributeTable attributeTable_, bool isSelected_)
        {
            // Values are stored as given, without null checks.
            IsSelected = isSelected_;
            AttributeTable = attributeTable_;
            Owner = owner_;
            Page = page_;
        }



        #region Properties

        internal System.Windows.Forms.TabPage Page
{ get { return page; } private set { page = value; } }



        internal AttributeGridPresenter Owner
{ get { return owner; } private set { owner = value; } }



        internal IAttributeTable AttributeTable
{ get { return attributeTable; } private set { attributeTable = value; } }



        internal bool IsSelected
{ get { return isSelected; } private set { isSelected = value; } }

        #endregion
    }
}
