/*
 * Exposes the ErrorOccured event; OnErrorOccured takes a message and an exception.
 */
using System;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public interface IErrorHandler
    {
        event EventHandler<ErrorEventArgs> ErrorOccured;
                
        void OnErrorOccured(string message, Exception ex);
    }
}
