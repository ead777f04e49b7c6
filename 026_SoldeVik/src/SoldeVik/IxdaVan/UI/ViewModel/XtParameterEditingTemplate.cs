/*
 * Pairs one parameter editing type with the DataTemplate that the selector returns for variables
 * of that type.
 */
using System.Windows;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    internal sealed class XtParameterEditingTemplate
    {
        public XtParameterEditingType EditingType { get; set; }

        public DataTemplate DataTemplate { get; set; }
    }
}
