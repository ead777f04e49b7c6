/*
 * Wraps a parameter direction code, defaulting to in, and turns each code into display text
 * through EnumResources, with an empty string for unnamed values.
 */
using System;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.General
{
    [Serializable]
    public class SV_ParameterDirection
    {
        public enum Codes
        {
            /// <summary>
            /// The @ prefix lets the C# keywords in and out serve as member names; the names
            /// themselves are in and out.
            /// </summary>
            @in, @out, inout
        }

        Codes _code;

        public Codes Code
        {
            get { return _code; }
            set { _code = value; }
        }

        public SV_ParameterDirection() : this(Codes.@in) { }

        public SV_ParameterDirection(Codes code)
        {
            _code = code;
        }

        public static string GetName(Codes code)
        {
            switch(code)
            {
                case Codes.@in:      return EnumResources.ResourceString252;
                case Codes.@out:     return EnumResources.ResourceString254;
                case Codes.inout: return EnumResources.ResourceString253;
            }

            return string.Empty;
        }
    }
}
