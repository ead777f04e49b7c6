/*
 * Maps layer property category enum values to display titles read from LayerPropertiesResources,
 * with one overload each for feature, group and raster layer categories. Categories that share a
 * meaning share a resource entry: General and Display use the same entries in all three overloads,
 * and Source uses the same entry for feature and raster layers, so editing one of those entries
 * renames the tab for every layer kind that uses it. A value without a case, such as an integer
 * cast to the enum, throws ArgumentOutOfRangeException instead of returning an empty title.
 */
using System;
using BriteTra.LayerProperties;

namespace IxdaVan
{
    internal static class LayerCategoryExtensions
    {
        public static string GetTitle(this FeatureLayerCategory category)
        {
            // Six categories have titles; any value added to FeatureLayerCategory needs a case
            // here or GetTitle will throw for it.
            switch (category)
            {
                case FeatureLayerCategory.General:
                    return LayerPropertiesResources.ResourceText045;
                case FeatureLayerCategory.Source:
                    return LayerPropertiesResources.ResourceText056;
                case FeatureLayerCategory.Display:
                    return LayerPropertiesResources.ResourceText037;
                case FeatureLayerCategory.DefinitionQuery:
                    return LayerPropertiesResources.ResourceText035;
                case FeatureLayerCategory.Labels:
                    return LayerPropertiesResources.ResourceText049;
                case FeatureLayerCategory.JoinsRelates:
                    return LayerPropertiesResources.ResourceText048;
                default:
                    // The parameter name is a string literal, so renaming the parameter requires
                    // updating it by hand.
                    throw new ArgumentOutOfRangeException("category");
            }
        }

        public static string GetTitle(this GroupLayerCategory category)
        {
            // Only three group layer categories are handled; Group is the one title not shared
            // with the other overloads.
            switch (category)
            {
                case GroupLayerCategory.General:
                    return LayerPropertiesResources.ResourceText045;
                case GroupLayerCategory.Group:
                    return LayerPropertiesResources.ResourceText086;
                case GroupLayerCategory.Display:
                    return LayerPropertiesResources.ResourceText037;
                default:
                    throw new ArgumentOutOfRangeException("category");
            }
        }

        public static string GetTitle(this RasterLayerCategory category)
        {
            // Extent is the one title used only by raster layers; other values throw.
            switch (category)
            {
                case RasterLayerCategory.General:
                    return LayerPropertiesResources.ResourceText045;
                case RasterLayerCategory.Source:
                    return LayerPropertiesResources.ResourceText056;
                case RasterLayerCategory.Extent:
                    return LayerPropertiesResources.ResourceText031;
                case RasterLayerCategory.Display:
                    return LayerPropertiesResources.ResourceText037;
                default:
                    throw new ArgumentOutOfRangeException("category");
            }
        }
    }
}
