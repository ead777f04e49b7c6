/*
 * Hosts a WPF page-function wizard that opens an AreaPage over the shared ExtractMapModel and
 * relays that page's WizardReturn to its own subscribers. Handlers for FirstPageLoadFinished must
 * be attached before Start runs, because that is the only point where they are passed on to the
 * page's Loaded event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;



namespace BriteTra.ExtractMap
{
	public class WizardLauncher : PageFunction<WizardResult>
	{
		public event WizardReturnEventHandler WizardReturn;
		public event RoutedEventHandler FirstPageLoadFinished;

		private ExtractMapModel _wizardData;
		private AreaPage _AreaPage;

		private ESRI.ArcGIS.Framework.IApplication m_app;

		public WizardLauncher(ESRI.ArcGIS.Framework.IApplication app, ExtractMapModel wizardData)
		{
			this.m_app = app;
			this._wizardData = wizardData;			
		}

		protected override void Start()
		{
			base.Start();

			this.KeepAlive = true;
			this.RemoveFromJournal = false;

			_AreaPage = new AreaPage(m_app, this._wizardData);
			_AreaPage.WizardReturn += new WizardReturnEventHandler(Wizard_Return);

			if (FirstPageLoadFinished != null)
			{
				_AreaPage.Loaded += FirstPageLoadFinished;
			}

			this.NavigationService.Navigate(_AreaPage);
		}

        public void Wizard_Return(object sender, WizardReturnEventArgs e)
		{
			OnWizardReturn(new WizardReturnEventArgs(e.Result, e.Data));
            // OnReturn(null) ends this page function without a WizardResult, so the outcome
            // reaches callers only through the relayed event args.
            OnReturn(null);
		}

		protected virtual void OnWizardReturn(WizardReturnEventArgs args)
		{
			if (this.WizardReturn != null)
			this.WizardReturn(this, args);
		}
	}
}
