/*
 * Signals an invalid evaluation period, offering the usual constructor set over SoldeVikException
 * plus serialization support. It adds no fields of its own, so both serialization members only
 * pass data through to the base, after GetObjectData rejects a null info.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using SoldeVik.Utils.Exceptions;

namespace SoldeVik.Common.Exceptions
{
    /// <summary>
    /// The exception that is thrown when the when the evaluation period is invalid.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class EvaluationPeriodException : SoldeVikException
    {   
        /// <summary>
        /// No message is supplied here, so the message is whatever the base parameterless
        /// constructor sets.
        /// </summary>
        public EvaluationPeriodException() : base ()
        {}

        public EvaluationPeriodException(string message) : base(message)
        { }

        public EvaluationPeriodException(string message, Exception innerException) : base(message, innerException)
        {}


        [SecurityCritical]
        protected EvaluationPeriodException(SerializationInfo info, StreamingContext context) : base(info, context)
        {}

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt(nameof(info), 62049));
            }
            base.GetObjectData(info, context);
         }
    }
}
