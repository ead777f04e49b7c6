using System.Collections.Generic;
using System.Linq;

namespace IxdaVan
{
    internal static partial class FieldTypeFormatter
    {
        /// <summary>
        /// A control's rectangle as the host's device rectangle.
        /// </summary>
        internal static ESRI.ArcGIS.Display.tagRECT akgh(System.Drawing.Rectangle rectangle)
        {
            return new ESRI.ArcGIS.Display.tagRECT { left = rectangle.Left, top = rectangle.Top, right = rectangle.Right, bottom = rectangle.Bottom };
        }

        /// <summary>
        /// A cell value that holds nothing: null or a database null.
        /// </summary>
        internal static bool IsEmptyValue(object value)
        {
            return value == null || value is System.DBNull;
        }

        /// <summary>Both lists missing, or the same items in the same order.</summary>
        internal static bool CollectionsEqual<T>(IList<T> first, IList<T> second)
        {
            if (first == null || second == null)
                return first == second;
            return first.SequenceEqual(second);
        }
    }
}
