/*
 * Presents one hyperlink in the UI and opens it on command. Opening runs only when the
 * availability checker allows it, reports any exception to the error handler and then closes the
 * options state. The display text reads and writes the model's link directly.
 */
using System;
using System.Windows.Input;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class HyperlinkViewModel : XtBaseVM<Hyperlink>, IOptions
    {
        private IErrorHandler _errorHandler;
        private IAvailabilityChecker _checker;
        public ICommand _openCommand;

        public HyperlinkViewModel(Hyperlink link, IErrorHandler errorHandler, IAvailabilityChecker checker)
        {
            Model = link;
            _errorHandler = errorHandler;
            _checker = checker;
        }

        public string DisplayName
        {
            get { return Model.Link; }
            // Writes straight into the model and raises no change notification.
            set { Model.Link = value; }
        }

        public ICommand OpenCommand
        {
            // Created on first access and reused afterwards.
            get { return _openCommand ?? (_openCommand = new RelayCommand(_ => Open())); }
        }

        internal void Open()
        {
            if (_checker.CheckAvailability())
            {
                try
                {
                    // Any exception from the model's own Open is caught below and passed to the
                    // error handler with the hyperlink message.
                    Model.Open();
                }
                catch (Exception e)
                {
                    _errorHandler.OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToOpenHyperlink, e);
                }
                finally
                {
                    // Runs whether opening succeeded or failed, closing the options state and
                    // checking availability again.
                    InOptions = false;
                    _checker.CheckAvailability();
                }
            }
        }

        private bool _inOptions;

        #region IOptions Members

        public bool HasOptions { get { return true; } }

        public bool InOptions
        {
            get { return _inOptions; }
            set
            {
                if (value != _inOptions)
                {
                    // Notifications fire only on a real change, with Changing before the field is
                    // updated and Changed after it.
                    OnPropertyChanging(() => InOptions);
                    _inOptions = value;
                    OnPropertyChanged(() => InOptions);
                }
            }
        }

        #endregion
    }
}
