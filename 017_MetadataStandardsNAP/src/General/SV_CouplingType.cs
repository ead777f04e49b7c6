/*
 * Wraps a coupling code with a settable value that defaults to mixed, and maps each code to its
 * display text through EnumResources.
 */
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.General
{
    [System.Serializable]
    public class SV_CouplingType
    {
        public enum Codes
        {
            loose, mixed, tight
        }

        Codes _code;

        public SV_CouplingType() : this(Codes.mixed) { }

        public SV_CouplingType(Codes code)
        {
            _code = code;
        }

        public Codes Code
        {
            get { return _code; }
            set { _code = value; }
        }

        static public string GetName(Codes code)
        {
            switch (code)
            {
                case Codes.loose: return EnumResources.ResourceString249;
                case Codes.mixed: return EnumResources.ResourceString250;
                case Codes.tight: return EnumResources.ResourceString251;
            }

            // Reached only for values outside the three named codes, such as an integer cast to
            // Codes, which yield an empty name.
            return string.Empty;
        }
    }
}
