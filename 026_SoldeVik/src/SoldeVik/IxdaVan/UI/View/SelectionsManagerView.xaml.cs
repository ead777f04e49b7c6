/*
 * Code-behind for a user control. The constructor sets the element language from the current
 * culture before building the XAML, so bindings format numbers and dates for that culture. Once
 * the control is loaded, it switches the hosting window to software-only rendering.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Globalization;
using System.Windows.Markup;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for SelectionsManagerView.xaml
    /// </summary>
    public partial class SelectionsManagerView : UserControl
    {
        #region Constructor
        public SelectionsManagerView()
        {
            // PresentationSource is only available after loading. Its HwndTarget belongs to the
            // whole hosting window, so software rendering applies to all of that window, not just
            // this control.
            this.Loaded += (a, b) =>
            {
                var hwndTarget = PresentationSource.FromVisual(this).CompositionTarget as HwndTarget;
                if (hwndTarget != null)
                {
                    hwndTarget.RenderMode = RenderMode.SoftwareOnly;
                }
            };
            this.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);

            this.InitializeComponent();
        }

        public void Initialize()
        {
        }
        #endregion
    }

}
