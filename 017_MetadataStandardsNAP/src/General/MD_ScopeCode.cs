/*
 * Wraps one scope code, chosen from a sixteen-member enum, and turns it into display text. An
 * instance holds only the selected code. The Description property passes that code to the static
 * GetDescription(Codes), and GetName(Codes) looks up a localized label through EnumResources. The
 * no-argument GetDescription() describes the code list as a whole. The static lookups need no
 * instance, so callers can build pick lists straight from the enum, and any value that matches no
 * case falls through to string.Empty.
 */
using System;

namespace Metadata.Standards.NAP.General
{
    /// <summary>
    /// A class containing the Codes of
    /// MD_ScopeCode
    /// </summary>
    [Serializable]
    public class MD_ScopeCode
    {
        /// <summary>
        /// Backing value for Code; after the parameterless constructor it stays at the enum default
        /// 0, which is Codes.attribute.
        /// </summary>
        private Codes _code;
        public Codes Code
        {
            get { return _code; }
            set { _code = value; }
        }
        /// <summary>
        /// Read-only and recomputed on every read, so assigning Code changes this text at once;
        /// nothing is cached.
        /// </summary>
        public string Description
        {
            get
            {
                return GetDescription(_code);
            }
        }
        /// <summary>
        /// Leaves the code at the zero value, attribute, rather than picking a different default.
        /// </summary>
        public MD_ScopeCode()
        {
        }
        public MD_ScopeCode(Codes code)
        {
            _code = code;
        }
        /// <summary>
        /// This overload describes the scope code list itself, not any single value, and suits a
        /// field heading or tooltip.
        /// </summary>
        public static string GetDescription()
        {
            return "Code that specifies the class of information covered by the metadata.";
        }
        /// <summary>
        /// Gets the text to display for an enum value.
        /// </summary>
        public static string GetName(Codes code)
        {
            // The resource numbers follow the alphabetical order of the member names, not the enum
            // values. For example, attribute (0) maps to ResourceString199, series (5) maps to
            // ResourceString211, and dimensionGroup (7) maps to ResourceString204. A new member
            // therefore needs its own case here and its own resource entry.
            switch (code)
            {
                case Codes.attribute:
                    return EnumResources.ResourceString199;
                case Codes.attributeType:
                    return EnumResources.ResourceString200;
                case Codes.collectionHardware:
                    return EnumResources.ResourceString201;
                case Codes.collectionSession:
                    return EnumResources.ResourceString202;
                case Codes.dataset:
                    return EnumResources.ResourceString203;
                case Codes.series:
                    return EnumResources.ResourceString211;
                case Codes.nonGeographicDataset:
                    return EnumResources.ResourceString209;
                case Codes.dimensionGroup:
                    return EnumResources.ResourceString204;
                case Codes.feature:
                    return EnumResources.ResourceString205;
                case Codes.featureType:
                    return EnumResources.ResourceString206;
                case Codes.propertyType:
                    return EnumResources.ResourceString210;
                case Codes.fieldSession:
                    return EnumResources.ResourceString207;
                case Codes.software:
                    return EnumResources.ResourceString213;
                case Codes.service:
                    return EnumResources.ResourceString212;
                case Codes.model:
                    return EnumResources.ResourceString208;
                case Codes.tile:
                    return EnumResources.ResourceString214;
            }
            // Reached for an integer cast to Codes that names no member, such as (Codes)16, so the
            // caller gets an empty label instead of an exception.
            return string.Empty;
        }
        /// <summary>
        /// Gets a simple description of a code value for use in a tooltip.
        /// </summary>
        public static string GetDescription(Codes code)
        {
            // Returns fixed English text, unlike GetName, which reads localized strings from
            // resources.
            switch (code)
            {
                case Codes.attribute:
                    return "Information applies to the attribute class";
                case Codes.attributeType:
                    return "Information applies to the characteristic of a feature";
                case Codes.collectionHardware:
                    return "Information applies to the collection hardware class";
                case Codes.collectionSession:
                    return "Information applies to the collection session";
                case Codes.dataset:
                    return "Information applies to the dataset";
                case Codes.series:
                    return "Information applies to the series";
                case Codes.nonGeographicDataset:
                    return "Information applies to non-geographic data";
                case Codes.dimensionGroup:
                    return "Information applies to the dimension group";
                case Codes.feature:
                    return "Information applies to feature";
                case Codes.featureType:
                    return "Information applies to feature type";
                case Codes.propertyType:
                    return "Information applies to the subject of an association";
                case Codes.fieldSession:
                    return "Information applies to the field session";
                case Codes.software:
                    return "Information applies to the computer program or routine";
                case Codes.service:
                    return "Information applies to the capability which a service provider entity makes available to a service user entity through a set of interfaces that define a behaviour, such as a use case";
                case Codes.model:
                    return "Information applies to copy or imitation of an existing or hypothetical object";
                case Codes.tile:
                    return "Information applies to a tile, a spatial subset of geographic data";
            }
            // Same fallback as GetName: a value with no named member yields an empty string.
            return string.Empty;
        }
        /// <summary>
        /// The explicit numbers pin each name to its integer, so reordering the members does not
        /// change what a stored or cast integer means.
        /// </summary>
        public enum Codes
        {
            attribute = 0,
            attributeType = 1,
            collectionHardware = 2,
            collectionSession = 3,
            dataset = 4,
            series = 5,
            nonGeographicDataset = 6,
            dimensionGroup = 7,
            feature = 8,
            featureType = 9,
            propertyType = 10,
            fieldSession = 11,
            software = 12,
            service = 13,
            model = 14,
            tile = 15,
        }
    }
}
