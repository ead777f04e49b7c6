/*
 * A user control that loads its XAML layout and then has XtUIManager apply styling to it.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View {

    /// <summary>Interaction logic for GeneralRuleView.xaml</summary>
    public partial class GeneralRuleView : UserControl {

        public GeneralRuleView() {
            InitializeComponent();
            // Runs after InitializeComponent so the loaded elements exist to be styled.
            XtUIManager.ApplyStyle(this);
        }
    }
}
