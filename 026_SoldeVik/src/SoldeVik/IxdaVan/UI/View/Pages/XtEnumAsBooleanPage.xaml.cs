using System.Windows;
using System.Windows.Controls;
using SoldeVik.Utils.Models;
using static SoldeVik.IxdaVan.Utilities.ToolSubscriber;

namespace SoldeVik.IxdaVan.UI.View.Pages
{
    /// <summary>
    /// A boolean control for representing Enums with the value Selected/Checked and Unselected/Unchecked.
    /// </summary>
    public partial class XtEnumAsBooleanPage : UserControl, IXtCustomControl
    {
        public XtEnumAsBooleanPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the check box as the default element
        /// </summary>
        public UIElement GetDefaultElement() => checkBox;
    }
}
