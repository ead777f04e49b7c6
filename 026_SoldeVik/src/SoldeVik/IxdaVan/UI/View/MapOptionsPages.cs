/*
 * Two WPF option pages each report a default child element to their host through
 * IXtCustomControl.GetDefaultElement. The square-off page asks its deviation control for that
 * control's own default and falls back to the control itself. The data page returns the first of
 * three checkboxes that is both visible and enabled, or null.
 */
using ESRI.ArcGIS.Display;
using System.Windows;
using System.Windows.Controls;
using SoldeVik.Utils;
using log4net;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtSquareOffPolygonsOptionsPage.xaml
    /// </summary>
    public partial class XtSquareOffPolygonsOptionsPage : IXtCustomControl
    {
        #region Constructor

        public XtSquareOffPolygonsOptionsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Asking the nested control first lets a deeper element be named as the default.
        /// </summary>
        public System.Windows.UIElement GetDefaultElement()
        {
            System.Windows.UIElement defaultElement = null;
            IXtCustomControl defaultControl;
            defaultControl = maxDeviationControl;
            // If maxDeviationControl is null, both this branch and the fallback below leave the
            // result null.
            if (defaultControl != null)
            {
                defaultElement = defaultControl.GetDefaultElement();
            }

            if (defaultElement == null)
            {
                defaultElement = maxDeviationControl;
            }

            return defaultElement;
        }
        #endregion
    }

    /// <summary>
    /// Interaction logic for XtDataOptionsPage.xaml
    /// </summary>
    public partial class XtDataOptionsPage : IXtCustomControl
    {
        #region Constructor

        public XtDataOptionsPage()
        {
            InitializeComponent();
        }

        public System.Windows.UIElement GetDefaultElement()
        {
            // The array order sets the priority: attachments, then subtypes, then domains.
            CheckBox[] checkBoxes = { CopyAttachmentsCheckBox, CopySubtypesCheckBox, CopyDomainsCheckBox };
            for (int i = 0; i < checkBoxes.Length; i++)
            {
                // A hidden or disabled box is skipped, so if the attachments box is collapsed, the
                // subtypes box is returned.
                if (checkBoxes[i].IsVisible && checkBoxes[i].IsEnabled)
                {
                    return checkBoxes[i];
                }
            }

            // Callers get null when no box qualifies and must handle it.
            return null;
        }
        #endregion
    }
}
