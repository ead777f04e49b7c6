/*
 * Returns the COM class GUIDs of two ArcMap table-of-contents views, read from the interop types
 * on every access.
 */
using System;

namespace IxdaVan
{
    internal static class TocViewIds
    {
        public static Guid CatalogViewGuid { get { return typeof(ESRI.ArcGIS.ArcMapUI.TOCCatalogViewClass).GUID; } }

        public static Guid Display
        {
            get
            {
                return typeof(ESRI.ArcGIS.ArcMapUI.TOCDisplayViewClass).GUID;
            }
        }
    }
}
