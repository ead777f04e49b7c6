/*
 * Stores one code from a fixed set in a serializable object and maps each code to a display string
 * held in resources. The parameterless constructor chains to the one-argument constructor with
 * XML, and the static GetName works without an instance.
 */
using System;

namespace Metadata.Standards.NAP.General
{
    [Serializable()]
    public class DCPList
    {
        public enum Codes
        {
            XML,
            CORBA,
            JAVA,
            COM,
            SQL,
            WebServices
        }
        private Codes _code;

		public DCPList()
			: this(Codes.XML)
		{ }
		public DCPList(Codes code)
		{
			_code = code;
		}
        public Codes Code
		{
			get { return _code; }
			set { _code = value; }
		}
        public static string GetName(Codes code)
		{
            // Each case names its resource entry directly, so reordering Codes changes nothing
            // here. A new member needs its own case.
            switch (code)
				{
                case Codes.XML:
        					return EnumResources.ResourceString60;
                case Codes.CORBA:
        					return EnumResources.ResourceString56;
                case Codes.JAVA:
        					return EnumResources.ResourceString57;
                case Codes.COM:
                    return EnumResources.ResourceString55;
                case Codes.SQL:
                    return EnumResources.ResourceString58;
                case Codes.WebServices:
                    return EnumResources.ResourceString59;
        			// Reached only by an integer cast to Codes that matches no member, such as
        			// (Codes)6. It returns an empty string instead of throwing.
        			default:
        					return string.Empty;
				}
		}
    }
}
