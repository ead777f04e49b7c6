/*
 * Keeps one process-wide favorites list that is read from an XML file the first time any member
 * touches it, and offers filtering, adding, removing and comparing on it. Add, AddRange, Remove
 * and Clear swallow every exception, so a failed load or save leaves callers unaware.
 * GetFavoriteItems, CompareFavorites and IsFavorite do not catch, so a load failure reaches their
 * callers.
 */
using System;
using System.Linq;

namespace SoldeVik.IxdaVan.UI.ViewModel.ArcGISOnline
{
    public static class ArcGISOnlineFavoritesManager
    {
        #region Fields

        internal const string FavoritesFileName = "ArcGISOnline.Favorites.xml";

        /// <summary>
        /// Lazy defers the file read until first use; an exception thrown by LoadFromXml is cached
        /// and rethrown on each later access.
        /// </summary>
        private static readonly Lazy<FavoritesItems> _items =
            new Lazy<FavoritesItems>(() => FavoritesItems.LoadFromXml(FavoritesFileName));
        #endregion

        #region Public methods

        /// <summary>
        /// Plain string equality, so items with a null PortalUrl never match the default argument.
        /// </summary>
        public static FavoriteItem[] GetFavoriteItems(string portalUrl = "")
        {
            return _items.Value.Items.Where(a => a.PortalUrl == portalUrl).
                                OrderBy(x => x.Index).ToArray();

        }

        public static void Add(string name, string guid)
        {
            try
            {
                // The index is the current count, so with three stored items the new one gets
                // index 3 and sorts last.
                _items.Value.Add(new FavoriteItem { Name = name, Guid = guid, Group = false, Index = _items.Value.Items.Count }, true);
            }
            catch (Exception) { }
        }

        public static void Add(FavoriteItem item)
        {
            try
            {
                _items.Value.Add(item, true);
            }
            catch (Exception) { }

        }

        public static void AddRange(FavoriteItem[] items)
        {
            try
            {
                var length = items.Length;
                for (int i = 0; i < length; i++)
                {
                    var item = items[i];
                    // Passes false for each item, then calls SaveToXml once after the loop.
                    _items.Value.Add(item, false);

                }
                _items.Value.SaveToXml();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stored items are taken in Index order and matched position by position against the
        /// array's own order; 2 stored versus 3 given returns false before any Equals call.
        /// </summary>
        public static bool CompareFavorites(FavoriteItem[] items)
        {
            int itemsAdded = _items.Value.Items.Count;
            int itemsFavorite = items.Length;
            if ( itemsAdded != itemsFavorite)
                return false;
            
            var addedItems = _items.Value.Items.OrderBy(i => i.Index).ToArray();
            for (int i = 0; i < itemsAdded; i++)
            {
                if (!addedItems[i].Equals(items[i]))
                    return false;
            }
            return true;
        }

        public static void Remove(string guid)
        {
            try
            {
                // Matches GUIDs ignoring case and removes only the first match.
                var item = _items.Value.Items.FirstOrDefault(a => string.Equals(a.Guid, guid, StringComparison.OrdinalIgnoreCase));
                if (item != null)
                    _items.Value.Remove(item);
            }
            catch (Exception) { }
        }

        public static void Clear()
        {
            try
            {
                _items.Value.Clear();
            }
            catch (Exception){}

        }

        public static bool IsFavorite(string guid)
        {
            return _items.Value.Items.Any(a => string.Equals(a.Guid, guid, StringComparison.OrdinalIgnoreCase));
        }

        #endregion
    }
}
