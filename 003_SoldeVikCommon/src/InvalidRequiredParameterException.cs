/*
 * Exception that records the name of a required parameter that was invalid, and serializes that
 * name so Parameter survives serialization. Every constructor taking paramName rejects null, while
 * the parameterless one leaves Parameter null.
 */
namespace SoldeVik.Common
{
    using System;
    using System.Runtime.Serialization;
    using System.Text;

    [Serializable]
    public class InvalidRequiredParameterException : SystemException
    {
        /// <summary>
        /// Key under which Parameter is stored; the literal "ParamName" used below has the same
        /// value.
        /// </summary>
        private const string ParamName = "ParamName";

        public InvalidRequiredParameterException()
        {
        }

        public InvalidRequiredParameterException(string paramName)
        {
            if (paramName == null) throw new ArgumentNullException("paramName");
            this.Parameter = paramName;
        }

        public InvalidRequiredParameterException(string paramName, string message)
            : base(message)
        {
            if (paramName == null) throw new ArgumentNullException("paramName");
            this.Parameter = paramName;
        }

        public InvalidRequiredParameterException(string paramName, string message, Exception innerException)
            : base(message, innerException)
        {
            if (paramName == null) throw new ArgumentNullException("paramName");
            this.Parameter = paramName;
        }

        [System.Security.SecuritySafeCritical]
        protected InvalidRequiredParameterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetString throws a SerializationException if the stream has no entry under this key.
            this.Parameter = info.GetString("ParamName");
        }

        public string Parameter { get; private set; }

        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            base.GetObjectData(info, context);
            // Writes under the same key the serialization constructor reads.
            info.AddValue("ParamName", this.Parameter, typeof(string));
        }
    }
}
