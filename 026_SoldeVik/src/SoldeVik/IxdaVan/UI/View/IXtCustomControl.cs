/*
 * Lets a custom control return its default UIElement.
 */
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    public interface IXtCustomControl
    {
        UIElement GetDefaultElement();
    }
}
