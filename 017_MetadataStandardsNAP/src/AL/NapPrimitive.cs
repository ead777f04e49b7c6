/*
 * Generic holder for a single value of type T, with implicit conversions both ways so that wrapped
 * and raw values can be assigned to each other.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class NapPrimitive<T>
    {
        public NapPrimitive()
            : this(default(T))
        {
        }

        public NapPrimitive(T value)
        {
            _value = value;
        }

        private T _value;
        public T Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public override string ToString()
        {
            return _value.ToString();
        }
        //NapPrimitive to value converter
        public static implicit operator T(NapPrimitive<T> data)
        {
            // A null wrapper converts to default(T), so reading an unset NapInteger field as int
            // yields 0 instead of throwing.
            if (data == null)
            {
                return default(T);
            }
            return data._value;
        }
        //value to NapPrimitive converter
        public static implicit operator NapPrimitive<T>(T data)
        {
            // This always builds a plain NapPrimitive<T>, never a subclass such as NapInteger.
            return new NapPrimitive<T>(data);
        }
    }
}
