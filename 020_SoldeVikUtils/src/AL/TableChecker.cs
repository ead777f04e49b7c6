using ESRI.ArcGIS.Carto;
using System;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Methods to check environment for standalone tables
    /// </summary>
    public static class TableChecker
    {
        /// <summary>
        /// Checks if the table exists on the specified map.
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        public static bool ExistsOnTheMap(IMap map)
        {
            return ExistsOnTheMap(map, null);
        }

        /// <summary>
        /// Checks if the table exists on the specified map, applying an optional predicate search criteria
        /// </summary>
        /// <param name="map"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static bool ExistsOnTheMap(IMap map, Predicate<IStandaloneTable> predicate)
        {
            if (map == null)
                throw new ArgumentNullException("map");

            // standalone tables
            if (!(map is IStandaloneTableCollection tablesCollection))
                return false;
            else if (predicate == null)
                predicate = (delegate (IStandaloneTable table) { return true; });

            for (int i = 0; i < tablesCollection.StandaloneTableCount; i++)
            {
                if (predicate(tablesCollection.get_StandaloneTable(i)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the table is valid.
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static bool IsTableValid(this IStandaloneTable table, bool catchException = true)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            try
            {
                return table.Valid;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failure to check Table.Valid. Is persistent?  - Name={0}", SafeTableName(table));
                if (catchException)
                    return false;
                else
                    throw;
            }
        }

        private static string SafeTableName(IStandaloneTable t)
        {
            try { return t.Name; } catch { return string.Empty; }
        }
    }
}
