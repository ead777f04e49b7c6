/*
 * Declares bool-returning delegates for showing an edit dialog and a message view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public delegate bool ShowEditDialog(object model);

    public delegate bool ShowMessageView(object message);
}
