/*
 * OpenErrorsChanged takes an optional property name that defaults to an empty string.
 */
using System.Windows;
using SoldeVik.IxdaVan.UI.View;
using System.Windows.Automation.Peers;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public interface IXtNotifyDataErrors
    {
        void OnErrorsChanged(string propertyName = "");
    }   
}
