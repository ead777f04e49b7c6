/*
 * Defines concrete wrappers over NapPrimitive for int, bool, float and decimal. Each has a default
 * constructor, which stores the type's default (0, false, 0f or 0m), and a constructor taking a
 * value. NapBoolean and NapDecimal override ToString to print Value, while NapInteger and NapReal
 * inherit NapPrimitive's version.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class NapInteger : NapPrimitive<int>
    {
        /// <summary>
        /// Chains to NapPrimitive's default constructor, which stores default(int), so Value is 0.
        /// </summary>
        public NapInteger()
        {
        }
        public NapInteger(int value)
            : base(value)
        {
        }
    }

    [Serializable]
    public class NapBoolean : NapPrimitive<bool>
    {
        public NapBoolean()
        {
        }
        public NapBoolean(bool value)
            : base(value)
        {
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    [Serializable]
    public class NapReal : NapPrimitive<float>
    {
        public NapReal()
        {
        }
        public NapReal(float value)
            : base(value)
        {
        }
    }

    [Serializable]
    public class NapDecimal : NapPrimitive<decimal>
    {
        public NapDecimal()
        {
        }
        public NapDecimal(decimal value)
            : base(value)
        {
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
