/*
 * A context menu that registers its own default style key and sets OverridesDefaultStyle, so only
 * styles defined for this type apply.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class XtContextMenu : ContextMenu
    {
        static XtContextMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XtContextMenu), new FrameworkPropertyMetadata(typeof(XtContextMenu)));
        }

        public XtContextMenu()
        {
            OverridesDefaultStyle = true;
        }
    }
}
