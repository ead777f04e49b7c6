namespace SoldeVik.IxdaVan.UI.View
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Represents an object to be used as a filtering behavior for an <see cref="ItemSearchControl"/>.
    /// </summary>
    public class FilteringBehavior : IFilteringBehavior
    {
        /// <summary>
        /// Gets all objects that match the specified predicate using concrete filter settings.
        /// </summary>
        /// <returns>
        /// An enumerable collection containing all objects that match the conditions defined by the specified predicate.
        /// </returns>
        /// <param name="searchText">The text to filter for.</param>
        /// <param name="items">The items collection to find the objects in.</param>
        /// <param name="escapedItems">The objects that must not be contained in the filtered collection.</param>
        /// <param name="textSearchPath">The path to find the value to search for inside each item.</param>
        /// <param name="textSearchMode">The search behavior for the item inside the collection.</param>
        /// <param name="emptySearchTextMode">The search behavior when the search text is empty.</param>
        public virtual IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode, EmptySearchTextMode emptySearchTextMode)
        {
            #region Prepare
            var matchFunc = CreateTextMatchFunc(searchText, textSearchMode, emptySearchTextMode);
            #endregion Prepare

            #region Return filtered results
            var valueRetriever = new global::IxdaVan.BindingValueRetriever(textSearchPath, null);
            return new ItemSearchControl(items).FindItems(matchFunc, valueRetriever).Where((x) => !escapedItems.Contains(x.Item)).Select((x) => x.Item);
            #endregion Return filtered results
        }

        #region Nested Types
        /// <summary>
        /// Creates a function that returns whether a string contains or starts with another string.
        /// </summary>
        /// <param name="text">The text to search.</param>
        /// <param name="mode">One of the enumeration values that specifies where the search text should be located.</param>
        /// <returns>A function that returns whether a string contains or starts with another string.</returns>
        private static Func<string, bool> CreatePartialMatchFunc(string text, TextSearchMode mode)
        {
            #region Partial Matching
            switch (mode)
            {
                case TextSearchMode.Contains:
                    return (x) =>
                    {
                        return x.IndexOf(text, StringComparison.OrdinalIgnoreCase) > -1;
                    };
                case TextSearchMode.ContainsCaseSensitive:
                    return (x) =>
                    {
                        return x.Contains(text);
                    };
                case TextSearchMode.StartsWith:
                case TextSearchMode.StartsWithCaseSensitive:
                    return (x) =>
                    {
                        return x.StartsWith(text, mode == TextSearchMode.StartsWithCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
                    };
                default:
                    return null;
            }
            #endregion Partial Matching
        }

        /// <summary>
        /// Creates a function that returns if an object matches a text using the specified search mode.
        /// </summary>
        /// <param name="text">The text to search.</param>
        /// <param name="textSearchMode">The search behavior for an item. This value is ignored if the search text is empty.</param>
        /// <param name="emptySearchTextMode">One of the enumeration values that specifies the behavior of the search text's visibility.</param>
        /// <returns>
        /// A function that returns if an object matches a text using the specified search mode.
        /// </returns>
        private static Predicate<object> CreateTextMatchFunc(string text, TextSearchMode textSearchMode, EmptySearchTextMode emptySearchTextMode)
        {
            #region Default
            if (String.IsNullOrEmpty(text))
            {
                return (x) =>
                {
                    return emptySearchTextMode == EmptySearchTextMode.ShowAll;
                };
            }
            #endregion Default

            #region Partial Matching
            var partialMatchFunc = CreatePartialMatchFunc(text, textSearchMode);
            return (x) =>
            {
                #region Return result
                return partialMatchFunc(ConvertToPlainText(x));
                #endregion Return result
            };
            #endregion Partial Matching
        }

        /// <summary>
        /// Converts an object to its plain text representation.
        /// </summary>
        /// <param name="obj">The object to convert.</param>
        /// <returns>The plain text representation of the object.</returns>
        internal static string ConvertToPlainText(object obj)
        {
            #region Result
            if (obj == null)
            {
                return String.Empty;
            }

            string result = null;
            #endregion Result

            #region Element
            var element = obj as FrameworkElement;
            if (element != null)
            {
                result = GetPlainText(element);
                if (result != null)
                {
                    return result;
                }
            }
            #endregion Element

            #region ToString
            return obj.ToString();
            #endregion ToString
        }

        /// <summary>
        /// Gets the plain text representation of a <see cref="FrameworkElement" />.
        /// </summary>
        /// <param name="element">The element to obtain its plain text representation.</param>
        /// <returns>
        /// The plain text representation of a <see cref="FrameworkElement" />.
        /// </returns>
        internal static string GetPlainText(FrameworkElement element)
        {
            #region TextBox
            var txtBox = element as TextBox;
            if (txtBox != null)
            {
                return txtBox.Text;
            }
            #endregion TextBox

            #region TextBlock
            var txtBlock = element as TextBlock;
            if (txtBlock != null)
            {
                return txtBlock.Text;
            }
            #endregion TextBlock

            #region HeaderedContentControl
            var headeredContentControl = element as HeaderedContentControl;
            if (headeredContentControl != null)
            {
                return ConvertToPlainText(headeredContentControl.Header);
            }
            #endregion HeaderedContentControl

            #region HeaderedItemsControl
            var headeredItemsControl = element as HeaderedItemsControl;
            if (headeredItemsControl != null)
            {
                return ConvertToPlainText(headeredItemsControl.Header);
            }
            #endregion HeaderedItemsControl

            #region ContentControl
            var contentControl = element as ContentControl;
            if (contentControl != null)
            {
                return ConvertToPlainText(contentControl.Content);
            }
            #endregion ContentControl

            return element.ToString();
        }
        #endregion Nested Types
    }
}
