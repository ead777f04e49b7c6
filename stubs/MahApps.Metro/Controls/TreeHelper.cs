// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.TreeHelper: finds an element's nearest parent, or all its children, of a type in the visual (else logical) tree.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls
{
    public static class TreeHelper
    {
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            for (var parent = GetParent(child); parent != null; parent = GetParent(parent))
                if (parent is T found) return found;
            return null;
        }

        public static IEnumerable<T> FindChildren<T>(this DependencyObject source, bool forceUsingTheVisualTreeHelper = false) where T : DependencyObject
        {
            foreach (var child in GetChildren(source, forceUsingTheVisualTreeHelper))
            {
                if (child is T found) yield return found;
                foreach (var descendant in FindChildren<T>(child, forceUsingTheVisualTreeHelper)) yield return descendant;
            }
        }

        private static IEnumerable<DependencyObject> GetChildren(DependencyObject parent, bool visualOnly)
        {
            if (parent is Visual || visualOnly)
                return Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(parent)).Select(i => VisualTreeHelper.GetChild(parent, i));
            return LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>();
        }

        private static DependencyObject GetParent(DependencyObject child) =>
            child is Visual ? VisualTreeHelper.GetParent(child) ?? LogicalTreeHelper.GetParent(child) : LogicalTreeHelper.GetParent(child);
    }
}
