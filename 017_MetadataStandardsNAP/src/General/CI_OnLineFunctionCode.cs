/*
 * Holds one value of the nested Codes enumeration, which lists the functions an online resource
 * can offer, and exposes a name and a description for it. An instance keeps only the code, and
 * Description is worked out on each read by passing that code to the static GetDescription(Codes).
 * GetName maps each code to an EnumResources string. GetDescription(Codes) maps each code to the
 * result of StringDecryptor.DecodeString with an integer set per code. Both return String.Empty
 * for a value outside the enumeration.
 */
using System;
using IxdaVan;

namespace Metadata.Standards.NAP.General
{
    [Serializable]
    public class CI_OnLineFunctionCode
    {
        /// <summary>
        /// This is the only instance state. The parameterless constructor leaves it at download,
        /// the zero value, and [Serializable] makes this field the serialized content.
        /// </summary>
        private Codes _code;

        public CI_OnLineFunctionCode() { }
        public CI_OnLineFunctionCode(Codes code) { _code = code; }

        public Codes Code
        {
            get { return _code; }
            set { _code = value; }
        }

        public string Description
        {
            // The value is not cached, so it follows any later change to Code.
            get { return GetDescription(_code); }
        }

        /// <summary>
        /// Takes no code and returns the same text whatever an instance holds.
        /// </summary>
        public static string GetDescription()
        {
            return StringDecryptor.DecodeString("",61200);
        }
        public static string GetName(Codes code)
        {
            // Case order and resource suffixes don't line up (browsing uses 9, download 10,
            // emailService 11), so pick a new code's resource by name, not position.
            switch (code)
            {
                case Codes.download:
                    return EnumResources.ResourceString10;
                case Codes.information:
                    return EnumResources.ResourceString13;
                case Codes.offlineAccess:
                    return EnumResources.ResourceString14;
                case Codes.order:
                    return EnumResources.ResourceString15;
                case Codes.search:
                    return EnumResources.ResourceString16;
                case Codes.upload:
                    return EnumResources.ResourceString17;
                case Codes.webService:
                    return EnumResources.ResourceString19;
                case Codes.emailService:
                    return EnumResources.ResourceString11;
                case Codes.browsing:
                    return EnumResources.ResourceString9;
                case Codes.fileAccess:
                    return EnumResources.ResourceString12;
                case Codes.webMapService:
                    return EnumResources.ResourceString18;
                default:
                    // Reached only for an integer cast to Codes outside 0 to 10.
                    return String.Empty;
            }
        }
        public static string GetDescription(Codes code)
        {
            // Each integer belongs to its own code; moving one to another case swaps their
            // descriptions.
            switch (code)
            {
                case Codes.download:
                    return StringDecryptor.DecodeString("",58055);
                case Codes.information:
                    return StringDecryptor.DecodeString("",60285);
                case Codes.offlineAccess:
                    return StringDecryptor.DecodeString("",60995);
                case Codes.order:
                    return StringDecryptor.DecodeString("",57630);
                case Codes.search:
                    return StringDecryptor.DecodeString("",58033);
                case Codes.upload:
                    return StringDecryptor.DecodeString("",63727);
                case Codes.webService:
                    return StringDecryptor.DecodeString("",59465);
                case Codes.emailService:
                    return StringDecryptor.DecodeString("",59786);
                case Codes.browsing:
                    return StringDecryptor.DecodeString("",58978);
                case Codes.fileAccess:
                    return StringDecryptor.DecodeString("",58498);
                case Codes.webMapService:
                    return StringDecryptor.DecodeString("",57995);
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Values are implicitly 0 to 10 in declaration order, so inserting a member changes the
        /// meaning of stored or serialized integers.
        /// </summary>
        public enum Codes
        {
            download,
            information,
            offlineAccess,
            order,
            search,
            upload,
            webService,
            emailService,
            browsing,
            fileAccess,
            webMapService
        }

    }
}
