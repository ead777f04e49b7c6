/*
 * Provides an attached double property that, when set on a FrameworkElement whose MaxWidth is
 * still unbounded, caps MaxWidth at that multiple of a screen's width in device-independent units.
 * The change callback looks for a presentation source among the element, a ToolTip's or Popup's
 * placement target, and their windows, then measures the screen holding that source's window
 * handle. Without a source it falls back to the system work area. Once MaxWidth is finite, later
 * changes are ignored because the callback returns early.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interop;
    using System.Windows.Media;
    using Forms = System.Windows.Forms;

    public class MaxSizeHelper
    {
        public static readonly DependencyProperty MaxWidthByScreenMultiplierProperty =
            DependencyProperty.RegisterAttached(
                "MaxWidthByScreenMultiplier",
                typeof(double),
                typeof(MaxSizeHelper),
                new UIPropertyMetadata(new PropertyChangedCallback(OnMaxWidthByScreenMultiplierPropertyChanged)));

        public static double GetMaxWidthByScreenMultiplier(FrameworkElement element)
        {
            return (double)element.GetValue(MaxWidthByScreenMultiplierProperty);
        }

        public static void SetMaxWidthByScreenMultiplier(FrameworkElement element, double value)
        {
            element.SetValue(MaxWidthByScreenMultiplierProperty, value);
        }

        /// <summary>
        /// Yields candidates in order: the element, its placement target when it is a ToolTip or
        /// Popup, the element's window, then the target's window. Entries may be null and are
        /// filtered by the caller.
        /// </summary>
        private static IEnumerable<UIElement> GetHwndSourceElements(UIElement element)
        {
            if (element == null)
            {
                yield break;
            }

            yield return element;

            UIElement popupTarget = null;
            if (element is ToolTip)
            {
                popupTarget = ((ToolTip)element).PlacementTarget;
                yield return popupTarget;
            }
            else if (element is Popup)
            {
                popupTarget = ((Popup)element).PlacementTarget;
                yield return popupTarget;
            }

            yield return Window.GetWindow(element);

            if (popupTarget != null)
            {
                yield return Window.GetWindow(popupTarget);
            }
        }

        private static void OnMaxWidthByScreenMultiplierPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var frameworkElementNullable = obj as FrameworkElement;
            if (frameworkElementNullable == null)
            {
                return;
            }

            var frameworkElement = frameworkElementNullable;
            // An explicit MaxWidth, or a cap set by an earlier change, takes precedence over the
            // multiplier.
            if (!double.IsInfinity(frameworkElement.MaxWidth))
            {
                return;
            }

            // Takes the first candidate that has a presentation source, casting each source to
            // HwndSource.
            HwndSource hwndSourceElement = (from e in GetHwndSourceElements(frameworkElement)
                                            where e != null
                                            select (HwndSource)PresentationSource.FromVisual(e))
                                            .FirstOrDefault(h => h != null);
            var deviceSize = Size.Empty;
            if (hwndSourceElement != null)
            {
                // TransformFromDevice converts physical pixels to device-independent units, so a
                // 2880-pixel-wide screen at 200% scaling gives 1440.
                var converter = hwndSourceElement.CompositionTarget.TransformFromDevice;
                // Bounds covers the whole monitor containing the window, including the taskbar
                // area, unlike the work-area fallback.
                var screenPixelSize =
                    Forms.Screen.FromHandle(hwndSourceElement.Handle).Bounds;
                deviceSize =
                    (Size)converter.Transform(new Point(screenPixelSize.Width, screenPixelSize.Height));
            }
            else
            {
                // The window is not yet rendered thus doesn't have an hwndSource.
                deviceSize = SystemParameters.WorkArea.Size;
            }

            // With a width of 1440 and a multiplier of 0.5, MaxWidth becomes 720.
            frameworkElement.MaxWidth = deviceSize.Width * (double)args.NewValue;
        }
    }
}
