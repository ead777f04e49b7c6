/*
 * An ApplicationException subclass that carries a message and an optional inner exception. Its
 * protected constructor rebuilds an instance from SerializationInfo during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Bravania.Util
{
    [Serializable]
    public class IterationException : ApplicationException
    {
        public IterationException()
        {
        }

        public IterationException(string message) : base(message)
        {
        }

        public IterationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected IterationException(SerializationInfo info,
			StreamingContext context) : base(info, context)
        {
        }
    }
}
