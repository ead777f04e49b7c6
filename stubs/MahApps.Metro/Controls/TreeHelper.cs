// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.TreeHelper: finds an element's nearest parent of a type in the visual (else logical) tree.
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

        private static DependencyObject GetParent(DependencyObject child) =>
            child is Visual ? VisualTreeHelper.GetParent(child) ?? LogicalTreeHelper.GetParent(child) : LogicalTreeHelper.GetParent(child);
    }
}
