/*
 * Checks whether a catalog object belongs to a chosen set of MapInfo categories by matching its
 * Category string against a fixed table that maps an enum value to a category name. When no types
 * are given, every entry in the table is checked. An object that is null never matches.
 */
using ESRI.ArcGIS.Catalog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoldeVik.Utils.AL
{

    public static class TabReaderUtils
    {
        #region GetValues Extensions

        public static bool IsTabReaderObject (
            IGxObject gxObject,
            params GxObjectType[] objectTypes
            )
        {
            if ( gxObject == null ) return false;
            var category = gxObject.Category;
            // A null or empty params array means all five table keys are tested.
            var categories =
                objectTypes == null || !objectTypes.Any()
                    ? TabReaderCategories.Keys.Cast<GxObjectType>()
                    : objectTypes;
            // Enum values missing from the table are dropped rather than throwing; the match
            // ignores case, so "mapinfo LAYER" matches Layer.
            return categories.Where( TabReaderCategories.ContainsKey )
                      .Select( t => TabReaderCategories[t] )
                      .Contains( category, StringComparer.InvariantCultureIgnoreCase );
        }

        private static readonly Dictionary<GxObjectType, string> TabReaderCategories = new Dictionary<GxObjectType, string>
            {
                { GxObjectType.Workspace, Categories.Workspace },
                { GxObjectType.Map, Categories.Map },
                { GxObjectType.GroupLayer, Categories.GroupLayer },
                { GxObjectType.Layer, Categories.Layer },
                { GxObjectType.InvalidLayer, Categories.InvalidLayer }
            };

        #endregion

        /// <summary>
        /// These strings are compared with IGxObject.Category by IsTabReaderObject, through the
        /// TabReaderCategories table.
        /// </summary>
        public static class Categories
        {
            public const string Workspace = "MapInfo workspace";
            public const string Map = "MapInfo map";
            public const string GroupLayer = "MapInfo Group Layer";
            public const string Layer = "MapInfo layer";
            public const string InvalidLayer = "MapInfo Group Layer";
        }

        public enum GxObjectType
        {
            Workspace,
            Map,
            GroupLayer,
            Layer,
            InvalidLayer
        }
    }
}
