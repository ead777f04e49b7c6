using System.Security.Cryptography;

using App.Holders;



namespace ObriNo.Licensing.Core

{
public static class Host {

/// <summary>
/// Static, so one service reference lives for the whole process.
/// </summary>
private static ILicenseService service;



/// <summary>

        /// Get a number representation of the Host Hardware

        /// </summary>

        public static int HostID {

get;

}



/// <summary>

        /// Get a string representation of the Host Hardware

        /// </summary>

        public static string HostIDString {

get;

}

}

}
