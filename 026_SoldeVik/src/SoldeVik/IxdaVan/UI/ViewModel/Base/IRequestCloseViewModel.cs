/*
 * Lets a view model ask its owner to close it by raising RequestClose.
 */
using System;

using ESRI.ArcGIS.ArcMapUI;

namespace SoldeVik.IxdaVan.UI.ViewModel.Base
{
    public interface IRequestCloseViewModel
    {
        event EventHandler RequestClose;
    }
}
