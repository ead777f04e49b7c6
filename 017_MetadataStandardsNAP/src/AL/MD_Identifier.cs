/*
 * Pairs a code with the citation of its authority. The constructor creates an empty Code but
 * leaves Authority null.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MD_Identifier
    {
        private CI_Citation _authority;
        private NapString _code;

        public MD_Identifier()
        {
            _code = new NapString();
        }

        public CI_Citation Authority
        {
            get { return _authority; }
            set { _authority = value; }
        }
        public NapString Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// Converts the NapString code to string through its implicit conversion, so the displayed
        /// text is the code alone.
        /// </summary>
        public override string ToString()
        {
            return _code;
        }
    }
}
