using System;
using System.Runtime.Serialization;

namespace Bravania.Matrices
{
    /// <summary>
    /// Error during computation with multiple <see cref="BandedMatrix"/>
    /// operands specific to data storing.
    /// </summary>
	[Serializable]
	public class NonAlgebraicException: InvalidOperationException
	{
        /// <summary>
        /// Default constructor.
        /// </summary>
		public NonAlgebraicException(): base() {}
        
        /// <summary>
        /// Constructor with message.
        /// </summary>
		public NonAlgebraicException(string message): base(message) {}
        
        /// <summary>
        /// Constructor with message and inner exception.
        /// </summary>
		public NonAlgebraicException(string message, Exception inner): base(message,inner) {}
        
        /// <summary>
        /// Deserialization cttor
        /// </summary>
		protected NonAlgebraicException(SerializationInfo info, StreamingContext context): base(info,context) {}
	}
}
