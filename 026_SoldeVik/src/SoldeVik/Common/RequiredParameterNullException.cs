/*
 * Defines an exception that records the name of a missing required argument and carries that name
 * through its message text and through serialization. Each named constructor passes its arguments
 * on to the three-argument one, which stores the name. Message appends the name on a new line, and
 * the name is saved and restored under the "ParamName" serialization entry.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using SoldeVik.Utils.Exceptions;
using SoldeVik.Common.Properties;

namespace SoldeVik.Common
{
    [Serializable]
    public class RequiredParameterNullException : SoldeVikException
    {
        private const string ParamName = "ParamName";

        /// <summary>
        /// Leaves Parameter null, so Message returns only the base text.
        /// </summary>
        public RequiredParameterNullException()
            : base(Resources.TextResource23)
        {
        }

        public RequiredParameterNullException(string paramName)
            : this(paramName, Resources.TextResource23)
        {
        }

        public RequiredParameterNullException(string paramName, string message)
            : this(paramName, message, null)
        {
        }

        public RequiredParameterNullException(string paramName, string message, Exception innerException)
            : base(message, innerException)
        {
            // A null name is rejected here, so only the parameterless constructor can leave
            // Parameter null.
            if (null == paramName)
            {
                throw new ArgumentNullException("paramName");
            }
            Parameter = paramName;
        }

        [SecuritySafeCritical]
        protected RequiredParameterNullException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one GetObjectData writes, or GetString throws during
            // deserialization.
            Parameter = info.GetString("ParamName");
        }

        public string Parameter { get; private set; }

        public override string Message
        {
            get
            {
                var s = base.Message;
                // An empty name is skipped like null, so Message then returns the base text
                // unchanged.
                if (!string.IsNullOrEmpty(Parameter))
                {
                    s = s + Environment.NewLine + Parameter;
                }
                return s;
            }
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }
            base.GetObjectData(info, context);
            // The protected constructor reads this entry back into Parameter.
            info.AddValue("ParamName", Parameter, typeof(string));
        }
    }
}
