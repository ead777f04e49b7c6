/*
 * Describes which event a metadata date refers to, as one of eight Codes values held in a field
 * that can be changed. An instance holds the current code, and its Description property is
 * recomputed from that code on each read by the static GetDescription(Codes) lookup, so changing
 * Code changes Description at once. The static GetName and GetDescription methods are switch
 * tables that can be used without an instance; GetName takes its text from EnumResources, while
 * the descriptions are fixed strings.
 */
using System;

namespace Metadata.Standards.NAP.General
{

	[Serializable]
    public class CI_DateTypeCode
    {
		private Codes _code;
        
        /// <summary>
        /// With no argument the code starts as creation, the enum's first value (0).
        /// </summary>
        public CI_DateTypeCode() : this(Codes.creation) { }
        public CI_DateTypeCode(Codes code) { _code = code; }
        
        public Codes Code
        {
            get { return _code; }
            set { _code = value; }
        }
        public string Description
        {
            get { return GetDescription(_code); }
        }

        /// <summary>
        /// Returns the text for the type as a whole rather than for one code; the overload that
        /// takes a Codes value gives the text for each code.
        /// </summary>
        public static string GetDescription()
        {
            return "(7.5.5.1.1)CI_DateTypeCode Specifies the event used to reference the date";
        }

        /// <summary>
        /// Each named code maps to its own EnumResources string, and the resource numbering does
        /// not follow enum order: adopted (5) returns ResourceString1.
        /// </summary>
        public static string GetName(CI_DateTypeCode.Codes code)
        {
            switch (code)
            {
                case CI_DateTypeCode.Codes.creation :
                    return EnumResources.ResourceString2;
                case CI_DateTypeCode.Codes.publication :
                    return EnumResources.ResourceString6;
                case CI_DateTypeCode.Codes.revision :
                    return EnumResources.ResourceString7;
                case CI_DateTypeCode.Codes.notAvailable :
                    return EnumResources.ResourceString5;
                case CI_DateTypeCode.Codes.inForce :
                    return EnumResources.ResourceString4;
                case CI_DateTypeCode.Codes.adopted :
                    return EnumResources.ResourceString1;
                case CI_DateTypeCode.Codes.deprecated :
                    return EnumResources.ResourceString3;
                case CI_DateTypeCode.Codes.superseded :
                    return EnumResources.ResourceString8;
                    
            // Only reached when an integer outside 0 to 7 is cast to Codes, for example (Codes)8,
            // which yields an empty name instead of an exception.
            default:
                return string.Empty;
            }
        }

        public static string GetDescription(CI_DateTypeCode.Codes code)
        {
            switch (code)
            {
                case CI_DateTypeCode.Codes.creation :
                    return "(736401)CI_DateTypeCode Specifies the event used to reference the date";
                case CI_DateTypeCode.Codes.publication :
                    return "(640725)CI_DateTypeCode Name of the party responsible for publication of the document";
                case CI_DateTypeCode.Codes.revision :
                    return "(523752)CI_DateTypeCode Specifies the event which updated the document of information";
                case CI_DateTypeCode.Codes.notAvailable :
                    return "(431648)CI_DateTypeCode Indicates that a clear and definitively definable date or explanation is absent";
                case CI_DateTypeCode.Codes.inForce :
                    return "(279319)CI_DateTypeCode Specifies the effective date of a regulation";
                case CI_DateTypeCode.Codes.adopted :
                    return "(730367)CI_DateTypeCode Specifies the date that the formal process of adoption was completed";
                case CI_DateTypeCode.Codes.deprecated :
                    return "(776116)CI_DateTypeCode Specifies the date that the document has been deprecated and further use not recommended";
                case CI_DateTypeCode.Codes.superseded :
                    return "(709058)CI_DateTypeCode Specifies the date that the document has been replaced by another document";
                    
            // As in GetName, an out-of-range code gives an empty description.
            default:
                return string.Empty;
            }
        }

        /// <summary>
        /// Values are implicit, from creation = 0 to superseded = 7, so inserting or reordering
        /// members shifts the numeric value of every later member.
        /// </summary>
        public enum Codes
        {
            creation,
            publication,
            revision,
            notAvailable,
            inForce,
            adopted,
            deprecated,
            superseded
        }
    }
}
