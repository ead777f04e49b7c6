/*
 * A NapString subtype that keeps a duration as text in the inherited _value field, with implicit
 * conversions to and from string.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class TM_PeriodDuration : NapString
    {
        public TM_PeriodDuration()
        {
            _value = string.Empty;
        }
        public TM_PeriodDuration(string value)
        {
            _value = value;
        }

        //TM_PeriodDuration to string converter
        public static implicit operator string(TM_PeriodDuration data)
        {
            // Null maps to null in both directions, unlike NapPrimitive, which turns a null
            // wrapper into a default value.
            if (data == null)
            {
                return null;
            }
            return data._value;
        }
        //string to TM_PeriodDuration converter
        public static implicit operator TM_PeriodDuration(string data)
        {
            if (data == null)
            {
                return null;
            }
            return new TM_PeriodDuration(data);
        }
    }
}
