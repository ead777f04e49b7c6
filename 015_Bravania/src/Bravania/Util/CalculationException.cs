/*
 * An ArithmeticException subclass that carries a message and an optional inner exception, so catch
 * blocks for ArithmeticException also receive it. The protected constructor rebuilds an instance
 * from SerializationInfo during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Bravania.Util
{
    [Serializable]
    public class CalculationException : ArithmeticException
    {
        public CalculationException()
        {
        }

        public CalculationException(string message) : base(message)
        {
        }

        public CalculationException(string message, Exception inner) :
            base(message, inner)
        {
        }

        protected CalculationException(SerializationInfo info,
                                StreamingContext context)
            : base(info, context)
        {
        }
    }
}
