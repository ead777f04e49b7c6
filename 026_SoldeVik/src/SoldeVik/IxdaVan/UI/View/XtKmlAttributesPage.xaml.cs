using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtKmlAttributesPage.xaml
    /// </summary>
    public partial class XtKmlAttributesPage : UserControl, IXtCustomControl
    {
        public XtKmlAttributesPage()
        {
            InitializeComponent();
        }

        #region IXtCustomControl Implementation
        public UIElement GetDefaultElement()
        {
            UIElement element = null;

            //get the element from the control itself first so the control can dynamically change the default element
            if (this.parametersSelector != null)
            {
                //try to get the element from the control itself first
                element = this.parametersSelector.GetDefaultElement();

                //if the control returns null, just fall back to the control
                if (element == null)
                    element = this.parametersSelector;

            }
            return element;

        }
        #endregion
    }
}
