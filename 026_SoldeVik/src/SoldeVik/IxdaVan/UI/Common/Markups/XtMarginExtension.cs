/*
 * Markup extension for Margin that takes one, two or four side values and stores each one, either
 * as a number or as the object given. ProvideValue writes each side into a ThicknessHelper
 * attached property on the target element. It then builds the Thickness from what those properties
 * return, so the values pass through the element instead of being fixed at parse time. It produces
 * a value only for a FrameworkElement's Margin.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.Common.Markups
{
    [MarkupExtensionReturnType(typeof(Thickness))]
    public sealed partial class XtMarginExtension
        : MarkupExtension
    {
        private const string DynamicResourceKeyPropertyName = "ResourceKey";

        private readonly object _left;
        private readonly object _right;
        private readonly object _top;
        private readonly object _bottom;

        public XtMarginExtension(object all) : this(all, all)
        {
        }

        /// <summary>
        /// Two values mean horizontal then vertical: (4, 8) gives left 4, top 8, right 4, bottom 8,
        /// and a single value repeats on all four sides.
        /// </summary>
        public XtMarginExtension(object leftRight, object topBottom) : this(leftRight, topBottom, leftRight, topBottom)
        {
        }


        public XtMarginExtension(object left, object top, object right, object bottom)
        {
            if (left == null) throw new ArgumentNullException("left");
            if (top == null) throw new ArgumentNullException("top");
            if (right == null) throw new ArgumentNullException("right");
            if (bottom == null) throw new ArgumentNullException("bottom");

            _left = ProcessValue(left);
            _right = ProcessValue(right);
            _bottom = ProcessValue(bottom);
            _top = ProcessValue(top);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var valueTarget = serviceProvider.GetService(typeof (IProvideValueTarget)) as IProvideValueTarget;

            if (valueTarget == null)
                return null;

            var targetObject = valueTarget.TargetObject as FrameworkElement;

            if (targetObject == null)
                return null;

            var targetProperty = valueTarget.TargetProperty as DependencyProperty;

            // Any other target, such as a style setter, where the target is not a
            // FrameworkElement, gets null.
            if (targetProperty == null || targetProperty != FrameworkElement.MarginProperty)
                return null;

            // 此处是保留有受限的动态资源支持
            SetValue(targetObject, ThicknessHelper.MarginLeftProperty, _left);
 

            SetValue(targetObject, ThicknessHelper.MarginRightProperty, _right);
 
            SetValue(targetObject, ThicknessHelper.MarginTopProperty, _top);
 
            SetValue(targetObject, ThicknessHelper.MarginBottomProperty, _bottom);
 
            
            // The getters run after all four SetValue calls, and Thickness takes its sides in the
            // order left, top, right, bottom.
            return new Thickness(
                ThicknessHelper.GetMarginLeft(targetObject),
                ThicknessHelper.GetMarginTop(targetObject),
                ThicknessHelper.GetMarginRight(targetObject),
                ThicknessHelper.GetMarginBottom(targetObject));
        }

        private object ProcessValue(object value)
        {
            if (value == null)
            {
                return value;
            }

            double num;

            // Text that parses under the current culture becomes a double, so "12" becomes 12.0,
            // and anything else passes through unchanged.
            if (double.TryParse(value.ToString(), out num))
            {
                return num;
            }
            return value;
        }
    }
}
