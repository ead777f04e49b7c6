/*
 * Supplies the starting choices for a find-features view: which field of a table of contents item
 * to search on, and which table of contents item of a document to start with.
 * GetAppropriateTocItem first tries the document's selected items that pass FilterTocItem. When
 * none pass, it falls back to TraverseTocItems, a depth-first walk of the map's items that uses
 * the same filter. FieldTypes limits which fields GetDefaultFieldName will offer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    public static class XtFindFeaturesUtilities
    {
        public const string DateTimeFormat = "dd/MM/yyyy HH:mm:ss";
        public const string NumericFormat = "G";

        public static readonly IEnumerable<XtFieldType> FieldTypes = new[]
        {
            XtFieldType.OID,
            XtFieldType.SmallInteger,
            XtFieldType.Integer,
            XtFieldType.Single,
            XtFieldType.Double,
            XtFieldType.String,
            XtFieldType.Date,
            XtFieldType.Guid,
            XtFieldType.GlobalId
        };

        /// <summary>
        /// Evaluated once, when the class is first initialised, from the tool singleton's name at
        /// that moment.
        /// </summary>
        public static readonly string ToolName = XtSingleton<XtFindFeaturesTool>.Instance.Name;

        /// <summary>
        /// Returns the display field when it matches, case-insensitively, a field whose type is in
        /// FieldTypes. Otherwise it returns the first such field that is not an OID, then an OID
        /// field, else null. Example: fields OBJECTID (OID) and Title (String) with no display
        /// field give "Title".
        /// </summary>
        public static string GetDefaultFieldName(IXtTocItem tocItem)
        {
            if (tocItem == null)
                throw new ArgumentNullException("tocItem");
            string defaultNameField = null;
            var layer = tocItem as IXtLayer;
            var table = tocItem as IXtStandaloneTable;
            // A layer's AsTable is tried before a standalone table's Table; items that are neither
            // give no fields, so the result is null.
            IXtTable tableObject = (layer != null ? layer.AsTable : null) ?? (table != null ? table.Table : null);
            IEnumerable<IXtField> fields = ((tableObject != null) ? tableObject.Fields : null) ?? Enumerable.Empty<IXtField>();
            var candidateFields = fields.Where(f => FieldTypes.Contains(f.Type));
            defaultNameField = (layer != null ? layer.DisplayFieldName : null) ??
                                      (table != null ? table.DisplayFieldName : null);
            if (!string.IsNullOrEmpty(defaultNameField) &&
                candidateFields.Any(f => string.Equals(f.Name, defaultNameField, StringComparison.OrdinalIgnoreCase)))
            {
                return defaultNameField;
            }
            IXtField field = candidateFields.FirstOrDefault(f => f.Type != XtFieldType.OID);
            if (field == null)
            {
                field = candidateFields.FirstOrDefault();
            }
            return (field != null) ? field.Name : null;
        }

        public static IXtTocItem GetAppropriateTocItem(IXtDocument document)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            var selectedLayerOriginalObjects = document.FocusMap.FlattenLayers().Select(l => l.OriginalObject).ToList();
            IEnumerable<IXtTocItem> tocItems = document.FocusMap.TocItems;
            // Keeps only selected items whose layer original object is among the focus map's
            // flattened layers. Non-layer selections test null against that list.
            IEnumerable<IXtTocItem> candidates = document.SelectedTocItems.Where(f => selectedLayerOriginalObjects.Contains((f as IXtLayer) != null ? ((IXtLayer) f).OriginalObject : null));

            if (candidates == null || !candidates.Any())
            {
                return TraverseTocItems(tocItems);
            }

            var tocItem = (candidates != null) ? candidates.FirstOrDefault(FilterTocItem) : null;
            // A selected group layer is never returned itself; the search restarts from the map's
            // top-level items.
            if (tocItem == null || tocItem is XtGroupLayer)
            {
                // Recurse through the map's toc items and return the first suitable item we find.
                return TraverseTocItems(tocItems);
            }
            return tocItem;
        }

        /// <summary>
        /// True for a valid feature or annotation layer that has an OID, and for group or geo
        /// layers containing such an item at any depth; false for everything else.
        /// </summary>
        public static bool FilterTocItem(IXtTocItem tocItem)
        {
            var groupLayer = tocItem as XtGroupLayer;
            if (groupLayer != null)
            {
                return groupLayer.SubItems.Where(FilterTocItem).Any();
            }
            var geoLayer = tocItem as XtGeoLayer;
            if (geoLayer != null)
            {
                return tocItem.SubItems.Where(FilterTocItem).Any();
            }
            var featureLayer = tocItem as XtFeatureLayer;
            var annotationLayer = tocItem as XtAnnotationLayer;
            var layer = tocItem as IXtLayer;
            if (featureLayer != null || annotationLayer != null)
            {
                // A feature or annotation item that is not an IXtLayer is rejected here.
                return (layer != null && layer.Valid) ? tocItem.HasOID : false;
            }
            return false;
        }

        /// <summary>
        /// Returns, in order, the first filtered item that is neither a group layer nor has sub
        /// items, descending into containers; null input gives null.
        /// </summary>
        private static IXtTocItem TraverseTocItems(IEnumerable<IXtTocItem> tocItems)
        {
            if (tocItems == null)
                return null;
            foreach (var item in tocItems.Where(FilterTocItem))
            {
                if (!(item is XtGroupLayer) && !item.HasSubItems)
                    return item;
      
                // If this subtree yields nothing, the loop moves on to the next sibling.
                var result = TraverseTocItems(item.SubItems);
                if (result != null)
                    return result;
            }
            return null;
        }
    }
}
