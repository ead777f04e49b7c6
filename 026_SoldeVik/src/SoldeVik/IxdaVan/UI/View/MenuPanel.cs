/*
 * StackPanel that sizes itself to its children and, when horizontal, squeezes them into the
 * available width. ArrangeOverride uses the DesiredSize values from MeasureOverride. Widths come
 * from IExpandable, found either on the child or on a PopupButton's Button. When the row is too
 * wide, children are shrunk from the right end to their minimum widths until the row fits; those
 * before the cut are expanded and the rest collapsed, then all are placed left to right.
 * Vertically, children stack downward.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.Utils.BinaryOperations;
using IxdaVan;
using RibbonColorScheme = SoldeVik.IxdaVan.Core.Enums.ColorSchemeType;

namespace SoldeVik.IxdaVan.UI.View{
	/// <summary>
	/// This panel measures its width and height size
	/// to its contents size.
	/// </summary>
	public sealed class MenuPanel: StackPanel
	{
		/// <summary>
		/// Measures the size of the contents
		/// </summary>
		/// <param name="availableSize"></param>
		/// <returns></returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			var size = new Size();
			foreach (UIElement child in Children)
			{
                // Each child is measured against the whole available size, not the space left by
                // earlier children.
                child.Measure(availableSize);
			    switch (Orientation)
			    {
			        case Orientation.Horizontal:
                        // Height is overwritten on each pass, so it ends as the last child's
                        // height rather than the tallest.
                        size.Height = child.DesiredSize.Height;
                        // A child that would push the total past the available width is left out,
                        // but a narrower child after it can still be added; for example, widths
                        // 60, 50 and 30 in 100 give 90.
                        if (size.Width + child.DesiredSize.Width <= availableSize.Width)
                        {
                            size.Width += child.DesiredSize.Width;
                        }
			            break;
			        default:
                        size.Width = child.DesiredSize.Width;
                        size.Height += child.DesiredSize.Height;
			            break;
			    }
			}
			return size;
		}

		/// <summary>
		/// Arranges the contents considering available width and height.
		/// </summary>
		/// <param name="arrangeSize"></param>
		/// <returns></returns>
		protected override Size ArrangeOverride(Size arrangeSize)
		{
            double lastY = 0;
            switch (Orientation)
            {
                case Orientation.Horizontal:
		            // Copied into a list so each index addresses the same child here and in
		            // desiredWidthList.
		            var childern = Children.OfType<UIElement>().ToList();
		            var desiredWidthList = new List<double>();
		            foreach (UIElement child in childern)
		            {
		                Size desiredSize = child.DesiredSize;
		                // This IExpandable lookup is repeated in the next two loops and must stay
		                // the same in all three.
		                var panel = child as IExpandable;
		                if (panel == null)
		                {
		                    ButtonBase buttonBase = null;
		                    if (child is PopupButton)
		                    {
		                        buttonBase = ((PopupButton)child).Button;
		                    }
		                    panel = buttonBase as IExpandable;
		                }
		                if (panel != null)
		                {
		                    desiredSize = panel.GetMaxSize();
		                }
		                desiredWidthList.Add(desiredSize.Width);
		            }
		            // int.MaxValue means there is no cut, so every expandable child is expanded
		            // below.
		            var childCount = int.MaxValue;
		            if (desiredWidthList.Sum() > arrangeSize.Width)
		            {
		                // For example, maximum widths 100, 80 and 60 in 200 total 240; cutting
		                // index 2 to a minimum of 40 gives 220, then cutting index 1 to 50 gives
		                // 190, which fits, so childCount becomes 1.
		                for (var index = childern.Count - 1; index >= 0; index--)
		                {
		                    var child = childern[index];
		                    Size minSize = child.DesiredSize;
		                    var panel = child as IExpandable;
		                    if (panel == null)
		                    {
		                        ButtonBase buttonBase = null;
		                        if (child is PopupButton)
		                        {
		                            buttonBase = ((PopupButton)child).Button;
		                        }
		                        panel = buttonBase as IExpandable;
		                    }
		                    if (panel != null)
		                    {
		                        minSize = panel.GetMinSize();
		                    }
		                    if (minSize.Width < desiredWidthList[index])
		                    {
		                        desiredWidthList[index] = minSize.Width;
		                    }
		                    if (desiredWidthList.Sum() > arrangeSize.Width)
		                    {
		                        continue;
		                    }
		                    childCount = index;
		                    break;
		                }
		            }
		            for (var index = 0; index < childern.Count; index++)
		            {
		                ButtonBase buttonBase;
		                var child = childern[index];
		                var panel = child as IExpandable;
		                if (panel == null)
		                {
		                    buttonBase = null;
		                    if (child is PopupButton)
		                    {
		                        buttonBase = ((PopupButton)child).Button;
		                    }
		                    panel = buttonBase as IExpandable;
		                }
		                if (panel != null)
		                {
		                    // Children before childCount are expanded; the child at childCount and
		                    // any after it, already cut to minimum width, are collapsed.
		                    if (index < childCount)
		                    {
		                        panel.Expand();
		                    }
		                    else
		                    {
		                        panel.Collapse();
		                    }
		                }
		            }
		            double x;
		            var y = x = 0;
		            var length = childern.Count;
		            for (var index = 0; index < length; index++)
		            {
		                var child = childern[index];
		                var desiredSize = child.DesiredSize;
		                var offsetY = desiredSize.Height;
		                var frameWork = child as FrameworkElement;
		                // The width may be the reduced minimum, while the height still comes from
		                // the measure pass.
		                var desiredWidth = desiredWidthList[index];
		                if (frameWork == null)
		                {
		                    child.Arrange(new Rect(x, y, desiredWidth, offsetY));
		                    x += desiredWidth;
		                    continue;
		                }
		                // Bottom aligns the child to the panel's bottom edge, and Center and
		                // Stretch centre it vertically; Top is not matched, so y keeps its current
		                // value.
		                switch (frameWork.VerticalAlignment)
		                {
		                    case VerticalAlignment.Bottom:
                                y = arrangeSize.Height - offsetY;
		                        break;
		                    case VerticalAlignment.Center:
                                y = (arrangeSize.Height - offsetY) / 2;
		                        break;
		                    case VerticalAlignment.Stretch:
                                y = (arrangeSize.Height - offsetY) / 2;
		                        break;
		                }
		                child.Arrange(new Rect(x, y, desiredWidth, offsetY));
		                x += desiredWidth;
		            }
                    break;
                default:
		            {
		                foreach (UIElement child in Children)
		                {
		                    var desiredSize = child.DesiredSize;
		                    if (lastY + desiredSize.Height > arrangeSize.Height)
		                    {
		                        // A child that would overflow the height gets an empty rectangle,
		                        // but later shorter children may still be placed.
		                        child.Arrange(new Rect(0, 0, 0, 0));
		                        continue;
		                    }
		                    child.Arrange(new Rect(0, lastY, desiredSize.Width, desiredSize.Height));
		                    lastY += child.DesiredSize.Height;
		                }
		            }
		            break;
		    }
            // The panel claims the full arrange size regardless of how much space its children
            // used.
            return arrangeSize;
		}
	}
}
