/*
 * Wraps one coverage content type code and maps it either to a resource string through GetName or
 * to a fixed Dutch label through GetDescription, which the Description property calls with the
 * stored value. The parameterless constructor chains to the other with image, so new instances
 * start at image. GetDescription() without arguments labels the list itself.
 */
using System;

namespace Metadata.Standards.NAP.General
{
    /// <summary>Code voor identificatie meetwaarde</summary>
    [Serializable]
    public class MD_CoverageContentTypeCode
    {
        /// <summary>Codes</summary>
        public enum Codes { image, thematicClassification, physicalMeasurement };

        /// <summary>
        /// This is the single piece of state, written by the constructors and the Code setter.
        /// </summary>
        private Codes _code;

        /// <summary>Constructor</summary>
        public MD_CoverageContentTypeCode() : this(Codes.image) { }
        /// <summary>Constructor</summary>
        /// <param name="code">Enumeratie</param>
        public MD_CoverageContentTypeCode(Codes code) { _code = code; }

        /// <summary>Getter/setter for code</summary>
        public Codes Code { get { return _code; } set { _code = value; } }

        /// &lt;summary>Getter description&lt;/summary>
        public string Description { get { return GetDescription(_code); } }

        /// &lt;summary>Geef omschrijving&lt;/summary>
        public static string GetDescription() { return "Code voor identificatie meetwaarde"; }

        /// &lt;summary>Geef leesbare naam&lt;/summary>
        /// &lt;param name="code">Enumeratie&lt;/param>
        public static string GetName(Codes code)
        {
            // Resource numbers do not follow enum order: thematicClassification uses 97 and
            // physicalMeasurement uses 96.
            switch (code)
            {
                case Codes.image: return EnumResources.ResourceString95;
                case Codes.thematicClassification: return EnumResources.ResourceString97;
                case Codes.physicalMeasurement: return EnumResources.ResourceString96;
                default: return string.Empty;
            }
        }
        /// <summary>Geef leesbare omschrijving</summary>
        /// <param name="code">Enumeratie</param>
        public static string GetDescription(Codes code)
        {
            switch (code)
            {
                case Codes.image: return "Afbeelding";
                case Codes.thematicClassification: return "Thematische classificatie";
                case Codes.physicalMeasurement: return "Fysische meting";
                // An undefined value such as (Codes)3 lands here and returns an empty string.
                default: return string.Empty;
            }
        }
    }
}
