namespace SoldeVik.Common.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// An exception caused by a license operation.
    /// </summary>
    [Serializable]
    public class DuplicateLicenseDetectedException : Exception
    {
        /// <summary>
        /// These are the serialization keys for the three license properties. GetObjectData and the
        /// serialization constructor must use the same names, or serialized instances no longer
        /// round-trip.
        /// </summary>
        private const string HostValueName = "Host";
        private const string UserValueName = "User";
        private const string IPValueName = "IP";

        /// <summary>
        /// Initializes a new instance of the System.Exception class.
        /// </summary>
        public DuplicateLicenseDetectedException() : base(Properties.Resources.DuplicateLicenseMessageDefault) { }

        /// <summary>
        /// Initializes a new instance of the System.Exception class with a specified 
        /// error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public DuplicateLicenseDetectedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// SoldeVik.Common.Exceptions.DuplicateLicenseDetectedException class.
        /// </summary>
        /// <param name="message">Description of the error that occurred.</param>
        /// <param name="host">The host of the offending license.</param>
        /// <param name="user">The user of the offending license.</param>
        /// <param name="ip">The IP address of the offending license.</param>
        public DuplicateLicenseDetectedException(string message, string host, string user, string ip)
            : base(message)
        {
            // Only this constructor and the one that also takes an inner exception set the license
            // fields. The other constructors leave Host, User and IP null. No value is validated
            // here, so null is accepted.
            this.Host = host;
            this.User = user;
            this.IP = ip;
        }

        /// <summary>
        /// Initializes a new instance of the System.Exception class with a specified 
        /// error message and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public DuplicateLicenseDetectedException(string message, Exception innerException)
            : base (message, innerException) {}

        /// <summary>
        /// Initializes a new instance of the 
        /// SoldeVik.Common.Exceptions.DuplicateLicenseDetectedException
        /// class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="host">The host of the offending license.</param>
        /// <param name="user">The user of the offending license.</param>
        /// <param name="ip">The IP address of the offending license.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public DuplicateLicenseDetectedException(string message, string host, string user, string ip, Exception innerException)
            : base(message, innerException)
        {
            this.Host = host;
            this.User = user;
            this.IP = ip;
        }

        /// <summary>
        /// Initializes a new instance of the SoldeVik.Common.Exceptions.DuplicateLicenseDetectedException class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [System.Security.SecurityCritical]
        protected DuplicateLicenseDetectedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null) throw new ArgumentNullException("info");
            // "as string" turns a stored null back into null, so a null Host, User or IP
            // round-trips unchanged. A missing key makes GetValue throw SerializationException
            // instead.
            this.Host = info.GetValue(HostValueName, typeof(string)) as string;
            this.User = info.GetValue(UserValueName, typeof(string)) as string;
            this.IP = info.GetValue(IPValueName, typeof(string)) as string;
        }

        /// <summary>
        /// Sets the System.Runtime.Serialization.SerializationInfo object with the 
        /// name of the type, the class name, the class hierarchy, and return values.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            // Base data is written first, so the message, inner exception and stack trace are kept
            // alongside the three license fields.
            base.GetObjectData(info, context);
            info.AddValue(HostValueName, this.Host, typeof(string));
            info.AddValue(UserValueName, this.User, typeof(string));
            info.AddValue(IPValueName, this.IP, typeof(string));
        }

        /// <summary>
        /// Gets the host of the license.
        /// </summary>
        public string Host { get; private set; }

        /// <summary>
        /// Gets the user of the license.
        /// </summary>
        public string User { get; private set; }

        /// <summary>
        /// Gets the IP of the license.
        /// </summary>
        public string IP { get; private set; }
    }
}
