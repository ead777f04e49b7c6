namespace IxdaVan
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Data;
    using SoldeVik.IxdaVan.UI.View;

    /// <summary>
    /// Gets values from items based on a given path or binding.
    /// </summary>
    internal sealed class BindingValueRetriever : IValueRetriever
    {
        private string textSearchPath;
        private Binding textSearchBinding;
        private Dictionary<Type, Func<object, object>> retrieverCache;

        /// <summary>
        /// Initializes a new <see cref="BindingValueRetriever"/>.
        /// </summary>
        /// <param name="textSearchPath">The path to the property to search for.</param>
        /// <param name="textSearchBinding">The path to the property to search for defined as <see cref="Binding"/>.</param>
        internal BindingValueRetriever(string textSearchPath, Binding textSearchBinding)
        {
            this.textSearchPath = textSearchPath;
            this.textSearchBinding = textSearchBinding;
            this.retrieverCache = new Dictionary<Type, Func<object, object>>();
        }

        /// <summary>
        /// Gets the value of the defined property using the specified item.
        /// </summary>
        /// <param name="item">The item to get the value from.</param>
        /// <returns>The property's value.</returns>
        public object GetValue(object item)
        {
            #region Execute
            if (item != null)
            {
                return GetValueRetriever(item)(item);
            }
            else
            {
                return null;
            }
            #endregion Execute
        }

        /// <summary>
        /// Creates a new value retriever and caches it for later calls.
        /// </summary>
        /// <param name="item">The item to create a value retriever for.</param>
        /// <returns>The value retriever for the item.</returns>
        private Func<object, object> GetValueRetriever(object item)
        {
            #region Expression
            if (textSearchBinding != null)
            {
                return ((o) =>
                {
                    return PropertyValueAccessor.GetBoundValue(o, textSearchBinding);
                });
            }
            #endregion Expression

            #region Null checks
            if (item == null)
            {
                return null;
            }
            #endregion Null checks

            #region Create retriever
            var type = item.GetType();
            Func<object, object> retriever;
            if (!retrieverCache.TryGetValue(type, out retriever) || retriever == null)
            {
                retrieverCache[type] = retriever = PropertyValueAccessor.CreateValueGetter(type, this.textSearchPath);
            }
            #endregion Create retriever

            #region Result
            return retriever;
            #endregion Result
        }
    }
}
