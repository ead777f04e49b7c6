namespace SoldeVik.IxdaVan.UI.View
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Threading;

    /// <summary>
    /// Provides methods to find items inside an <see cref="IItemSearchControl"/>.
    /// </summary>
    internal sealed class ItemSearchControl : IItemSearchControl
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ItemSearchControl"/> that provides methods
        /// to find items inside an <see cref="IItemSearchControl"/>.
        /// </summary>
        /// <param name="items">The items to find and select, typically a subset of the whole items collection.</param>
        public ItemSearchControl(IList items)
        {
            // use a subset of the items collection, e.g. the filtered items
            Items = items;
        }

        #region Properties

        /// <summary>
        /// Gets the items collection being searched, typically a subset of the whole items collection.
        /// If no filter is active, this would be the complete item collection.
        /// </summary>
        public IList Items { get; set; }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Finds the item that matches the specified predicate using the specified value retriever.
        /// </summary>
        /// <param name="match">The function to match the current text value to find.</param>
        /// <param name="valueRetriever">An object that allows the ItemSearchControl to obtain a specific value from an item.</param>
        /// <returns>
        /// The matched item if found; otherwise null.
        /// </returns>
        public object FindItem(Predicate<object> match, IValueRetriever valueRetriever)
        {
            #region Get first matched result
            IItemSearchResult itemSearchResult = FindItems(match, valueRetriever).FirstOrDefault();
            #endregion Get first matched result

            #region Return Item
            if (itemSearchResult == null)
            {
                return null;
            }
            return itemSearchResult.Item;
            #endregion Return Item
        }

        /// <summary>
        /// Finds all items that match the specified text using the specified value retriever.
        /// </summary>
        /// <param name="match">The function to match the current text value to find.</param>
        /// <param name="valueRetriever">An object that allows the ItemSearchControl to obtain a specific value from an item.</param>
        /// <returns>
        /// A list of <see cref="IItemSearchResult"/> objects that reference each matched item.
        /// </returns>
        public IEnumerable<IItemSearchResult> FindItems(Predicate<object> match, IValueRetriever valueRetriever)
        {
            #region Find matched results
            for (int i = 0; i < Items.Count; i++)
            {
                var item = Items[i];
                var value = valueRetriever.GetValue(item);

                #region Add if match
                if (match(value))
                {
                    yield return new ItemSearchResult(i, value, item);
                }
                #endregion Add if match
            }
            #endregion Find matched results
        }
        #endregion Methods

        #region Nested Types
        /// <summary>
        /// Defines a matched item with its index and value.
        /// </summary>
        private class ItemSearchResult : IItemSearchResult
        {
            #region Constructors
            /// <summary>
            /// Initializes a new instance of <see cref="ItemSearchResult"/> that
            /// defines a matched item with its index and value.
            /// </summary>
            /// <param name="index">The index of the item inside the filtered collection.</param>
            /// <param name="value">The value of the matched item.</param>
            /// <param name="item">The matched item we need to keep a reference to.</param>
            public ItemSearchResult(int index, object value, object item)
            {
                this.Index = index;
                this.Value = value;
                this.Item = item;
            }
            #endregion Constructors

            #region Properties
            /// <summary>
            /// Gets the index of the matched item.
            /// </summary>
            public int Index { get; private set; }

            /// <summary>
            /// Gets the value of the matched item.
            /// </summary>
            public object Value { get; private set; }

            /// <summary>
            /// Gets the matched item.
            /// </summary>
            /// <value>The matched item.</value>
            public object Item { get; private set; }
            #endregion Properties
        }
        #endregion Nested Types
    }
}
