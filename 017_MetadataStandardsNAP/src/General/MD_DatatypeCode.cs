/*
 * Stores one datatype code and offers only the Dutch-label lookup: unlike the other code classes
 * here, it has no GetName and no resource-backed text. Description passes the stored value to
 * GetDescription(Codes). With no constructor declared, new instances hold @class, the zero value.
 */
using System;

namespace Metadata.Standards.NAP.General
{
    /// <summary>Datatype codes</summary>
    [Serializable]
    public class MD_DatatypeCode
    {
        /// &lt;summary>Codes&lt;/summary>
        public enum Codes { @class, codelist, enumeration, codelistElement, abstractClass, aggregateClass, specifiedClass, datatypeClass,
            /// <summary>
            /// The list continues from the line above. A member added here needs a matching case
            /// below, or its description falls to the empty-string default.
            /// </summary>
            interfaceClass, unionClass, metaClass, typeClass, characterString, integer, association };

        private Codes _code;

        /// &lt;summary>Getter/setter for code&lt;/summary>
        public Codes Code { get { return _code; } set { _code = value; } }

        /// &lt;summary>Getter description&lt;/summary>
        public string Description { get { return GetDescription(_code); } }

        /// <summary>Geef omschrijving</summary>
        public static string GetDescription() { return "Datatype codes"; }

        /// <summary>Geef leesbare omschrijving</summary>
        /// <param name="code">Enumeratie</param>
        public static string GetDescription(Codes code)
        {
            switch (code)
            {
                // The @ prefix only lets the keyword class serve as a member name, so the value's
                // name prints as class.
                case Codes.@class: return "Algemene klasse";
                // codelist returns the same text as @class, so a description alone does not
                // identify the code.
                case Codes.codelist: return "Algemene klasse";
                case Codes.enumeration: return "Enumeratie";
                case Codes.codelistElement: return "Code item codelijst";
                case Codes.abstractClass: return "Abstracte klasse";
                case Codes.aggregateClass: return "Aggregatie klasse";
                case Codes.specifiedClass: return "Specifieke klasse";
                case Codes.datatypeClass: return "Gegevenstype klasse";
                case Codes.interfaceClass: return "Interface klasse";
                case Codes.unionClass: return "Unie klasse";
                case Codes.metaClass: return "Meta klasse";
                case Codes.typeClass: return "Type klasse";
                case Codes.characterString: return "Tekst";
                case Codes.integer: return "Geheel getal";
                case Codes.association: return "Associatie klasse";
                default: return string.Empty;
            }
        }
    }
}
