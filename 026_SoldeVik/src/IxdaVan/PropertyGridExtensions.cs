/*
 * Provides helpers for walking a property grid's items and a descriptor collection.
 */
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System;

namespace IxdaVan
{
     internal static class PropertyGridExtensions
     {
         public static GridItem GetRootGridItem(this PropertyGrid propertyGrid)
         {
             // Climbs parent links from the selected item up to the top item; if SelectedGridItem
             // is null, the first Parent access throws NullReferenceException.
             var result = propertyGrid.SelectedGridItem;
             while (result.Parent != null)
                 result = result.Parent;
             return result;
         }

         public static IEnumerable<PropertyDescriptor> EnumerateDescriptors(this PropertyDescriptorCollection collection)
         {
             if (collection == null)
                 throw new ArgumentNullException(StringLookup.Decrypt("", 59520));
             // Items are read lazily when the sequence is enumerated, while the null check above
             // runs at call time because the method is not an iterator.
             return Enumerable.Range(0, collection.Count).Select(i => collection[i]);
         }
     }
}
