/*
 * Holds thirty-one class identifiers as string constants in the braced GUID text form, gathered in
 * one internal static class so code in the assembly refers to them by name rather than by literal.
 * Because they are const fields, each string is copied into the calling code at compile time, so a
 * changed value takes effect only in code compiled against it.
 */
namespace IxdaVan
{
    /// <summary>
    /// Static and internal, so it cannot be instantiated and is visible only inside this assembly.
    /// </summary>
    internal static class ClassIdGuids
    {
        /// <summary>
        /// Each value uses the 8-4-4-4-12 hex grouping inside braces; new Guid(value) and
        /// Guid.Parse accept this form when a Guid rather than a string is needed.
        /// </summary>
        public const string ClassIdValue01 = "{56599DD3-E464-11D1-9496-080009EEBECB}";
        public const string ClassIdValue02 = "{F42891B5-2C92-11D2-AE07-080009EC732A}";
        public const string ClassIdValue03 = "{3ED585D1-0F8A-11D2-94B1-080009EEBECB}";
        public const string ClassIdValue04 = "{BD43551C-5313-11D2-87B8-0000F8751720}";
        public const string ClassIdValue05 = "{E1F29C6B-4E6B-11D2-AE2C-080009EC732A}";
        public const string ClassIdValue06 = "{C401F530-2CA4-41C6-B608-00A9FCDDE968}";
        public const string ClassIdValue07 = "{887D37EF-3ADD-4E1D-A89B-502513F9634E}";
        public const string ClassIdValue08 = "{8E9E2C1D-2A85-433E-98A1-CF57CEEE238B}";
        public const string ClassIdValue09 = "{863A0D98-73DC-4331-8658-ED0E22247E36}";
        public const string ClassIdValue10 = "{F70B1CD0-D53E-4471-AED8-CE6BC0D55E24}";
        public const string ClassIdValue11 = "{4F85D4A7-A73E-4959-9230-93C18EB56755}";
        public const string ClassIdValue12 = "{A34B58B0-7E60-11D2-AACE-00C04FA375FB}";
        public const string ClassIdValue13 = "{D7019095-BD28-466B-B1D7-E59B2A1163BC}";
        public const string ClassIdValue14 = "{902C4D78-2FF8-11D3-9F50-00C04F6BC619}";
        public const string ClassIdValue15 = "{D9C4EBE5-9D27-48AA-AA94-2CF9F6CE1C16}";
        public const string ClassIdValue16 = "{A9EA93BA-5E03-4B85-89E9-1EAB2541FA78}";
        public const string ClassIdValue17 = "{BF643199-9062-11D2-AE71-080009EC732A}";
        public const string ClassIdValue18 = "{2CB757F9-D42A-11D2-AAFF-000000000000}";
        public const string ClassIdValue19 = "{640CC241-D2C6-4C40-B6B8-72B635EDA368}";
        public const string ClassIdValue20 = "{D186BF66-9C21-4D8A-92C4-1BF6212931C5}";
        public const string ClassIdValue21 = "{9C9D1F13-3488-4A1F-B2E9-5D8AF1FA8284}";
        public const string ClassIdValue22 = "{AD1CCF87-E853-4CEC-8F0B-1178272E66C6}";
        public const string ClassIdValue23 = "{2F31656B-3CEA-41EA-8179-DEDCBED68F7C}";
        public const string ClassIdValue24 = "{D261B086-27E4-4657-AECE-4ED8A1DFAB85}";
        public const string ClassIdValue25 = "{AFB15DB4-D812-4171-BF49-160EA9308638}";
        public const string ClassIdValue26 = "{CA7AA207-D108-11D2-9F25-00C04F6BC886}";
        public const string ClassIdValue27 = "{BDBBB40C-D0B2-11D1-AED9-080009EC734B}";
        public const string ClassIdValue28 = "{7D931EB0-D31F-11D2-9F40-00C04F6BC78E}";
        public const string ClassIdValue29 = "{935CC33F-AD45-4410-8536-8C261BEF32F7}";
        public const string ClassIdValue30 = "{7D931EAE-D31F-11D2-9F40-00C04F6BC78E}";
        /// <summary>
        /// The numeric suffixes only order the names; nothing in this class links a suffix to any
        /// particular value.
        /// </summary>
        public const string ClassIdValue31 = "{20724105-BAB8-11D1-9ABA-080009EC734B}";
    }
}
