/*
 * Declares delegates for installing a license, which takes an Action argument, and for showing
 * what is new.
 */
using System;

namespace SoldeVik.IxdaVan.UI.View
{
    public delegate void InstallLicense(Action action);

    public delegate void ShowWhatsNew();
}
