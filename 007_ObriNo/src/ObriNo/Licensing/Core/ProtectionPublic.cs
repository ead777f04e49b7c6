/*
 * Public protection details: version, public key, date, application name, and a shared default
 * instance.
 */
using System;


using System.Diagnostics;





namespace ObriNo.Licensing.Core

{
    public class ProtectionPublic

    {

        private static ProtectionPublic defInstance;

        public string Version { get; private set; }

        public byte[] PublicKey { get; private set; }

        public DateTime? ProtectionDate { [DebuggerHidden] get; }

        public string AppName { get; }

        /// <summary>
        /// Default exposes the shared instance held in defInstance.
        /// </summary>
        public static ProtectionPublic Default { get; }

    }

}
