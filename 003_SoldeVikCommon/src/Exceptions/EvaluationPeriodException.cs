/*
 * Exception type with no extra data of its own, giving the standard constructors and serialization
 * support.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace SoldeVik.Common.Exceptions
{
    [Serializable]
    public class EvaluationPeriodException : Exception
    {
        public EvaluationPeriodException()
        {
        }

        public EvaluationPeriodException(string message) : base(message)
        {
        }

        public EvaluationPeriodException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception during deserialization; only base exception fields are read.
        /// </summary>
        [SecurityCritical]
        protected EvaluationPeriodException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejects null info before the base class writes the standard exception fields.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            base.GetObjectData(info, context);
        }
    }
}
