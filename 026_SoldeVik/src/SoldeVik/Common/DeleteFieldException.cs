using System;
using System.Runtime.Serialization;
using System.Security;
using SoldeVik.Common.Properties;
using SoldeVik.Utils.Exceptions;

namespace SoldeVik.Common
{
    /// <summary>
    /// Represents errors that occur in the delete field code.
    /// </summary>
    [Serializable]
    public class DeleteFieldException : SoldeVikException
    {
        /// <summary>
        /// Initializes a new instance of the SoldeVik.Common.DeleteFieldException class.
        /// </summary>
        public DeleteFieldException()
            : base(Resources.TextResource13)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SoldeVik.Common.DeleteFieldException class with the name of the field associated with the exception.
        /// </summary>
        /// <param name="fieldName">The name of the field associated with the exception.</param>
        public DeleteFieldException(string fieldName)
            : base(String.Format(Resources.TextResource14, fieldName))
        {
            FieldName = fieldName;
        }

        /// <summary>
        /// Initializes a new instance of the SoldeVik.Common.DeleteFieldException class with a specified error message.
        /// </summary>
        /// <param name="fieldName">The name of the field associated with the exception.</param>
        /// <param name="message">The message that describes the error.</param>
        public DeleteFieldException(string fieldName, string message)
            : base(message)
        {
            FieldName = fieldName;
        }

        /// <summary>
        /// Initializes a new instance of the SoldeVik.Common.DeleteFieldException class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        public DeleteFieldException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SoldeVik.Common.DeleteFieldException class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="fieldName">The name of the field associated with the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        public DeleteFieldException(string message, string fieldName, Exception innerException)
            : base(message, innerException)
        {
            FieldName = fieldName;
        }

        /// <summary>
        /// Initializes a new instance of the SoldeVik.Common.DeleteFieldException class with serialized data.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.</param>
        [SecurityCritical]
        protected DeleteFieldException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            FieldName = info.GetValue("FieldName", typeof(string)) as string;
        }

        #region Internal error strings
        private const string FieldNameValueName = "FieldName";
        #endregion

        /// <summary>
        /// Serializes the exception data to the specified System.Runtime.Serialization.SerializationInfo object.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo object to populate with information about the exception.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext object satisfying this serialized stream.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            base.GetObjectData(info, context);
            info.AddValue(FieldNameValueName, FieldName, typeof(string));
        }

        /// <summary>
        /// Gets the name of the field currently associated with the exception.
        /// </summary>
        public string FieldName { get; private set; }

        /// <summary>
        /// Creates an instance of SoldeVik.Common.DeleteFieldException class.
        /// </summary>
        /// <param name="fieldName">The name of the field associated with the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        /// <returns>The SoldeVik.Common.DeleteFieldException instance.</returns>
        public static DeleteFieldException CreateDeleteLastFieldException(string fieldName, Exception innerException = null)
        {
            return CreateInstance(fieldName, Resources.TextResource05, innerException);
        }

        /// <summary>
        /// Creates an instance of SoldeVik.Common.DeleteFieldException class.
        /// </summary>
        /// <param name="fieldName">The name of the field associated with the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        /// <returns>The SoldeVik.Common.DeleteFieldException instance.</returns>
        public static DeleteFieldException CreateDeleteRelKeyFieldException(string fieldName, Exception innerException = null)
        {
            return CreateInstance(fieldName, Resources.TextResource06, innerException);
        }

        /// <summary>
        /// Creates an instance of SoldeVik.Common.DeleteFieldException class.
        /// </summary>
        /// <param name="fieldName">The name of the field associated with the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        /// <returns>The SoldeVik.Common.DeleteFieldException instance.</returns>
        public static DeleteFieldException CreateDeleteRequiredFieldException(string fieldName, Exception innerException = null)
        {
            return CreateInstance(fieldName, Resources.TextResource07, innerException);
        }

        /// <summary>
        /// Creates an instance of SoldeVik.Common.DeleteFieldException class.
        /// </summary>
        /// <param name="fieldName">The name of the field associated with the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        /// <returns>The SoldeVik.Common.DeleteFieldException instance.</returns>
        public static DeleteFieldException CreateDeleteSubtypeFieldException(string fieldName, Exception innerException = null)
        {
            return CreateInstance(fieldName, Resources.TextResource08, innerException);
        }

        /// <summary>
        /// Creates an instance of SoldeVik.Common.DeleteFieldException class.
        /// </summary>
        /// <param name="fieldName">The name of the field associated with the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        /// <returns>The SoldeVik.Common.DeleteFieldException instance.</returns>
        public static DeleteFieldException CreateDeleteWeightFieldException(string fieldName, Exception innerException = null)
        {
            return CreateInstance(fieldName, Resources.TextResource09, innerException);
        }

        /// <summary>
        /// Creates an instance of SoldeVik.Common.DeleteFieldException class.
        /// </summary>
        /// <param name="fieldName">The name of the field associated with the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        /// <returns>The SoldeVik.Common.DeleteFieldException instance.</returns>
        public static DeleteFieldException CreateDbmsNotSupportDeleteFieldException(string fieldName, Exception innerException = null)
        {
            return CreateInstance(fieldName, Resources.TextResource03, innerException);
        }

        /// <summary>
        /// Creates an instance of SoldeVik.Common.DeleteFieldException class.
        /// </summary>
        /// <param name="fieldName">The name of the field associated with the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        /// <returns>The SoldeVik.Common.DeleteFieldException instance.</returns>
        public static DeleteFieldException CreateNoSchemaLicenseDeleteFieldException(string fieldName, Exception innerException = null)
        {
            return CreateInstance(fieldName, Resources.TextResource04, innerException);
        }

        /// <summary>
        /// Creates an instance of SoldeVik.Common.DeleteFieldException class.
        /// </summary>
        /// <param name="fieldName">The name of the field associated with the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        /// <returns>The SoldeVik.Common.DeleteFieldException instance.</returns>
        public static DeleteFieldException CreateColumnNotFoundDeleteFieldException(string fieldName, Exception innerException = null)
        {
            return CreateInstance(fieldName, Resources.TextResource02, innerException);
        }

        /// <summary>
        /// Creates an instance of SoldeVik.Common.DeleteFieldException class.
        /// </summary>
        /// <param name="fieldName">The name of the field associated with the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        /// <returns>The SoldeVik.Common.DeleteFieldException instance.</returns>
        public static DeleteFieldException CreateDefaultDeleteFieldException(string fieldName, Exception innerException = null)
        {
            return CreateInstance(fieldName, Resources.TextResource14, innerException);
        }

        #region Private methods
        private static DeleteFieldException CreateInstance(string fieldName, string formatMessage, Exception innerException = null)
        {
            var message = String.Format(formatMessage, fieldName);
            return innerException == null
                ? new DeleteFieldException(fieldName, message)
                : new DeleteFieldException(message, fieldName, innerException);
        }
        #endregion
    }
}
