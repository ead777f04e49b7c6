/*
 * Drives the area step of the map-extraction wizard as a WPF page function. Start builds an
 * AreaPage from the application and the shared model, keeps this function alive in the journal,
 * and navigates to the page. When the page raises WizardReturn, its result and data are raised
 * again from this object, and the page function ends with a null return. Handlers for both events
 * are stored with lock-free compare-and-swap loops. Only AreaLoaded handlers that are present when
 * Start runs are attached to the page.
 */
using System;
using System.Windows.Navigation;
using ESRI.ArcGIS.Framework;


namespace IxdaVan
{
    internal class ExtractAreaFunction:System.Windows.Navigation.PageFunction<VisibilityMode>
    {
        private BriteTra.ExtractMap.ExtractMapModel _model;
        private BriteTra.ExtractMap.AreaPage _areaPage;
        private ESRI.ArcGIS.Framework.IApplication _application;
        public ExtractAreaFunction(IApplication application, BriteTra.ExtractMap.ExtractMapModel model)
        {
            _application = application;
            _model = model;
        }

        protected override void Start()
        {
            base.Start();
            _areaPage = new BriteTra.ExtractMap.AreaPage(_application, _model);
            // KeepAlive keeps this instance when navigation moves away, and RemoveFromJournal
            // false keeps its journal entry after it returns.
            this.KeepAlive = true;
            this.RemoveFromJournal = false;
            _areaPage.WizardReturn += OnAreaWizardReturn;
            // Handlers added to AreaLoaded after this point never reach the page.
            if (_areaLoaded != null)
                _areaPage.Loaded += _areaLoaded;
            this.NavigationService.Navigate(_areaPage);
        }
        public void OnAreaWizardReturn(object sender, WizardReturnEventArgs e)
        {
            RaiseWizardReturn(new WizardReturnEventArgs(e.Result, e.Data));
            // Returning a null ReturnEventArgs ends the page function without a VisibilityMode
            // value. The wizard result has already gone out through WizardReturn.
            this.OnReturn((System.Windows.Navigation.ReturnEventArgs<VisibilityMode>) null);
        }
        private ItemEventHandler _wizardReturn;
        public event ItemEventHandler WizardReturn
        {
            add
            {
                ItemEventHandler oldHandler = _wizardReturn;
                ItemEventHandler assumed;
                // The loop combines the handler into the snapshot it read last. It retries
                // whenever another thread replaced the field in the meantime, so no concurrent
                // subscription is lost.
                do
                {
                    assumed = oldHandler;
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref _wizardReturn, (ItemEventHandler)
            System.Delegate.Combine((System.Delegate)assumed, (System.Delegate)value), assumed);
                } while (oldHandler != assumed);
            }
            remove
            {
                ItemEventHandler oldHandler = _wizardReturn;
                ItemEventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref _wizardReturn, (ItemEventHandler)
            System.Delegate.Remove((System.Delegate)assumed, (System.Delegate)value), assumed);
                } while (oldHandler != assumed);
            }
        }
        protected virtual void RaiseWizardReturn(WizardReturnEventArgs e)
        {
            // Copying the field to a local first means a handler removed between the null check
            // and the call cannot cause a call on null.
            ItemEventHandler handler = _wizardReturn;
            if (handler != null)
                handler(this, e);
        }

        private System.Windows.RoutedEventHandler _areaLoaded;
        public event System.Windows.RoutedEventHandler AreaLoaded
        {
          add
          {
            System.Windows.RoutedEventHandler oldHandler =_areaLoaded;
            System.Windows.RoutedEventHandler assumed;
            do
            {
              assumed = oldHandler;
              oldHandler = System.Threading.Interlocked.CompareExchange(ref  _areaLoaded, (System.Windows.RoutedEventHandler) System.Delegate.Combine((System.Delegate) assumed, (System.Delegate) value), assumed);
            }
            while (oldHandler !=  assumed);
          }
          remove
          {
            System.Windows.RoutedEventHandler oldHandler =  _areaLoaded;
            System.Windows.RoutedEventHandler assumed;
            do
            {
              assumed = oldHandler;
              oldHandler = System.Threading.Interlocked.CompareExchange(ref  _areaLoaded, (System.Windows.RoutedEventHandler) System.Delegate.Remove((System.Delegate) assumed, (System.Delegate) value), assumed);
            }
            while (oldHandler !=  assumed);
          }
        }
    }
}
