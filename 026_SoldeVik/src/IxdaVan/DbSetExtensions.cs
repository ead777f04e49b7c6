/*
 * Marks every entity of a DbSet for deletion through RemoveRange.
 */
using System.Data.Entity;

namespace IxdaVan
{
    internal static class DbSetExtensions
    {
        public static void RemoveAll<T>(this DbSet<T> set) where T : class
        {
            set.RemoveRange(set);
        }
    }
}
