/*
 * Subclasses ToggleButton without adding members or behavior.
 */
namespace BriteTra.UI.Controls
{
    using System.Windows.Controls.Primitives;

    public class TreeListViewExpander : ToggleButton
    {
    }
}
