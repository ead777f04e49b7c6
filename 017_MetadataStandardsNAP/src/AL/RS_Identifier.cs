/*
 * Identifies something by a code within a code space and a version, with an authority citation. No
 * constructor is declared, so all four fields start null.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class RS_Identifier
    {
        private CI_Citation _authority;
        private NapString _code;
        private NapString _codeSpace;
        private NapString _version;

        public override string ToString()
        {
            // Goes through NapString's conversion to string, so only the code appears in the text
            // and CodeSpace and Version are left out.
            return _code;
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
        public NapString CodeSpace
        {
            get { return _codeSpace; }
            set { _codeSpace = value; }
        }

        public NapString Version
        {
            get { return _version; }
            set { _version = value; }
        }
    }
}
