/*
 * Declares the input and output operations for changing data sources. They cover choosing a data
 * source, applying to XtCdTocElement items while excluding one element, customizing, saving and
 * loading a mapping, and showing a titled message.
 */
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Utilities.Operations.ChangeDatasources;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public interface IXtCdIOProvider
    {
        string ChooseDataSource(XtDataSource dataSource);
        IEnumerable<XtCdTocElement> ApplyTo(IEnumerable<XtCdTocElement> tocElements, XtCdTocElement excludeTocElement);
        void Customize();
        string SaveMapping();
        string LoadMapping();
        void ShowMessage(string title, string message);
    }
}
