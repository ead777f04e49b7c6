using ESRI.ArcGIS.Framework;
using System.Windows;
using IxdaVan;

namespace BriteTra.ExtractMap
{
    /// <summary>
    /// Export Map Wizard dialog box
    /// </summary>
    internal class ExportMapWizardDialogBox : NavigationWindow
    {
        private ExtractMapModel _wizardData;

        private IApplication _m_app;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="app">The IApplication interface of Host application.</param>
        /// <param name="model">Data model to store the xml parameter file</param>
        public ExportMapWizardDialogBox(IApplication app, ExtractMapModel model)
        {
            InitializeComponent();

            ExtractAreaFunction p1 = new ExtractAreaFunction(app, model);
            p1.WizardReturn += Wizard_Return;
            p1.AreaLoaded += ExportMapWizardDialogBox_Loaded;
            Navigate(p1);
            _m_app = app;
            _wizardData = model;
        }

        public ExtractMapModel WizardModel
        {
            get { return _wizardData; }
        }

        private void Wizard_Return(object sender, WizardReturnEventArgs e)
        {
            if (this.DialogResult == null)
            {
                this.DialogResult = e.Result == VisibilityMode.OK;
            }
        }

        void ExportMapWizardDialogBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Make the window CenterOnComponet
            IWindowPosition myApp = (IWindowPosition)_m_app;
            Top = myApp.Top + (myApp.Height - this.ActualHeight) / 2;
            Left = myApp.Left + (myApp.Width - this.ActualWidth) / 2;
        }
    }
}
