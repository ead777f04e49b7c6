/*
 * Converts a coded value domain into a code-to-name list kept sorted by code. It reads each code
 * and name pair by index, up to the domain's code count.
 */
using ESRI.ArcGIS.Geodatabase;
using System.Collections.Generic;

namespace IxdaVan
{
    /// <summary>
    /// ICodedValueDomain扩展方法
    /// </summary>
    internal static class DomainExtensions
    {
        /// <summary>
        /// 将编码值域的编码与名称按编码排序返回
        /// </summary>
        /// <param name="domain">ICodedValueDomain实现类的实例</param>
        /// <returns>按编码排序的编码与名称集合</returns>
        public static SortedList<object, string> ToSortedList(this ICodedValueDomain domain)
        {
            try
            {
                var count = domain.CodeCount;

                var orderedList = new SortedList<object, string>(count);

                for (var i = 0; i < count; i++)
                {
                    // Add throws on a duplicate or null code, or on codes the default comparer
                    // cannot order against each other. The catch then drops any entries already
                    // added and returns an empty list.
                    orderedList.Add(domain.Value[i], domain.Name[i]);
                }

                return orderedList;
            }
            catch
            {
                return new SortedList<object, string>();
            }
        }
    }
}
