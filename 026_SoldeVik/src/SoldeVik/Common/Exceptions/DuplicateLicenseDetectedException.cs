/*
 * Reports a detected duplicate license use, optionally carrying the host, user and IP address
 * involved alongside the message and any inner exception. These three strings survive
 * serialization: GetObjectData writes them under fixed names after the base data, and the
 * protected serialization constructor reads them back under the same names. The constructors that
 * do not take them leave all three null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using SoldeVik.Common.Properties;
using SoldeVik.Utils.Exceptions;

namespace SoldeVik.Common.Exceptions
{
    /// <summary>
    /// The exception that is thrown when the a duplicate use of a token is detected.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class DuplicateLicenseDetectedException : SoldeVikException
    {
        /// <summary>
        /// These names are the keys in SerializationInfo for the three values, and the writer and
        /// reader must use the same keys. Renaming one means earlier serialized data can no longer
        /// be read back.
        /// </summary>
        private const string HostValueName = "Host";
        private const string UserValueName = "User";
        private const string IPValueName = "IP";     

        /// <summary>
        /// With no arguments, the message comes from a resource string instead of being left to the
        /// base default.
        /// </summary>
        public DuplicateLicenseDetectedException() : base(Resources.TextResource15)
        { }

        public DuplicateLicenseDetectedException(string message) : base(message)
        { }

        public DuplicateLicenseDetectedException(string message, string host, string user, string ip) : base(message)
        {
            Host = host;
            User = user;
            IP = ip;
        }

        public DuplicateLicenseDetectedException(string message, Exception innerException) : base(message, innerException)
        { }

        public DuplicateLicenseDetectedException(string message, string host, string user, string ip, Exception innerException) : base(message, innerException)
        {
            Host = host;
            IP = ip;
            User = user;
        }

        [SecurityCritical]
        protected DuplicateLicenseDetectedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt(nameof(info), 62049));
            }
            // SerializationInfo.GetValue throws when a key is absent, so data written without
            // these entries fails to deserialize. A null value that was written comes back as
            // null.
            Host = info.GetValue(HostValueName, typeof(string)) as string;
            User = info.GetValue(UserValueName, typeof(string)) as string;
            IP = info.GetValue(IPValueName, typeof(string)) as string;
        }


        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt(nameof(info), 62049));
            }
            // The base data, such as the message and inner exception, is stored first, and the
            // three extra values are then added beside it.
            base.GetObjectData(info, context);
            info.AddValue(HostValueName, Host, typeof(string));
            info.AddValue(UserValueName, User, typeof(string));
            info.AddValue(IPValueName, IP, typeof(string));
        }

        /// <summary>
        /// Gets the host where the duplicate token was found.
        /// </summary>
        public string Host { get; private set; }

        /// <summary>
        /// Gets the user where the duplicate token was found.
        /// </summary>
        public string User { get; private set; }

        /// <summary>
        /// Gets the IP address where the duplicate token was found.
        /// </summary>
        public string IP { get; private set; }
    }
}
