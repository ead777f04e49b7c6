/*
 * Rules a popup consults, given the event's original source element, to decide whether to close on
 * mouse-button or keyboard-focus events and whether to recapture the mouse.
 */
using System.Windows;

namespace IxdaVan
{
    internal interface IPopupCloseRules
    {
        bool ShouldCloseOnMouseButtonDown(UIElement eventOriginalSource);

        bool ShouldCloseOnMouseButtonUp(UIElement eventOriginalSource);

        bool ShouldCloseOnKeyboardFocusWithinChanged(UIElement eventOriginalSource);

        bool ShouldRecaptureMouse(DependencyObject eventOriginalSource);
    }
}
