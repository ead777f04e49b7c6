/*
 * Expands a document's selected layers into a flat, lazily evaluated sequence of leaf layers,
 * walking each group's sublayers depth-first.
 */
using System;
using System.Collections.Generic;
using System.Linq;



namespace SoldeVik.IxdaVan.Core.Document
{
    public static class XtDocumentExtensionMethods
    {
        public static IEnumerable<IXtLayer> FlattenSelectedLayers(this IXtDocument document, bool recursive = true)
        {
            // The null check runs at call time, but the selected layers are walked only when the
            // result is enumerated.
            if (document == null)
                throw new ArgumentNullException(nameof(document));

            var topLayers = document.SelectedLayers;
            IEnumerable<IXtLayer> flattenedLayers = topLayers.SelectMany(l =>
                                                                {
                                                                    return Flatten(l);
                                                                });
            return flattenedLayers;
        }

        private static IEnumerable<IXtLayer> Flatten(IXtLayer topLayer)
        {
            // Only leaves are returned: a group with sublayers contributes its descendants, not
            // itself.
            if (!topLayer.HasSubLayers)
                return new IXtLayer[] { topLayer };

            return topLayer.SubLayers.SelectMany(l => Flatten(l));
        }
    }
}
