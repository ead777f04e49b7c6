/*
 * Hands out the element that should be preferred by default on this page, drawing it from the
 * page's spatialReferenceControl child. When that child implements IXtCustomControl it is asked
 * first, so it can name one of its own inner elements.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>Interaction logic for XtAddXYZOptionsPage.xaml</summary>
    public partial class XtAddXYZOptionsPage : UserControl, IXtCustomControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XtAddXYZOptionsPage"/> class.
        /// </summary>
        public XtAddXYZOptionsPage()
        {
            // Loads the page markup and assigns its named fields, so it must run before
            // GetDefaultElement reads spatialReferenceControl.
            InitializeComponent();
        }

        #region IXtCustomControl Members

        public UIElement GetDefaultElement()
        {
            if (this.spatialReferenceControl is IXtCustomControl)
            {
                UIElement element = ((IXtCustomControl)this.spatialReferenceControl).GetDefaultElement();
                // A null answer from the child falls through to returning the child itself, so
                // callers get null only if spatialReferenceControl is null.
                if (element != null) return element;
            }
            return this.spatialReferenceControl;
        }

        #endregion
    }
}
