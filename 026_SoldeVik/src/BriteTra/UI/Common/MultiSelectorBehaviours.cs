using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IxdaVan;

namespace BriteTra.UI.Common
{
    /// <summary>
    /// Provides behaviors for <see cref="MultiSelector"/> and <see cref="ListBox"/> instances.
    /// </summary>
    internal static class MultiSelectorBehaviours
    {
        #region SynchronizedSelectedItems dependency property

        /// <summary>
        /// Identifies the <see cref="SynchronizedSelectedItems"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SynchronizedSelectedItems = DependencyProperty.RegisterAttached(
            "SynchronizedSelectedItems",
            typeof(IList),
            typeof(MultiSelectorBehaviours),
            new PropertyMetadata(null, OnSynchronizedSelectedItemsPropertyChanged));

        /// <summary>
        /// Gets the value of the <see cref="SynchronizedSelectedItems"/> attached property associated with a <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> from which to read the property value.</param>
        /// <returns>The property value.</returns>
        public static IList GetSynchronizedSelectedItems(DependencyObject obj) { return (IList) obj.GetValue(SynchronizedSelectedItems); }

        /// <summary>
        /// Sets the value of the <see cref="SynchronizedSelectedItems"/> attached property associated with a <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> on which to set the property value.</param>
        /// <param name="value">The property value.</param>
        public static void SetSynchronizedSelectedItems(DependencyObject obj, IList value) { obj.SetValue(SynchronizedSelectedItems, value); }

        #endregion

        #region SynchronizedSelectedItemsBehaviour dependency property

        /// <summary>
        /// Identifies the <see cref="SynchronizedSelectedItemsBehaviour"/> dependency property.
        /// </summary>
        private static readonly DependencyProperty SynchronizedSelectedItemsBehaviour = DependencyProperty.RegisterAttached(
            "SynchronizedSelectedItemsBehaviour",
            typeof(SelectorSynchronizer),
            typeof(MultiSelectorBehaviours),
            new PropertyMetadata(null));

        /// <summary>
        /// Gets the value of the <see cref="SynchronizedSelectedItemsBehaviour"/> attached property associated with a <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> from which to read the property value.</param>
        /// <returns>The property value.</returns>
        private static SelectorSynchronizer GetSynchronizedSelectedItemsBehaviour(DependencyObject obj) { return (SelectorSynchronizer) obj.GetValue(SynchronizedSelectedItemsBehaviour); }

        /// <summary>
        /// Sets the value of the <see cref="SynchronizedSelectedItemsBehaviour"/> attached property associated with a <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> on which to set the property value.</param>
        /// <param name="value">The property value.</param>
        private static void SetSynchronizedSelectedItemsBehaviour(DependencyObject obj, SelectorSynchronizer value) { obj.SetValue(SynchronizedSelectedItemsBehaviour, value); }

        #endregion

        #region SelectorSynchronizer class

        /// <summary>
        /// Provides the <see cref="SynchronizedSelectedItems"/> behaviour for a <see cref="Selector"/>.
        /// </summary>
        private class SelectorSynchronizer
        {
            /// <summary>
            /// The <see cref="Selector"/> instance associated with this behaviour.
            /// </summary>
            private readonly Selector _selector;
            private CollectionSynchronizer _synchronizer;

            /// <summary>
            /// Initializes a new <see cref="SelectorSynchronizer"/> instance.
            /// </summary>
            /// <param name="selector">The <see cref="Selector"/> instance associated with this behaviour.</param>
            internal SelectorSynchronizer(Selector selector)
            {
                _selector = selector;
            }

            /// <summary>
            /// Sets up the synchronization between the <see cref="MultiSelector"/> or <see cref="ListBox"/>, and the current
            /// value of the <see cref="SynchronizedSelectedItems"/> attached property.
            /// </summary>
            public void Synchronize()
            {
                IList newSynchronizedList = GetSynchronizedSelectedItems(_selector);
                if (newSynchronizedList != null)
                {
                    _synchronizer = new CollectionSynchronizer(GetSelectedItemsOf(_selector), newSynchronizedList);
                    _synchronizer.Attach();
                }
            }

            public void Detach()
            {
                _synchronizer.Detach();
            }

            public static IList GetSelectedItemsOf(Selector selector)
            {
                MultiSelector multiSelector = selector as MultiSelector;
                if (multiSelector != null)
                    return multiSelector.SelectedItems;

                ListBox listBox = selector as ListBox;
                if (listBox != null)
                    return listBox.SelectedItems;

                throw new InvalidOperationException("Can only use SynchronizedSelectedItemsBehaviour with MultiSelector or ListBox instances");
            }
        }

        #endregion

        #region OnSynchronizedSelectedItemsPropertyChanged method

        /// <summary>
        /// An event handler that is invoked when the <see cref="SynchronizedSelectedItems"/> attached property is changed.
        /// </summary>
        /// <param name="d">The source of the event.</param>
        /// <param name="e">A <see cref="DependencyPropertyChangedEventArgs"/> instance.</param>
        private static void OnSynchronizedSelectedItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                var oldBehaviour = GetSynchronizedSelectedItemsBehaviour(d);
                if (oldBehaviour != null)
                    oldBehaviour.Detach();
                SetSynchronizedSelectedItemsBehaviour(d, null);
            }

            var newList = e.NewValue as IList;
            var selector = d as Selector;
            if (newList == null || selector == null)
                return;

            var behaviour = GetSynchronizedSelectedItemsBehaviour(d);
            if (behaviour == null)
            {
                behaviour = new SelectorSynchronizer(selector);
                SetSynchronizedSelectedItemsBehaviour(d, behaviour);
            }

            behaviour.Synchronize();
        }

        #endregion
    }
}
