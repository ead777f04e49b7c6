/*
 * Wraps a URL string with implicit conversions to and from string. The default constructor stores
 * an empty string, and the text is stored as given without parsing.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class URL
    {
        private string _value;

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public URL()
            : this(string.Empty)
        {
        }
        public URL(string value)
        {
            _value = value;
        }

        public override string ToString()
        {
            return _value;
        }

        //URL to string converter
        public static implicit operator string(URL data)
        {
            // Null converts to null in both directions, so a missing URL stays null instead of
            // becoming an empty URL object. Any non-null string produces a new URL instance.
            if (data == null)
            {
                return null;
            }
            return data._value;
        }
        //string to URL converter
        public static implicit operator URL(string data)
        {
            if (data == null)
            {
                return null;
            }
            return new URL(data);
        }
    }
}
