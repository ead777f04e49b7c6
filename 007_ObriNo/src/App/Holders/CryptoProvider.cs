using System.Runtime.InteropServices;



namespace App.Holders {
    /// <summary>

    /// Management class of functionality of Cripto

    /// </summary>

    static class CryptoProvider

    {

        /// <summary>
        /// The import attribute names the file directly, so keep this constant and that string the
        /// same.
        /// </summary>
        private const string DllName = "LicensingCore.dll";

        private static ILicenseStore instance;



        /// <summary>

        /// DLLImport of LicensingCore.dll for use of functionality of Cripto

        /// </summary>

        [DllImport("LicensingCore.dll", EntryPoint = "GetCrypto")]

        private static extern ILicenseStore GetCrypto();



/// <summary>
/// Interface returned by the native core; the DLL must load from the app path and match the process
/// bitness.
/// </summary>
public static ILicenseStore Crypto {

get;

}

    }

}
