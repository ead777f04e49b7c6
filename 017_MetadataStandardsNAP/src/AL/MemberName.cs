/*
 * Names a member by a text name and the type of its value. The constructor creates both objects,
 * so AName and AttributeType stay non-null unless a setter assigns null; SV_Parameter uses this
 * type for its Name.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MemberName
    {
        private NapString _aName;
        private TypeName _attributeType;

        public NapString AName
        {
            get { return _aName; }
            set { _aName = value; }
        }
        public TypeName AttributeType
        {
            get { return _attributeType; }
            set { _attributeType = value; }
        }

        public MemberName()
        {
            _aName = new NapString();
            _attributeType = new TypeName();
        }
    }
}
