using System;
using System.Collections.Generic;
using System.Linq;
using IxdaVan;

namespace SoldeVik.Common
{
    /// <summary>
    /// Class for managing the Favorite tools.
    /// </summary>
    public static class FavoritesToolsManager
    {
        private static readonly Lazy<FavoritesItems> Store =
            new Lazy<FavoritesItems>(
                () => FavoritesItems.LoadFromXml(global::IxdaVan.StringLookup.Decrypt("", 63530)));

        internal const string FavoritesXmlFile = "Favorites.xml";

        /// <summary>
        /// Get the Favorite items in the stored collection
        /// </summary>
        /// <returns></returns>
        public static FavoriteItem[] GetFavoriteItems()
        {
            return Store.Value.Items.OrderBy(x => x.Index).ToArray();
        }

        /// <summary>
        /// Add an item with a given name and toolbar guid
        /// </summary>
        /// <param name="name"></param>
        /// <param name="guid"></param>
        public static void Add(string name, string guid)
        {
            try
            {
                Store.Value.Add(new FavoriteItem()
                {
                    Name = name,
                    Guid = guid,
                    Group = false,
                    Index = Store.Value.Items.Count
                }, true);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Add a Favorite item to the list
        /// </summary>
        /// <param name="item"></param>
        public static void Add(FavoriteItem item)
        {
            try
            {
                Store.Value.Add(item, true);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Add a collection of Favorite items to the list.
        /// </summary>
        /// <param name="items"></param>
        public static void AddRange(FavoriteItem[] items)
        {
            try
            {
                for (int i = 0; i < items.Length; i++)
                    Store.Value.Add(items[i], false);
                Store.Value.SaveToXml();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Compare an array of favorites against the current collection.
        /// Returns true if all items in the passed array match the current collection. False otherwise.
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static bool CompareFavorites(FavoriteItem[] items)
        {
            if (Store.Value.Items.Count != items.Length) return false;

            var target = Store.Value.Items.OrderBy(x => x.Index).ToArray();

            for (int i = 0; i < items.Length; i++)
                if (!target[i].Equals(items[i])) return false;

            return true;
        }

        /// <summary>
        /// Remove item from the Favorites list by Guid.
        /// </summary>
        /// <param name="guid"></param>
        public static void Remove(string guid)
        {
            try
            {
                var item = Store.Value.Items.FirstOrDefault(a => string.Equals(a.Guid, guid, StringComparison.OrdinalIgnoreCase));
                if (item != null)
                    Store.Value.Remove(item);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes all Favorite items from the collection.
        /// </summary>
        public static void Clear()
        {
            try
            {
                Store.Value.Clear();
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks to see if the specified toolbar is a Favorite or not. Returns true if the tool exists in the Favorites collection.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static bool IsFavorite(string guid)
        {
            return Store.Value.Items.Any(a => string.Equals(a.Guid, guid, StringComparison.OrdinalIgnoreCase));
        }
    }
}
