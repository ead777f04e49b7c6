/*
 * Exposes the product's geoprocessing tools to ArcGIS through a COM-registered function factory,
 * and prepares the process so Esri and OpenXml assemblies can load. The static constructor
 * triggers the nested resolver. Unless the process looks like an Esri desktop app, the resolver
 * sets up a log4net file log and reads the installed ArcGIS major.minor version, first from
 * ArcMap.exe.config binding redirects and otherwise from ArcMap.exe's file version. It then hooks
 * AppDomain.AssemblyResolve to reload requested assemblies under that version. Each instance runs
 * localization and wires the shared statistics module to a license check, a config switch and a
 * COM sender. Tool lookups go to FunctionManager.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using Microsoft.Win32;
using SoldeVik.Common.Extensions;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Geoprocessing.Properties;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Geoprocessing.Base
{
    /// <summary>
    /// Service for creation of ESRI Geoprocessing functions in SoldeVik.
    /// </summary>
    [ComVisible(true)]
    [Guid("BC8FC068-2986-40BB-8A2E-7AA83C673FE3")]
    [ProgId("SoldeVik.IxdaVan.Geoprocessing.Base.SoldeVikGPFunctionFactory")]
    [Serializable]
    public sealed class SoldeVikGPFunctionFactory: IAoGPFunctionFactory
    {

        /// <summary>
        /// Runs once per AppDomain before the first instance is created. Calling Resolve also runs
        /// the nested class's static constructor, which does the version lookup and log setup.
        /// </summary>
        static SoldeVikGPFunctionFactory()
        {
            // Work around to avoid BadImageFormat Exceptions when ESRI Suite Files are not in the same version & architecture
            // as the IxdaVan Files
            EsriAssembliesResolver.Resolve();
        }

        /// <summary>
        /// Static class to manage assembly resolution for Esri dlls, whose version should match with installed
        /// ArcGIS version, not with the built version. This is done to avoid BadImageFormat errors.
        /// </summary>
        private static class EsriAssembliesResolver
        {
            /// <summary>
            /// Installed ArcGIS version in Major.Minor.0.0 form, or null when neither the config
            /// file nor ArcMap.exe yielded one. Requested Esri assemblies are rewritten to this
            /// version.
            /// </summary>
            private static readonly Version _currentArcGISVersion;
            private static readonly Regex _versionRegex;
            /// <summary>
            /// Stays null when the process is skipped; in that case the handler that uses it is
            /// never registered.
            /// </summary>
            private static readonly ILog _log;
            /// <summary>
            /// Set when the process is skipped and again once the handler is registered, so Resolve
            /// does its work at most once.
            /// </summary>
            private static bool _skip;

            static EsriAssembliesResolver()
            {
                Process currentProcess = Process.GetCurrentProcess();
                string currentProcessName = currentProcess.ProcessName;

                // skip setup if current process is esri app
                if (new string[]
                    {
                        "ArcMap", "ArcScene", "ArcGlobe", "ArcCatalog"
                    }.Any(name => name.StartsWith(currentProcessName, StringComparison.OrdinalIgnoreCase)))
                {
                    // Reached when one of the four names begins with the process name, case
                    // ignored (e.g. 'ArcMap' or 'arccatalog'). Such processes get no log setup and
                    // no handler, and Resolve returns at once.
                    _skip = true;
                    return;
                }

                // The logger is assigned before the appender setup, so it exists even if that
                // setup fails below.
                _log = LogManager.GetLogger(typeof(EsriAssembliesResolver));
                _versionRegex = new Regex(@"Version=(?<version>\d+\.\d+\.\d+\.\d+)", RegexOptions.IgnoreCase);

                try
                {
                    // Header written at the top of each log file: product name and assembly
                    // version, OS with bitness, and process name with bitness taken from pointer
                    // size (8 bytes gives 64).
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.AppendFormat("{0} {1}", IxdaVanductName.Value,
                                               Assembly.GetExecutingAssembly().GetName().Version).AppendLine();
                    stringBuilder.AppendFormat("Operating System: {0} ({1} bit)", Environment.OSVersion,
                                               Environment.Is64BitOperatingSystem ? 64 : 32).AppendLine();
                    stringBuilder.AppendFormat("Process name: {0} ({1} bit)", currentProcessName, IntPtr.Size*8).
                        AppendLine();
                    stringBuilder.AppendLine();

                    PatternLayout layout = new PatternLayout
                        {
                            Header = stringBuilder.ToString(),
                            ConversionPattern = "%date{yyyy-dd-MM HH:mm:ss} [%thread] %-5level - %message%newline%exception"
                        };
                    // log4net applies the layout's properties only after ActivateOptions, so this
                    // must follow the initializer.
                    layout.ActivateOptions();

                    string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                              "SoldeVik", "IxdaVan", "Logs");
                    // The process id in the base name gives concurrent processes separate files
                    // under the roaming application data folder.
                    string fileName = "EsriAssemblyResolver_" + currentProcess.Id;


                    // Rolls by date and by size. Each day's file gets the date suffix ending in
                    // .log, a file rolls past 5 MB (5*1024*1024 bytes) keeping up to 10 backups,
                    // and MinimalLock holds the file only while writing.
                    RollingFileAppender appender = new RollingFileAppender
                        {
                            AppendToFile = true,
                            DatePattern = "_yyyyMMdd.'log'",
                            File = Path.Combine(dir, fileName),
                            ImmediateFlush = true,
                            Layout = layout,
                            LockingModel = new FileAppender.MinimalLock(),
                            MaxFileSize = 5*1024*1024,
                            MaxSizeRollBackups = 10,
                            Name = "XTPro_EsriAssemblyResolverLog",
                            RollingStyle = RollingFileAppender.RollingMode.Composite,
                            StaticLogFileName = false
                        };
                    appender.ActivateOptions();

                    // Attaches the appender to the log4net root, so other loggers in the process
                    // also write to this file.
                    BasicConfigurator.Configure(appender);
                }
                catch (Exception ex)
                {
                    // A failure here is only traced and startup continues, so later log calls may
                    // have no working appender.
                    Trace.TraceError("{0}:Failed to configure Esri assembly resolver{1}{2}", IxdaVanductName.Value, Environment.NewLine, ex.Message);
                }


                _log.InfoFormat("Attempt to retrieve Esri interop assembly version.");
                try
                {
                    Version version;

                    // Binding redirects in ArcMap.exe.config are tried first; the ArcMap.exe file
                    // version is the fallback.
                    if (TryGetVersionFromConfig(out version))
                    {
                        _currentArcGISVersion = version;
                    }
                    else
                    {
                        _currentArcGISVersion = GetArcMapExeFileVersion();
                    }

                    _log.InfoFormat("Esri interop assembly version: {0}",
                        _currentArcGISVersion != null ? _currentArcGISVersion.ToString() : "none");
                }
                catch (Exception ex)
                {
                    // Any exception from either lookup lands here and leaves the version null, so
                    // Resolve registers no handler.
                    Trace.TraceError("{0}:Failed to retrieve Esri interop assembly version{1}{2}", IxdaVanductName.Value, Environment.NewLine, ex.Message);
                    _log.Error("Failed to retrieve Esri interop assembly version:" + Environment.NewLine, ex);
                }
            }

            public static void Resolve()
            {
                // Returns without hooking when skipped, when no version was found, or when the
                // version came out as 0.0.
                if (_skip || _currentArcGISVersion == null || (_currentArcGISVersion.Major == 0 && _currentArcGISVersion.Minor == 0))
                {
                    return;
                }

                _skip = true;

                AppDomain currentAppDomain = AppDomain.CurrentDomain;
                // Removing before adding keeps at most one subscription of the handler.
                currentAppDomain.AssemblyResolve -= HandleAssemblyResolve;
                currentAppDomain.AssemblyResolve += HandleAssemblyResolve;
            }


            /// <summary>
            /// The runtime calls this when a load by name fails; returning null leaves that failure
            /// in place. Only names starting with ESRI.ArcGIS. or DocumentFormat.OpenXml are acted
            /// on.
            /// </summary>
            private static Assembly HandleAssemblyResolve(object sender, ResolveEventArgs args)
            {
                string assemblyFullName = args.Name;

                _log.InfoFormat("Test: Attempt to resolve: '{0}'", assemblyFullName);

                // if Esri assembly requested
                if (assemblyFullName.StartsWith("ESRI.ArcGIS.", StringComparison.OrdinalIgnoreCase))
                {
                    _log.InfoFormat("Attempt to resolve Esri interop assembly '{0}'", assemblyFullName);

                    // If the name has no Version part, the match value is empty and Version.Parse
                    // throws. That exception is caught and logged below, and the method ends with
                    // null.
                    try
                    {
                        // get version from assembly name
                        Version sourceVersion = Version.Parse(_versionRegex.Match(assemblyFullName).Groups["version"].Value);

                        // if target ArcGIS version differs from version of ESRI assembly built with
                        if (_currentArcGISVersion != sourceVersion)
                        {
                            // replace source version to ArcGIS installed version
                            assemblyFullName = _versionRegex.Replace(
                                assemblyFullName,
                                "Version=" + _currentArcGISVersion);

                            _log.InfoFormat("Attempt to resolve Esri interop assembly using ArcGIS current version: '{0}'", assemblyFullName);

                            // If this load fails it raises AssemblyResolve again with the
                            // rewritten name. That request's version equals the installed one, so
                            // the nested call returns null instead of recursing, and the resulting
                            // exception is logged below.
                            Assembly resolvedAssembly = Assembly.Load(new AssemblyName(assemblyFullName));

                            if (resolvedAssembly != null)
                                _log.InfoFormat("Resolved: '{0}'", resolvedAssembly.FullName);

                            return resolvedAssembly;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Unable to resolve Esri interop assembly:" + Environment.NewLine, ex);
                    }
                }

                // Reached for non-Esri names, and after an Esri attempt that did not return.
                if (assemblyFullName.StartsWith("DocumentFormat.OpenXml", StringComparison.OrdinalIgnoreCase))
                {
                    _log.InfoFormat("Attempt to resolve DocumentFormat.OpenXml assembly '{0}'", assemblyFullName);
                    try
                    {
                        // first, try to find dll in the same folder as IxdaVan main dll
                        string soldevikPath = typeof(SoldeVikGPFunctionFactory).Assembly.Location;
                        // GetAssemblyName reads the identity of the DLL beside this assembly, and
                        // that identity is loaded whatever version was requested. With an empty
                        // location, the bare file name is used as a relative path.
                        Assembly resultAssembly =
                            Assembly.Load(
                                AssemblyName.GetAssemblyName(Path.Combine(
                                    !string.IsNullOrEmpty(soldevikPath) ? Path.GetDirectoryName(soldevikPath) : @"",
                                    "DocumentFormat.OpenXml.dll")));

                        if (resultAssembly != null)
                        {
                            _log.InfoFormat("Resolved: '{0}'", resultAssembly.FullName);
                            return resultAssembly;
                        }

                        // Compared with the version parsed from the request. When they differ, the
                        // name is rewritten to this version and loaded; when they match, the
                        // method falls through to null.
                        string officeApiAssemblyVersion = "2.5.5631.0";

                        // If the version we ship is not the one the assembly is trying to load,
                        // try loading the one we ship.

                        Version currentAssemblyVersion = new Version(officeApiAssemblyVersion);
                        Version sourceAssemblyVersion = Version.Parse(_versionRegex.Match(assemblyFullName).Groups["version"].Value);

                        if (currentAssemblyVersion != sourceAssemblyVersion)
                        {
                            assemblyFullName = _versionRegex.Replace(
                                assemblyFullName,
                                "Version=" + currentAssemblyVersion);

                            _log.InfoFormat("Attempt to resolve DocumentFormat.OpenXml assembly current version: '{0}'", assemblyFullName);

                            resultAssembly = Assembly.Load(new AssemblyName(assemblyFullName));

                            if (resultAssembly != null)
                                _log.InfoFormat("Resolved: '{0}'", resultAssembly.FullName);

                            return resultAssembly;
                        }

                    }
                    catch (Exception ex)
                    {
                        _log.Error("Unable to resolve DocumentFormat.OpenXml assembly:" + Environment.NewLine, ex);
                    }
                }
                // Reached for other names, for Esri names already at the installed version, and
                // after any caught failure.
                return null;
            }

            /// <summary>
            /// Reads the 32-bit registry view. RealVersion under SOFTWARE\ESRI\ArcGIS (e.g.
            /// '10.8.1') selects the key SOFTWARE\ESRI\Desktop10.8, whose Version value is parsed
            /// and cut to Major.Minor.0.0. A missing key or an unparsable value gives null.
            /// </summary>
            private static Version GetEsriAssemblyVersion()
            {
                using (RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey key = root.OpenSubKey(@"SOFTWARE\ESRI\ArcGIS"))
                {
                    if (key != null)
                    {
                        // if ArcGIS full support version is installed
                        string esriVersion = Convert.ToString(key.GetValue("RealVersion"),
                                                              CultureInfo.InvariantCulture);
                        Version version;

                        if (!string.IsNullOrEmpty(esriVersion) && Version.TryParse(esriVersion, out version))
                        {
                            // ToString(2) keeps two components, so 10.8.1 gives 'Desktop10.8'.
                            using (RegistryKey key1 = root.OpenSubKey(@"SOFTWARE\ESRI\Desktop" + version.ToString(2)))
                            {
                                if (key1 != null)
                                {
                                    esriVersion = Convert.ToString(key1.GetValue("Version"),
                                                                   CultureInfo.InvariantCulture);

                                    if (!string.IsNullOrEmpty(esriVersion) && Version.TryParse(esriVersion, out version))
                                    {
                                        // normalize version
                                        return new Version(version.Major, version.Minor, 0, 0);
                                    }
                                }
                            }
                        }
                    }
                }

                return null;
            }

            /// <summary>
            /// Builds InstallDir\bin\ArcMap.exe from the Desktop key matching the registry version.
            /// Returns null when that key or its InstallDir value is missing or empty.
            /// </summary>
            private static string GetArcMapExeFullPath()
            {
                Version esriVersion = GetEsriAssemblyVersion();
                string esriVersionString = string.Format("{0}.{1}", esriVersion.Major, esriVersion.Minor);

                using (RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey arcMapKey = root.OpenSubKey(@"SOFTWARE\ESRI\Desktop" + esriVersionString))
                {
                    if (arcMapKey != null)
                    {
                        string esriInstallDir = Convert.ToString(arcMapKey.GetValue("InstallDir"), CultureInfo.InvariantCulture);

                        if (!string.IsNullOrEmpty(esriInstallDir))
                        {
                            return Path.Combine(esriInstallDir, "bin", "ArcMap.exe");
                        }
                    }
                }

                return null;
            }

            private static Version GetArcMapExeFileVersion()
            {
                try
                {
                    _log.Info("Searching ArcMap.exe file.");
                    // Any exception here, including one from the path lookup or a missing file, is
                    // logged below and gives null.
                    FileVersionInfo arcMapInfo = FileVersionInfo.GetVersionInfo(GetArcMapExeFullPath());
                    string fileVersion = arcMapInfo.FileVersion;
                    Version temp;

                    // if file version isn't null  
                    // and file's version string corresponds with dotted-number mask (like 10.4.1.5640)
                    if (!string.IsNullOrEmpty(fileVersion) && Version.TryParse(fileVersion, out temp))
                    {
                        // Example: a file version of '10.8.1.1234' becomes 10.8.0.0.
                        return new Version(temp.Major, temp.Minor, 0, 0); // normalized version
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("Failed to get file version from ArcMap.exe", ex);
                }

                return null;
            }

            /// <summary>
            /// Returns true with a normalized version when ArcMap.exe.config redirects one of three
            /// Esri assemblies; otherwise returns false with version null.
            /// </summary>
            private static bool TryGetVersionFromConfig(out Version version)
            {
                version = null;

                // Exceptions from the path lookup are raised before the try below, so they reach
                // the static constructor's catch.
                string path = GetArcMapExeFullPath();
                if (string.IsNullOrWhiteSpace(path))
                    return false;

                // The config file sits next to the executable with '.config' appended, i.e.
                // ArcMap.exe.config.
                string configPath = path + ".config";

                try
                {
                    _log.Info("Trying get version from ArcMap.exe.config.");

                    // The reader is used only to supply a name table for the namespace manager;
                    // the document itself is loaded separately.
                    XmlNameTable nameTable = XmlReader.Create(configPath).NameTable;
                    XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(nameTable);

                    // assemblyBinding and its children live in this namespace, so XPath must use
                    // the 'x' prefix for them while 'runtime' stays unprefixed.
                    xmlnsManager.AddNamespace("x", "urn:schemas-microsoft-com:asm.v1");

                    XmlDocument configDocument = new XmlDocument();
                    // With no resolver set, external DTDs or entities referenced by the file are
                    // not fetched during Load.
                    configDocument.XmlResolver = null;
                    configDocument.Load(configPath);

                    if (configDocument.DocumentElement == null)
                        return false;


                    // The null-conditional access yields null when there is no runtime element,
                    // which the next check handles.
                    XmlNodeList nodes = configDocument.DocumentElement.SelectSingleNode("runtime")?.SelectNodes("x:assemblyBinding", xmlnsManager);

                    if (nodes == null)
                        return false;

                    // choose data from assemblyBinding nodes
                    var dataSource = nodes.OfType<XmlNode>().Select(
                        node =>
                        {
                            // Each assemblyBinding contributes at most one (name, newVersion)
                            // pair, taken from its first dependentAssembly. Entries lacking an
                            // identity, a redirect or either attribute, and entries that throw,
                            // become null and are filtered out.
                            try
                            {
                                XmlNode dependentAssembly = node.SelectSingleNode("x:dependentAssembly", xmlnsManager);
                                XmlNode identityNode = dependentAssembly?.SelectSingleNode("x:assemblyIdentity", xmlnsManager);
                                XmlNode bindingNode = dependentAssembly?.SelectSingleNode("x:bindingRedirect",
                                                                                          xmlnsManager);

                                if (identityNode == null || bindingNode == null)
                                    return null;

                                if (identityNode.Attributes == null || bindingNode.Attributes == null)
                                    return null;

                                string assemblyName = identityNode.Attributes["name"]?.Value;
                                string newVersion = bindingNode.Attributes["newVersion"]?.Value;

                                if (string.IsNullOrWhiteSpace(assemblyName) || string.IsNullOrWhiteSpace(newVersion))
                                    return null;

                                return new Tuple<string, string>(assemblyName, newVersion);
                            }
                            catch (Exception)
                            {
                                return null;
                            }
                        }).Where(x => x != null).ToArray();

                    // Takes the first pair in document order that names Geoprocessing, System or
                    // GeoDatabase, case ignored; none of the three is preferred over the others.
                    string bindedVersionString =
                        dataSource.Where(x => string.Equals(x.Item1, "ESRI.ArcGIS.Geoprocessing", StringComparison.OrdinalIgnoreCase) || string.Equals(x.Item1, "ESRI.ArcGIS.System", StringComparison.OrdinalIgnoreCase) || string.Equals(x.Item1, "ESRI.ArcGIS.GeoDatabase", StringComparison.OrdinalIgnoreCase))
                            .Select(x => x.Item2).FirstOrDefault();

                    // TryParse leaves version null on failure, so a false return also hands back
                    // null.
                    if (!string.IsNullOrEmpty(bindedVersionString) && Version.TryParse(bindedVersionString, out version))
                    {
                        version = new Version(version.Major, version.Minor, 0, 0); // normalized version
                        _log.Info(string.Format("ESRI assembly version  - {0}", version));
                        return true;
                    }
                }
                catch (Exception e)
                {
                    _log.Error("Failed to get ESRI assembly version from ArcMap.exe.config", e);
                }

                return false;
            }
        }
        
        /// <summary>
        /// Sends Telemetry data.
        /// </summary>
        /// <param name="json">The json object as a string.</param>
        /// <returns></returns>
        private bool SendTelemetryData(string json)
        {
            try
            {
                // Creates the COM class registered under the CLSID constant and forwards the JSON.
                // The result is the sender's own result, or false when the object is null or any
                // step throws.
                Type psType = Type.GetTypeFromCLSID(new Guid(SoldeVik.Common.Constants.Tools.WCFInterProcessFunctionsClassId));
                IStatisticsSender2 service = (IStatisticsSender2)Activator.CreateInstance(psType);

                if (service != null)
                {
                    return service.SendStatistics(json);
                }
                
                Logging.Logger.Info("Service == null in SendMessageToGovMeta()");
            }
            catch (Exception ex)
            {
                Logging.Logger.Error(ex, "Failed to send statistics.");
            }
            return false;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public SoldeVikGPFunctionFactory()
        {
            try
            {
                // A failure in localization, statistics setup or the license callback setup is
                // logged below and construction continues.
                LocalizationManager locManager = new LocalizationManager();
                locManager.Run();

                StatisticsModule.Instance.Initialize();
                StatisticsModule.Instance.SetEnvironment(EnvironmentReports.SystemReport.OperatingSystem, EnvironmentReports.ArcGisReport.ProductVersion);
                // Evaluated by the statistics module when it asks. Returns true for trial, demo,
                // or licenses without paid tools, and also when reading the license throws.
                StatisticsModule.Instance.SendStatisticsAnyway =
                    () =>
                    {
                        bool temp = false;

                        try
                        {
                            License xtProtimelicense = License.TimeLimitedLicense;
                            if (xtProtimelicense.Trial || xtProtimelicense.Demo || !xtProtimelicense.PaidToolsAllowed)
                            {
                                temp = true;
                            }
                        }
                        catch
                        {
                            temp = true;
                        }
                        return temp;
                    };

            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, Resources.Error_SoldeVikGPFunctionFactory_Initializer_LicenseHasFailed);
            }

            // These two assignments sit outside the try, so they run even when the block above
            // failed. The module is a shared instance, so each new factory overwrites them.
            StatisticsModule.Instance.SendStatisticsFunc = SendTelemetryData;

            // The lambda reads the participation setting at each call rather than once here.
            StatisticsModule.Instance.StatisticsSendEnabled = () => Configs.Instance.Behavior.Statistics.ParticipateInQualityImprovementProgram;
        }

        #region COM Registration Function(s)

        /// <summary>
        /// Register of <see cref="SoldeVikGPFunctionFactory"/>
        /// </summary>
        /// <param name="regKey"></param>
        /// <remarks>Adds entry to the geoprocessing GPFunctionFactories category.</remarks>
        [ComRegisterFunction, ComVisible(false)]
        private static void RegisterFunction(string regKey)
        {
            // Runs when the assembly is registered for COM; regKey is this class's registry key
            // path, passed on unchanged.
            GPFunctionFactories.Register(regKey);
        }

        /// <summary>
        /// Unregister of <see cref="SoldeVikGPFunctionFactory"/>
        /// </summary>
        /// <param name="regKey"></param>
        /// <remarks>Removes entry from the geoprocessing GPFunctionFactories category.</remarks>
        [ComUnregisterFunction, ComVisible(false)]
        private static void UnregisterFunction(string regKey)
        {
            GPFunctionFactories.Unregister(regKey);
        }


        #endregion

        #region IAoGPFunctionFactory Members

        /// <summary>
        /// Alias of the function factory.
        /// </summary>
        public string Alias
        {
            get { return Resources.SoldeVikGPFunctionFactory_Alias; }
        }

        /// <summary>
        /// Name of the function factory.
        /// </summary>
        public string Name
        {
            get { return Resources.SecondaryText; }
        }

        /// <summary>
        /// CLSID of the function factory.
        /// </summary>
        public IAoUID CLSID
        {
            get
            {
                IAoUID uid = new UIDClass();
                // Uses the class's Guid attribute in braces form, e.g.
                // {BC8FC068-2986-40BB-8A2E-7AA83C673FE3}.
                uid.Value = GetType().GUID.ToString("B");
                return uid;
            }
        }

        /// <summary>
        /// Return a function object corresponding with the fuction name. 
        /// </summary>
        /// <param name="name">The local name of the function.</param>
        /// <returns>The requested function.</returns>
        public IAoGPFunction GetFunction(string name)
        {
            // Lookup goes to the shared FunctionManager, which receives this factory along with
            // the name.
            return FunctionManager.Instance.GetFunction(name, this);
        }

        /// <summary>
        /// Return a list of environment parameters used in geoprocessing scripts.
        /// </summary>
        /// <returns>A list of environments.</returns>
        public IEnvironmentProvider GetFunctionEnvironments()
        {
            // Builds a new list on each call holding two string environments in the same category,
            // each with a new GPString value.
            IEnvironmentProvider envs = (IEnvironmentProvider)new EnumGPEnvironmentClass();

            IAoGPEnvironment portEnv = new GPEnvironmentClass();
            portEnv.Category = Resources.Category_DevelopmentEnvironment;
            portEnv.Name = Resources.Tool_WorkingDirectory;
            portEnv.DisplayName = Resources.Environment_WorkingDirectory_Display;
            portEnv.DataType = new GPStringType();
            portEnv.Value = (IParameterValue)new GPString();
            ((IComItemList)envs).Add(portEnv);
            
            IAoGPEnvironment dataPortEnv = new GPEnvironmentClass();
            dataPortEnv.Category = Resources.Category_DevelopmentEnvironment;
            dataPortEnv.Name = Resources.Tool_MapoptionsFile;
            dataPortEnv.DisplayName = Resources.Environment_MapoptionsFile_Display;
            dataPortEnv.DataType = new GPStringType();
            dataPortEnv.Value = (IParameterValue)new GPString();
            ((IComItemList)envs).Add(dataPortEnv);

            return envs;
        }

        /// <summary>
        /// Return a function name object for the requested object. 
        /// </summary>
        /// <param name="name">The local name of the function.</param>
        /// <returns>A function name.</returns>
        public IAoGPName GetFunctionName(string name)
        {
            // Same delegation as GetFunction, passing this factory with the name.
            return FunctionManager.Instance.GetFunctionName(name, this);
        }

        /// <summary>
        /// Return a list of function names that can be produced by this factory. 
        /// </summary>
        /// <returns>A list of function names.</returns>
        public INameProvider GetFunctionNames()
        {
            // Enumeration is delegated likewise, with this factory passed in.
            return FunctionManager.Instance.GetFunctionNames(this);
        }
 
        #endregion
    }
}
