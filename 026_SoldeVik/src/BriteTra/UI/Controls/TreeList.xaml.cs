/*
 * Maps between TreeNode wrappers and the objects held in their Tag, for use in bindings. The
 * single-node converter works one way only and unwraps a node. The list converter copies the tags
 * out and, on ConvertBack, wraps each object in a new TreeNode for the parent tree.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq;

namespace BriteTra.UI.Controls
{
    internal sealed class TreeNodeConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var node = value as TreeNode;

            return node?.Tag;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    internal sealed class TreeNodesConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var collection = value as IList;

            // A null value, a value that is not a list, or an empty list all give null rather than
            // an empty collection.
            if (collection == null || collection.Count <= 0)
                return null;

            var nodes = collection.Cast<TreeNode>();

            return new ObservableCollection<object>(nodes.Select(x => x.Tag));
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var nodes = value as IEnumerable <object>;

            if (nodes == null)
                return null;

            //  Args(parameter) is the parent tree.

            var treeNodes = nodes.Select(a => new TreeNode((TreeList)parameter,a));

            // ToList runs the deferred Select once, so each object gets exactly one TreeNode. A
            // parameter that is not a TreeList throws InvalidCastException here.
            return treeNodes.ToList();
        }
    }
}
