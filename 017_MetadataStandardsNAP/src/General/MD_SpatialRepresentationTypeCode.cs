/*
 * Holds one of six codes for how spatial data is represented and renders it as text. The instance
 * keeps only the code, which defaults to grid. Description forwards to the static
 * GetDescription(Codes), GetName(Codes) fetches a localized label from EnumResources, and the
 * no-argument GetDescription() describes the field itself. A value that matches no case returns
 * string.Empty from both lookups.
 */
using System;

namespace Metadata.Standards.NAP.General
{
    /// <summary>
    /// Method to represent spatial data.
    /// </summary>
    [Serializable]
    public class MD_SpatialRepresentationTypeCode
    {
        private Codes _code;
        public Codes Code
        {
            get { return _code; }
            set { _code = value; }
        }
        /// <summary>
        /// Chains to the one-argument constructor, so a new instance starts as grid (1) rather than
        /// the enum's zero value, vector.
        /// </summary>
        public MD_SpatialRepresentationTypeCode(): this(Codes.grid)
        {
        }
        public MD_SpatialRepresentationTypeCode(Codes code)
        {
            _code = code;
        }
        public string Description
        {
            get
            {
                // Computed from the current code on each read, so it tracks any later assignment
                // to Code.
                return GetDescription(_code);
            }
        }
        public static string GetDescription()
        {
            return "Method used to represent geographic information in the dataset (optional, collection should be used instead).";
        }
        /// <summary>
        /// Gets the text to display for an enum value.
        /// </summary>
        public static string GetName(Codes code)
        {
            // The resource numbers follow the alphabetical order of the names, from grid (215) to
            // video (220), not the enum values. So vector (0) maps to ResourceString219 and grid
            // (1) to ResourceString215.
            switch (code)
            {
                case Codes.vector:
                    return EnumResources.ResourceString219;
                case Codes.grid:
                    return EnumResources.ResourceString215;
                case Codes.textTable:
                    return EnumResources.ResourceString217;
                case Codes.tin:
                    return EnumResources.ResourceString218;
                case Codes.stereoModel:
                    return EnumResources.ResourceString216;
                case Codes.video:
                    return EnumResources.ResourceString220;
            }
            // Reached only for an integer outside 0 to 5 cast to Codes; the caller gets an empty
            // label instead of an exception.
            return string.Empty;
        }
        /// <summary>
        /// Gets a simple description of a code value for use in a tooltip.
        /// </summary>
        public static string GetDescription(Codes code)
        {
            // Returns fixed English text, while GetName reads localized strings from resources.
            switch (code)
            {
                case Codes.vector:
                    return "Vector data is used to represent geographic data";
                case Codes.grid:
                    return "Grid data is used to represent geographic data";
                case Codes.textTable:
                    return "Text table is used to represent geographic data";
                case Codes.tin:
                    return "TIN (triangulated irregular network) is used to produce a raster representation of the feature's geometry";
                case Codes.stereoModel:
                    return "Three-dimensional view formed by the intersecting homologous rays of an overlapping pair of images";
                case Codes.video:
                    return "Scene from a video recording";
            }
            return string.Empty;
        }
        /// <summary>
        /// The explicit numbers keep each name tied to the same integer even if members are
        /// reordered, and the constructor default depends on grid being 1.
        /// </summary>
        public enum Codes
        {
            vector = 0,
            grid = 1,
            textTable = 2,
            tin = 3,
            stereoModel = 4,
            video = 5,
        }
    }
}
