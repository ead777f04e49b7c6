/*
 * Dialog view model in which choosing a session type through the command stores it and asks the
 * view to close via RequestClose. DoNotAsk is a plain flag the dialog's caller can read
 * afterwards.
 */
using System;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel.Base;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class InteractiveEditSessionViewModel : XtBaseVM, IRequestCloseViewModel
    {
        private ICommand _command;

        private StartEditSessionType _sessionType;

        private bool _doNotAsk;

        public event EventHandler RequestClose;

        public InteractiveEditSessionViewModel()
        {
        }

        public ICommand SetEsitSessionTypeCommand => _command ?? (_command = new RelayCommand(SetEsitSessionType));

        public StartEditSessionType SessionType
        {
            get
            {
                return _sessionType;
            }
            set
            {
                // RequestClose fires on every assignment, even when the value is unchanged; with
                // no subscriber, the value is only stored.
                _sessionType = value;
                var handler = RequestClose;
                if (handler == null) return;
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises no change notification, so bindings only push values into it.
        /// </summary>
        public bool DoNotAsk
        {
            get
            {
                return _doNotAsk;
            }
            set
            {
                _doNotAsk = value;
            }
        }

        private void SetEsitSessionType(object par)
        {
            // The parameter must be a boxed StartEditSessionType: a null parameter throws
            // NullReferenceException, and another type throws InvalidCastException.
            SessionType = (StartEditSessionType)par;
        }
    }
}
