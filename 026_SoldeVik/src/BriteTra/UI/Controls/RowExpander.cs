/*
 * Defines a control with no code of its own, whose look comes from a theme style keyed to its
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteTra.UI.Controls
{
    public class RowExpander : Control
    {
        static RowExpander()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RowExpander),new FrameworkPropertyMetadata(typeof(RowExpander)));
        }
    }
}
