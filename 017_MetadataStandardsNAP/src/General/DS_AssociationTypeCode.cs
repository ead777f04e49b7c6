/*
 * Holds one kind of relationship between two resources and turns it into a name or a description.
 * No constructor is declared, so the compiler-supplied one leaves _code at crossReference, the
 * member numbered 0, until Code is set. Description looks up the current code through the static
 * GetDescription(Codes) on each read. The parameterless GetDescription describes the codelist
 * itself.
 */
using System;

namespace Metadata.Standards.NAP.General
{
    [Serializable]
    public class DS_AssociationTypeCode
    {
        #region Enumerations

        /// <summary>
        /// Members are numbered by position from zero, from crossReference at 0 to isComposedOf at
        /// 5. That numbering fixes the default code and what stored numbers mean.
        /// </summary>
        public enum Codes
        {
            crossReference,
            largerWorkCitation,
            partOfSeamlessDatabase,
            source,
            stereoMate,
            isComposedOf
        }

        #endregion Enumerations

        #region Fields

        private Codes _code;

        #endregion

        #region Properties

        public Codes Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// Returns the description of the current code
        /// </summary>
        public string Description
        {
            get { return GetDescription(_code); }
        }

        #endregion

        #region Methods

        public static string GetDescription()
        {
            // The string carries embedded carriage returns, line feeds and tabs, so callers
            // receive it as three indented lines rather than one.
            return "A codelist that describes the type of relationship (sibling, composed-of,\r\n\t\t\tsubset-of, etc.) with the target resource. Used to represent resource\r\n\t\t\tto resource relationships in an unambiguous manner.";
        }

        /// <summary>
        /// Any value outside the six members falls to the default case and yields an empty string.
        /// </summary>
        public static string GetName(Codes code)
        {
            switch (code)
            {
                case Codes.crossReference:
                    return EnumResources.ResourceString64;
                case Codes.largerWorkCitation:
                    return EnumResources.ResourceString66;
                case Codes.partOfSeamlessDatabase:
                    return EnumResources.ResourceString67;
                case Codes.source:
                    return EnumResources.ResourceString68;
                case Codes.stereoMate:
                    return EnumResources.ResourceString69;
                case Codes.isComposedOf:
                    return EnumResources.ResourceString65;
                default:
                    return string.Empty;
            }
        }

        public static string GetDescription(Codes code)
        {
            switch (code)
            {
                case Codes.crossReference:
                    return "Reference to a larger work";
                case Codes.largerWorkCitation:
                    return "Provides information about a larger or parent resource that is associated with this resource";
                case Codes.partOfSeamlessDatabase:
                    return "Resource is a part of a larger seamless database";
                case Codes.source:
                    return "An associated resource that should be inserted into a data quality report";
                case Codes.stereoMate:
                    return "Complementary resource containing stereo mate";
                case Codes.isComposedOf:
                    // Like the codelist description, this text keeps its embedded line breaks and
                    // runs of tabs, so it spans three lines when shown.
                    return "Contains resources that are properly members of a collection, the collection hierarchy is\r\n\t\t\t\t\trepresented using the aggregationInfo element, and \r\n\t\t\t\t\taggregationInfo/aggregateDataSetName/CI_Citation is used to describe the collection.";
                default:
                    return string.Empty;
            }
        }

        #endregion Methods
    }
}
