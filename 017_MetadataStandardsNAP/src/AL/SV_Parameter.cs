/*
 * Describes one operation parameter: its name and value type as MemberName and TypeName, a
 * direction, a description, an optionality text and a repeatability flag. No constructor is
 * declared, so these fields start null.
 */
using Metadata.Standards.NAP.General;
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class SV_Parameter
    {
        private MemberName _name;
        private SV_ParameterDirection _direction;
        private NapString _description;
        private NapString _optionality;
        /// <summary>
        /// Reading Repeatability as bool through NapPrimitive's conversion gives false when the
        /// field is null, so an unset flag and an explicit false cannot be told apart.
        /// </summary>
        private NapBoolean _repeatability;
        private TypeName _valueType;

        public MemberName Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public SV_ParameterDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }
        public NapString Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public NapString Optionality
        {
            get { return _optionality; }
            set { _optionality = value; }
        }
        public NapBoolean Repeatability
        {
            get { return _repeatability; }
            set { _repeatability = value; }
        }
        public TypeName ValueType
        {
            get { return _valueType; }
            set { _valueType = value; }
        }
    }
}
