/*
 * Event data holding a single boolean fixed at construction. TabbedForm receives it through
 * AllTabsClosed.
 */
namespace AttributeTable
{
    internal class FlagEventArgs : System.EventArgs
    {
        #region Fields

        bool flag;

        #endregion

        internal FlagEventArgs(bool flag_) { Flag = flag_; }



        #region Properties

        internal bool Flag
{ get { return flag; } private set { flag = value; } }

        #endregion
    }
}
