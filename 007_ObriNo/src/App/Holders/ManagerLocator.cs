using System.Runtime.InteropServices;






namespace App.Holders

{
    /// <summary>

    /// Management class of functionality of Manager

    /// </summary>

    static class ManagerLocator

    {

        /// <summary>
        /// The import attribute names the file directly, so keep this constant and that string the
        /// same.
        /// </summary>
        private const string DllName = "LicensingCore.dll";

        private static ILicenseService instance;



        /// <summary>

        /// DLLImport of LicensingCore.dll for use of functionality of Manager

        /// </summary>

        [DllImport("LicensingCore.dll", EntryPoint = "GetManager")]

        private static extern ILicenseService GetManager();



/// <summary>
/// Interface returned by the native core; the DLL must load from the app path and match the process
/// bitness.
/// </summary>
public static ILicenseService Manager {

get;

}

    }

}
