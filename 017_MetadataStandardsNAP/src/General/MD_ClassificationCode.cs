/*
 * Holds one security classification level as an enum value and turns it into text in two ways:
 * GetName looks up an entry in EnumResources, while GetDescription returns a fixed Dutch label.
 * The Description property passes the stored code to GetDescription(Codes), and the parameterless
 * GetDescription labels the code list itself. With no constructor declared, a new instance starts
 * at unclassified, the enum's zero value.
 */
using System;

namespace Metadata.Standards.NAP.General
{
    /// <summary>Classificatie codes</summary>
    [Serializable]
    public class MD_ClassificationCode
    {
        /** Codes */
        public enum Codes { unclassified, restricted, confidential, secret, topSecret, sensitive, forOfficialUseOnly };

        /// <summary>
        /// This is the only instance field, so it is all that [Serializable] carries, and
        /// Description reads it on every access.
        /// </summary>
        private Codes _code;

        /// &lt;summary>Getter/setter for code&lt;/summary>
        public Codes Code { get { return _code; } set { _code = value; } }

        /// &lt;summary>Getter description&lt;/summary>
        public string Description { get { return GetDescription(_code); } }

        /// &lt;summary>Geef omschrijving&lt;/summary>
        public static string GetDescription() { return "Classificatie codes"; }

        /// &lt;summary>Geef leesbare naam&lt;/summary>
        /// &lt;param name="code">Enumeratie&lt;/param>
        public static string GetName(Codes code)
        {
            // Resource entries are not numbered in enum order (unclassified uses 94, restricted
            // uses 90), so each case must be checked on its own when codes are added or moved.
            switch (code)
            {
                case Codes.unclassified: return EnumResources.ResourceString94;
                case Codes.restricted: return EnumResources.ResourceString90;
                case Codes.confidential: return EnumResources.ResourceString88;
                case Codes.secret: return EnumResources.ResourceString91;
                case Codes.topSecret: return EnumResources.ResourceString93;
                case Codes.sensitive: return EnumResources.ResourceString92;
                case Codes.forOfficialUseOnly: return EnumResources.ResourceString89;
                // Reached only by values cast from integers outside the seven members, such as
                // (Codes)7, which give an empty string.
                default: return string.Empty;
            }
        }
        /// &lt;summary>Geef leesbare omschrijving&lt;/summary>
        /// &lt;param name="code">Enumeratie&lt;/param>
        public static string GetDescription(Codes code)
        {
            switch (code)
            {
                case Codes.unclassified: return "Niet geclassificeerd";
                case Codes.restricted: return "Beperkt";
                case Codes.confidential: return "Confidentieel";
                case Codes.secret: return "Geheim";
                case Codes.topSecret: return "Zeer geheim";
                case Codes.sensitive: return "Gevoelig";
                case Codes.forOfficialUseOnly: return "Voor ambtelijk gebruik";
                default: return string.Empty;
            }
        }
    }
}
