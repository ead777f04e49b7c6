/*
 * A Metro dialog whose result is the value of the SelectedElement of its XtTocControlVM data
 * context.
 */
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View {
    /// <summary>
    /// Interaction logic for XtTocMetroDialog.xaml
    /// </summary>
    public partial class XtTocMetroDialog : XtBaseMetroDialog {
        
        /// <summary>
        /// Passes null settings on to the base dialog.
        /// </summary>
        public XtTocMetroDialog(MetroWindow parentWindow) : this(parentWindow, null) { }
        
        public XtTocMetroDialog(MetroWindow parentWindow, MetroDialogSettings settings) : base (parentWindow, settings) { 
            this.InitializeComponent();
        }

        protected override object CollectionResults() {
            // The DataContext must be an XtTocControlVM, because the hard cast fails on any other
            // type.
            var control = (XtTocControlVM)this.DataContext;
            // Nothing selected gives a null result.
            return control.SelectedElement != null ? control.SelectedElement.Value : null;
        }
    }
}
