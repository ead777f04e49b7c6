using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using ESRI.ArcGIS;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using Microsoft.Win32;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    ///   Utility methods for ArcGIS applications.
    /// </summary>
    public static class ArcGisUtils
    {
        private static Version version;
        private static IApplication application;

        /// <summary>
        ///   Gets the current ArcGIS version.
        /// </summary>
        /// <returns>
        ///   The version of the current ArcGIS installation;
        ///   otherwise <c>null</c> if no ArcGIS installation is detected.
        /// </returns>
        /// <summary>The major and minor numbers of <see cref="ArcGisVersion"/>; left as they are when no installation is found.</summary>
        public static void GetArcGisVersion(ref long major, ref long minor)
        {
            var current = ArcGisVersion;
            if (current == null) return;
            major = current.Major;
            minor = current.Minor;
        }

        /// <summary>Whether the installation found is of the 10.x line.</summary>
        public static bool IsArcGis10X()
        {
            var current = ArcGisVersion;
            return current != null && current.Major == 10;
        }

        public static Version ArcGisVersion
        {
            get
            {
                if (version == null)
                {
                    string versionText;
                    Version parsedVersion;
                    if ((TryGetVersionFromRuntimeManager(out versionText) || TryGetVersionFromEsriRegistry(out versionText))
                        && Version.TryParse(versionText, out parsedVersion))
                        version = parsedVersion;
                }

                return version;
            }
        }

        private static bool TryGetVersionFromRuntimeManager(out string versionText)
        {
            versionText = null;

            try
            {
                versionText = RuntimeManager.ActiveRuntime.Version;
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool TryGetVersionFromEsriRegistry(out string versionText)
        {
            versionText = null;

            try
            {
                using (var localMachineKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (var productKey = localMachineKey.OpenSubKey(@"SOFTWARE\ESRI\ArcGISDesktop"))
                    if (productKey != null)
                        versionText = Convert.ToString(productKey.GetValue("Version", null), CultureInfo.InvariantCulture);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///   The running ArcMap application.
        /// </summary>
        /// <remarks>
        ///   This property must be accessed after the application has started.
        /// </remarks>
        public static IApplication Application
        {
            get
            {
                if (application == null)
                    application = ComUtils.CreateObjectByGuid<IApplication>(typeof(AppRefClass).GUID);

                return application;
            }
        }

        /// <summary>
        ///   The active map document.
        /// </summary>
        public static IMxDocument ArcMapDocument
        {
            get
            {
                var app = Application;
                if (app == null)
                    return null;

                return app.Document as IMxDocument;
            }
        }

        /// <summary>
        ///   Finds the 'Editor' extension in the collection of registered ArcMap extensions.
        /// </summary>
        /// <param name="application">
        ///   An ArcMap application object; or <c>null</c> to use
        ///   the <see cref="Application"/> method to get the global application.
        /// </param>
        /// <returns></returns>
        public static IEditor FindEditorExtension(IApplication application = null)
        {
            return (IEditor) FindExtensionById("esriEditor.Editor", application);
        }

        /// <summary>
        ///   Finds the specified <see cref="IExtension"/> by its
        ///   <a href="http://msdn.microsoft.com/en-us/library/aa367035.aspx">class ID</a>
        ///   or <a href="http://msdn.microsoft.com/en-us/library/ms693723.aspx">programmatic ID</a>
        ///   in the collection of registered ArcMap extensions.
        /// </summary>
        /// <param name="progIdOrClsId">
        ///   Class ID <a href="http://msdn.microsoft.com/en-us/library/aa367035.aspx">CLSID</a>
        ///   or programmatic ID <a href="http://msdn.microsoft.com/en-us/library/ms693723.aspx">ProgID</a>
        ///   of the <code>IExtension</code> to find.
        /// </param>
        /// <param name="application">
        ///   An ArcMap application object; or <c>null</c> to use
        ///   the <see cref="Application"/> method to get the global application.
        /// </param>
        public static IExtension FindExtensionById(string progIdOrClsId, IApplication application = null)
        {
            if (progIdOrClsId == null) throw new ArgumentNullException("progIdOrClsId");
            if (application == null)
                application = Application;

            if (application == null)
                return null;

            UID id = UIDUtils.MakeUid(progIdOrClsId);
            return application.FindExtensionByCLSID(id);
        }

        /// <summary>
        ///   Finds the specified <see cref="IExtension"/> by its name
        ///   in the collection of registered ArcMap extensions.
        /// </summary>
        /// <param name="name">
        ///   Name of the <code>IExtension</code> to find, as reported by
        ///   the <code>ESRI.ArcGIS.esriSystem.IExtension.Name</code> property.
        /// </param>
        /// <param name="application">
        ///   An ArcMap application object; or <c>null</c> to use
        ///   the <see cref="Application"/> method to get the global application.
        /// </param>
        public static IExtension FindExtensionByName(string name, IApplication application = null)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (application == null)
                application = Application;

            if (application == null)
                return null;

            return application.FindExtensionByName(name);
        }

        /// <summary>
        ///   Gets the names of all the registered ArcMap extensions.
        /// </summary>
        /// <returns>
        ///   The names of the registered ArcMap extensions.
        /// </returns>
        public static IEnumerable<string> GetExtensionNames()
        {
            return GetExtensionNames(Application);
        }
        
        /// <summary>
        ///   Gets the registered ArcMap extensions by name.
        /// </summary>
        /// <param name="application"></param>
        /// <returns>
        ///   The names of the registered ArcMap extensions.
        /// </returns>
        public static IEnumerable<string> GetExtensionNames(IApplication application)
        {
            var extensionManager = (IExtensionManager) (application ?? Application);
            for (int i = 0; extensionManager != null && i < extensionManager.ExtensionCount; i++)
            {
                var extension = extensionManager.get_Extension(i);
                var extensionConfig = extension as IExtensionConfig;
                if (extensionConfig != null && extensionConfig.State != esriExtensionState.esriESEnabled)
                    continue;

                yield return extension.Name;
            }
        }

        /// <summary>
        ///   Gets the specified <see cref="IDockableWindow"/>.
        /// </summary>
        /// <param name="application">The ArcMap application.</param>
        /// <param name="dockableWindowUidOrProgId">
        ///   Class ID <a href="http://msdn.microsoft.com/en-us/library/aa367035.aspx">CLSID</a>
        ///   or programmatic ID <a href="http://msdn.microsoft.com/en-us/library/ms693723.aspx">ProgID</a>
        ///   of the <code>IDockableWindow</code> to find.
        /// </param>
        public static IDockableWindow FindDockableWindow(this IApplication application, string dockableWindowUidOrProgId)
        {
            try
            {
                var windowManager = application as IDockableWindowManager;
                if (windowManager == null)
                    return null;

                UID id = UIDUtils.MakeUid(dockableWindowUidOrProgId);
                return windowManager.GetDockableWindow(id);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error finding dockable window '" + dockableWindowUidOrProgId + "'");
            }

            return null;
        }

    #region Detect ArcGIS version and installation details

        private static Version GetArcGisVersionFromRegistry()
        {
            using (var localMachineKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var productKey = localMachineKey.OpenSubKey(@"SOFTWARE\ESRI\ArcGISDesktop"))
            {
                if (productKey != null)
                {
                    string versionText = Convert.ToString(productKey.GetValue("Version", null), CultureInfo.InvariantCulture);
                    if (!string.IsNullOrEmpty(versionText))
                    {
                        Version version;
                        if (Version.TryParse(versionText, out version))
                        {
                            using (var versionKey = localMachineKey.OpenSubKey(
                                @"SOFTWARE\ESRI\DesktopRelease\" + version.ToString(2)))
                            {
                                if (versionKey != null)
                                {
                                    versionText = Convert.ToString(versionKey.GetValue("Version", null), CultureInfo.InvariantCulture);
                                    if (!string.IsNullOrEmpty(versionText))
                                    {
                                        if (Version.TryParse(versionText, out version))
                                            return new Version(version.Major, version.Minor, 0, 0);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        private static string GetArcMapExecutableFileName()
        {
            Version version = GetArcGisVersionFromRegistry();
            if (version == null)
                return null;

            string ver = string.Format(@"{0}.{1}\", version.Major, version.Minor);
            using (var localMachineKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var product = localMachineKey.OpenSubKey(@"SOFTWARE\ESRI\DesktopRelease\" + ver))
            {
                if (product != null)
                {
                    string installPath = Convert.ToString(product.GetValue("InstallDir", null),
                        CultureInfo.InvariantCulture);

                    if (!string.IsNullOrEmpty(installPath))
                        return System.IO.Path.Combine(installPath, "bin", "ArcMap.exe");
                }
            }

            return null;
        }

        /// <summary>
        ///   Gets the version of the installed ArcMap executable (ArcMap.exe).
        /// </summary>
        /// <returns>
        ///   The product version of the installed ArcMap executable; or <c>null</c> if the 
        ///   version could not be retrieved.
        /// </returns>
        public static Version GetArcMapExeFileVersion()
        {
            try
            {
                Logger.Info("Detecting ArcMap executable file version from file properties");

                string filename = GetArcMapExecutableFileName();
                string productVersionText =
                    FileVersionInfo.GetVersionInfo(filename)
                        .FileVersion;

                Version productVersion;
                if (!string.IsNullOrEmpty(productVersionText) && Version.TryParse(productVersionText, out productVersion))
                    return new Version(productVersion.Major, productVersion.Minor, 0, 0);
            }
            catch (Exception ex)
            {
                Logger.Error("Error detecting ArcMap executable file version", ex);
            }

            return null;
        }

        /// <summary>
        ///   Tries to get the version of ArcGIS from the ArcMap.exe.config file.
        /// </summary>
        /// <param name="version">
        ///   The version of ArcGIS as defined in the ArcMap.exe.config file; or
        ///   <c>null</c> if the version could not be retrieved.
        /// </param>
        /// <returns>
        ///   <c>true</c> if the version was retrieved; otherwise <c>false</c>.
        /// </returns>
        public static bool TryGetVersionFromConfig(out Version version)
        {
            version = null;

            string productFullName = GetArcMapExecutableFileName();
            if (string.IsNullOrWhiteSpace(productFullName))
                return false;

            string configFileName = productFullName + ".config";

            try
            {
                Logger.Info("Detecting ArcGIS version from file: {0}", configFileName);

                var nt = System.Xml.XmlReader.Create(configFileName).NameTable;
                var nsManager = new System.Xml.XmlNamespaceManager(nt);
                nsManager.AddNamespace("ns", "urn:schemas-microsoft-com:asm.v1");

                var doc = new System.Xml.XmlDocument();
                doc.Load(configFileName);

                if (doc.DocumentElement == null)
                    return false;

                var nodeList = doc.DocumentElement.SelectSingleNode("//ns:assemblyIdentity/ns:dependentAssembly")
                    ?.SelectNodes("//ns:dependency/ns:dependentAssembly/ns:assemblyIdentity", nsManager);

                if (nodeList == null)
                    return false;

                string versionText = nodeList.OfType<System.Xml.XmlNode>()
                    .Select(assemblyIdentityNode => ParseExtensionNode(assemblyIdentityNode, nsManager))
                    .Where(x => x != null)
                    .ToArray()
                    .Where(
                        x =>
                            string.Equals(x.Item1, "ArcMap", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(x.Item1, "AMDesktop_Startup_UI", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(x.Item1, "AMApplication_AMFramework_AMApplicationFramework",
                                StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.Item2)
                    .FirstOrDefault();

                if (!string.IsNullOrEmpty(versionText) && Version.TryParse(versionText, out version))
                {
                    version = new Version(version.Major, version.Minor, 0, 0);
                    Logger.Info(string.Format("Detected ArcGIS version {0}", version));

                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error reading ArcMap config file", ex);
            }

            return false;
        }

        private static Tuple<string, string> ParseExtensionNode(System.Xml.XmlNode assemblyIdentityNode,
            System.Xml.XmlNamespaceManager nsManager)
        {
            try
            {
                var assemblyNameNode = assemblyIdentityNode.SelectSingleNode("//ns:file/ns:hash/ns:sha1", nsManager);
                var transformsNode = assemblyNameNode?.SelectSingleNode("//ns:Transforms/ns:Transform", nsManager);
                var versionNode = assemblyNameNode?.SelectSingleNode("ns:assemblyIdentity", nsManager);

                if (transformsNode == null || versionNode == null)
                    return null;

                if (transformsNode.Attributes == null || versionNode.Attributes == null)
                    return null;

                string name = transformsNode.Attributes["name"]?.Value;
                string versionText = versionNode.Attributes["@version"]?.Value;

                if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(versionText))
                    return null;

                return Tuple.Create(name, versionText);
            }
            catch (Exception)
            {
                return null;
            }
        }

    #endregion
    }
}
