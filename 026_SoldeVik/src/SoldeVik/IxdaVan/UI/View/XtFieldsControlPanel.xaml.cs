/*
 * User control for a fields panel whose layout and bindings all come from its XAML; the
 * constructor only calls InitializeComponent to build the element tree defined there.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Interop;

using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Statistics;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtFieldsControlPanel.xaml
    /// </summary>
    public partial class XtFieldsControlPanel : UserControl
    {
        public XtFieldsControlPanel()
        {
            // ReSharper disable once DoNotCallOverridableMethodsInConstructor
            InitializeComponent();
        }
    }
}
