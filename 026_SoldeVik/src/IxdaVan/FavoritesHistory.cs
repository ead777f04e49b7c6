/*
 * Holds two process-wide item lists, favorites and history, each loaded from XML only when first
 * read and then reused; the private constructor leaves the static properties as the only way in.
 */
using System;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace IxdaVan
{
    internal sealed class FavoritesHistory
    {
        internal const string FavoritesFileName = "Favorites.xml";
        internal const string HistoryFileName = "History.xml";

        /// <summary>
        /// Lazy's default mode runs each loader at most once, even when the first reads come from
        /// several threads.
        /// </summary>
        private static readonly Lazy<XtItems> _favorites = new Lazy<XtItems>(() => XtItems.LoadFromXml(StringLookup.Decrypt("", 63530)));
        private static readonly Lazy<XtItems> _history = new Lazy<XtItems>(() => XtItems.LoadFromXml(StringLookup.Decrypt("", 60471)));

        private FavoritesHistory()
        {
        }

        public static XtItems Favorites
        {
            get { return _favorites.Value; }
        }

        public static XtItems History
        {
            get { return _history.Value; }
        }
    }
}
