/*
 * Holds a type's name as one NapString, created by the constructor so that AName starts non-null.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class TypeName
    {
        private NapString _aName;

        public NapString AName
        {
            get { return _aName; }
            set { _aName = value; }
        }

        public TypeName()
        {
            _aName = new NapString();
        }
    }
}
