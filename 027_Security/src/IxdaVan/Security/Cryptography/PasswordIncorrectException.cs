/*
 * Defines the exception that signals a rejected password. SecurityManager throws it when the
 * password dialog is closed with anything other than OK, whether before or after wrong attempts.
 * It is marked serializable and offers the usual set of Exception constructors.
 */
#region Using

using System;
using System.Runtime.Serialization;

#endregion

namespace IxdaVan.Security.Cryptography
{
    /// <summary> Исключение, возникающее при неправильном пароле. </summary>
    [Serializable]
    public class PasswordIncorrectException : Exception
    {
        /// <summary>
        /// The runtime formatter calls this when rebuilding a serialized instance, and it hands the
        /// stored state to the base Exception.
        /// </summary>
        protected PasswordIncorrectException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Nested  Constructors

        /// <summary> Ctor. </summary>
        public PasswordIncorrectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary> Ctor. </summary>
        public PasswordIncorrectException(string message)
            : base(message)
        {
        }

        /// <summary> Ctor. </summary>
        public PasswordIncorrectException()
        {
        }

        #endregion
    }
}
