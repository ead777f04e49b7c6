/*
 * Turns how deeply an element is nested in TreeViewItem containers into a double indent of 19
 * units per level. Only double targets are supported, and ConvertBack always throws.
 */
namespace BriteTra.UI.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;

    public class TreeListViewConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (null == value)
                return null;

            if (targetType == typeof(double) && typeof(DependencyObject).IsAssignableFrom(value.GetType()))
            {
                // Starting at -1 makes the outermost TreeViewItem level 0; with no TreeViewItem on
                // the path the result is -19.0.
                Int32 depth = -1;

                DependencyObject obj = value as DependencyObject;
                while (null != obj)
                {
                    if (typeof(TreeViewItem).IsAssignableFrom(obj.GetType()))
                    {
                        depth++;
                    }

                    // Walks up the visual tree to its root and counts the element itself if it is
                    // a TreeViewItem.
                    obj = VisualTreeHelper.GetParent(obj);
                }

                // For example, an element inside a child item of a root item passes two
                // TreeViewItems, so depth is 1 and the result is 19.0.
                return depth * 19.0;
            }

            throw new NotSupportedException(String.Format("converting from {0} to {1} not supported", value.GetType(), targetType));
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("convert back now supported.");
        }
    }
}
