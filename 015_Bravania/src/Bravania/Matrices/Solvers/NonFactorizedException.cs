/*
 * An InvalidOperationException subtype that holds only the standard constructors, including the
 * protected one that runtime serialization calls to rebuild an instance.
 */
using System;

namespace Bravania.Matrices.Solvers
{
    [Serializable]
    public class NonFactorizedException : InvalidOperationException
    {
        public NonFactorizedException() : base() {}
        public NonFactorizedException(string message) : base(message) {}
        public NonFactorizedException(string message, Exception inner) 
            : base(message, inner) {}
        protected NonFactorizedException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {}
    }
}
