/*
 * Attached double properties that each overwrite one or two sides of an element's existing Margin
 * and keep the other sides as they are. Each property's change callback forwards the new value and
 * the sides it covers to UpdateMargin. That method edits a copy of the Thickness and writes it
 * back. When properties overlap, such as HorizontalMargin and MarginLeft, the one changed last
 * decides the shared side. UnscaleableMarginRight divides its value by XtUIManager.CurrentUIScale
 * before it is applied.
 */
using System.Windows;
using System.Windows.Interactivity;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Provide controls associated with a margin the ability to adapt themselves in case their margin has to be toggled.
    /// </summary>
    public static class ThicknessHelper
    {
        /// <summary>
        /// Each field is assigned in the static constructor, so the getters and setters below only
        /// work after it has run.
        /// </summary>
        public static readonly DependencyProperty MarginLeftProperty;
        public static readonly DependencyProperty MarginRightProperty;
        public static readonly DependencyProperty UnscaleableMarginRightProperty;
        public static readonly DependencyProperty MarginBottomProperty;
        public static readonly DependencyProperty MarginTopProperty;
        public static readonly DependencyProperty VerticalMarginProperty;
        public static readonly DependencyProperty HorizontalMarginProperty;

        /// <summary>
        /// Every getter reads the attached value that was set, not the element's actual Margin. For
        /// UnscaleableMarginRight the two differ, since Margin.Right holds the divided value.
        /// </summary>
        public static double GetMarginLeft(FrameworkElement element)
        {
            return (double)element.GetValue(MarginLeftProperty);
        }

        public static void SetMarginLeft(FrameworkElement element, double value)
        {
            element.SetValue(MarginLeftProperty, value);
        }

        public static double GetMarginRight(FrameworkElement element)
        {
            return (double)element.GetValue(MarginRightProperty);
        }

        public static void SetMarginRight(FrameworkElement element, double value)
        {
            element.SetValue(MarginRightProperty, value);
        }

        public static double GetUnscaleableMarginRight(FrameworkElement element)
        {
            return (double)element.GetValue(UnscaleableMarginRightProperty);
        }

        public static void SetUnscaleableMarginRight(FrameworkElement element, double value)
        {
            element.SetValue(UnscaleableMarginRightProperty, value);
        }

        public static double GetMarginBottom(FrameworkElement element)
        {
            return (double)element.GetValue(MarginBottomProperty);
        }

        public static void SetMarginBottom(FrameworkElement element, double value)
        {
            element.SetValue(MarginBottomProperty, value);
        }

        public static double GetMarginTop(FrameworkElement element)
        {
            return (double)element.GetValue(MarginTopProperty);
        }

        public static void SetMarginTop(FrameworkElement element, double value)
        {
            element.SetValue(MarginTopProperty, value);
        }

        public static double GetVerticalMargin(FrameworkElement element)
        {
            return (double)element.GetValue(VerticalMarginProperty);
        }

        public static void SetVerticalMargin(FrameworkElement element, double value)
        {
            element.SetValue(VerticalMarginProperty, value);
        }

        public static double GetHorizontalMargin(FrameworkElement element)
        {
            return (double)element.GetValue(HorizontalMarginProperty);
        }

        public static void SetHorizontalMargin(FrameworkElement element, double value)
        {
            element.SetValue(HorizontalMarginProperty, value);
        }

        static ThicknessHelper()
        {
            // Metadata given only a callback keeps the default of 0.0, and the callback fires only
            // when the value changes. Setting 0 on an element where the property was never set
            // therefore leaves its existing Margin untouched.
            MarginLeftProperty = DependencyProperty.RegisterAttached("MarginLeft", typeof(double), typeof(ThicknessHelper), new UIPropertyMetadata((obj, args) =>
            {
                UpdateMargin(obj, (double)args.NewValue, SideType.Left);
            }));

            MarginRightProperty = DependencyProperty.RegisterAttached("MarginRight", typeof(double), typeof(ThicknessHelper), new UIPropertyMetadata((obj, args) =>
            {
                UpdateMargin(obj, (double)args.NewValue, SideType.Right);
            }));

            UnscaleableMarginRightProperty = DependencyProperty.RegisterAttached("UnscaleableMarginRight", typeof(double), typeof(ThicknessHelper), new UIPropertyMetadata((obj, args) =>
            {
                // The result is the set value over the current UI scale at the moment it changes.
                // For example, 20 at scale 2 gives Margin.Right 10. Later changes to the scale do
                // not recompute it.
                UpdateMargin(obj, (double)args.NewValue / XtUIManager.CurrentUIScale, SideType.Right);
            }));

            MarginBottomProperty = DependencyProperty.RegisterAttached("MarginBottom", typeof(double), typeof(ThicknessHelper), new UIPropertyMetadata((obj, args) =>
            {
                UpdateMargin(obj, (double)args.NewValue, SideType.Bottom);
            }));

            MarginTopProperty = DependencyProperty.RegisterAttached("MarginTop", typeof(double), typeof(ThicknessHelper), new UIPropertyMetadata((obj, args) =>
            {
                UpdateMargin(obj, (double)args.NewValue, SideType.Top);
            }));


            // A single value is written to both Top and Bottom, so setting 8 gives Top 8 and
            // Bottom 8.
            VerticalMarginProperty = DependencyProperty.RegisterAttached("VerticalMargin", typeof(double), typeof(ThicknessHelper), new UIPropertyMetadata((obj, args) =>
            {
                UpdateMargin(obj, (double)args.NewValue, SideType.Top, SideType.Bottom);
            }));

            HorizontalMarginProperty = DependencyProperty.RegisterAttached("HorizontalMargin", typeof(double), typeof(ThicknessHelper), new UIPropertyMetadata((obj, args) =>
            {
                UpdateMargin(obj, (double)args.NewValue, SideType.Left, SideType.Right);
            }));
        }

        /// <summary>
        /// Every side in sides receives the same value, and sides are applied in the order given.
        /// </summary>
        private static void UpdateMargin(DependencyObject obj, double value, params SideType[] sides)
        {
            var element = obj as FrameworkElement;
            // Attached properties can be set on any DependencyObject, but only a FrameworkElement
            // has a Margin, so other objects are ignored.
            if (element == null) return;

            if (sides == null) return;

            // Thickness is a struct, so this is a copy, and edits to it take effect only when it
            // is assigned back below.
            var margin = element.Margin;
            foreach (var side in sides)
            {
                switch (side)
                {
                    case SideType.Left:
                        margin.Left = value;
                        break;
                    case SideType.Right:
                        margin.Right = value;
                        break;
                    case SideType.Top:
                        margin.Top = value;
                        break;
                    case SideType.Bottom:
                        margin.Bottom = value;
                        break;
                }
            }

            // A single assignment applies all the changed sides at once and keeps any sides that
            // were not listed.
            element.Margin = margin;
        }

        /// <summary>
        /// Selects which Thickness component UpdateMargin writes. It is private, so only the
        /// callbacks above pass it.
        /// </summary>
        private enum SideType
        {
            Left,
            Right,
            Top,
            Bottom
        }
    }
}
