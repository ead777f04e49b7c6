/*
 * ExtendedTreeView adds two bindable dependency properties that mirror the TreeView's read-only
 * SelectedItem and SelectedValue. The constructor subscribes to SelectedItemChanged, and the
 * handler copies both current values into the new properties whenever a selection exists.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteTra.UI.Controls
{
    public class ExtendedTreeView : TreeView
    {
        public static readonly DependencyProperty SelectedItem_Property =
        DependencyProperty.Register(IxdaVan.StringLookup.Decrypt("", 57959), typeof(object), typeof(ExtendedTreeView), new UIPropertyMetadata(null));

        public static readonly DependencyProperty SelectedValue_Property =
        DependencyProperty.Register(IxdaVan.StringLookup.Decrypt("", 60463), typeof(object), typeof(ExtendedTreeView), new UIPropertyMetadata(null));

        public ExtendedTreeView()
        {
            SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(SelectionChanged);

        }

        private void SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // When the selection changes to nothing, both mirrored properties keep their last
            // non-null values.
            if (SelectedItem != null)
            {
                this.SetValue(SelectedItem_Property, SelectedItem);
                this.SetValue(SelectedValue_Property, SelectedValue);
            }
        }

        /// <summary>
        /// Setting this wrapper only stores the value, because the metadata has no change callback,
        /// so it never selects a node in the tree.
        /// </summary>
        public object SelectedItem_
        {
            get { return GetValue(SelectedItem_Property); }
            set { SetValue(SelectedItem_Property, value); }
        }

        public object SelectedValue_
        {
            get { return GetValue(SelectedValue_Property); }
            set { SetValue(SelectedValue_Property, value); }
        }

    }
}
