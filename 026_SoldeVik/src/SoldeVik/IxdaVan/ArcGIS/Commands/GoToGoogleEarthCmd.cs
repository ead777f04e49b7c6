/*
 * Opens the centre of the current ArcMap view in Google Earth. The command builds a
 * GoToActiveViewProvider from the ArcMap document when it is created, and Enabled and DoExecute
 * both read the view and its extent through that provider. On execution, the view's extent is
 * reduced to a centre point and a range. These are written as a small KML LookAt file in the temp
 * folder, and the Google Earth executable is started with that file as its argument. The
 * executable path is looked up once through a chain of file-system and registry probes, then
 * cached in a static field shared by every instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using Microsoft.Win32;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.GoTo;
using SoldeVik.IxdaVan.UI.Images;
using IxdaVan;


namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ComVisible(true)]
    [Guid("1c925610-30be-4709-8f25-2b7f4a422f54")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.GoToGoogleEarthCmd")]
    public sealed partial class GoToGoogleEarthCmd : SoldeVikPaidCommand
    {
        #region - Constructors

        /// <summary>
        /// Public command key; the constructor assigns the same literal to _name, which also
        /// selects the bitmap from ImageManager.
        /// </summary>
        public const string _NAME = "GoToGoogleEarth";

        /// <summary>
        /// Set only in OnCreate, and only when the host document is an IMxDocument; while it is
        /// null the command stays disabled and DoExecute does nothing.
        /// </summary>
        private GoToActiveViewProvider _viewProvider;

        /// <summary>
        /// Static, so a path resolved by one instance is reused by all instances for the life of
        /// the process; DoExecute re-resolves it when it is empty or the file has since
        /// disappeared.
        /// </summary>
        private static string _googleEarthExe;

        public GoToGoogleEarthCmd()
        {
            _name = "GoToGoogleEarth";
            _caption = BriteTra.Resources.Resource.GoToGoogleEarthCmd_Caption;
            _message = BriteTra.Resources.Resource.GoToGoogleEarthCmd_Message;
            _toolTip = BriteTra.Resources.Resource.GoToGoogleEarthCmd_Tooltip;
            _bitmap = ImageManager.GetBitmap(_name);
            this.VideoId = "DUVmA3o1fO4";
        }

        #endregion

        #region - ICommand Specific -

        public override bool Enabled
        {
            get
            {
                // The host polls this; it reports disabled until OnCreate has built a provider and
                // the current view has a non-null extent.
                if (_viewProvider == null 
                    || _viewProvider.View == null 
                    || _viewProvider.View.Extent == null)
                {
                    return false;
                }

                return true;
            }
        }

        protected override void OnCreate()
        {
            // A document of any other type leaves _viewProvider null, which keeps the command
            // permanently disabled.
            var doc = Document as IMxDocument;

            if (doc != null)
            {
                _viewProvider = new GoToActiveViewProvider(doc);
            }
        }
        #endregion

        protected override void DoExecute()
        {
            #region - Validation of the _viewProvider -
            // These checks repeat the ones in Enabled, so a direct call to execute with no view or
            // extent returns silently instead of failing later.
            if (_viewProvider == null)
            {
                return;
            }

            var view = _viewProvider.View;

            if (view == null)
            {
                // No message
                return;
            }

            var env = view.Extent;

            if (env == null)
            {
                // No message
                return;
            }

            // A cached path is kept only while the file still exists; otherwise the full lookup
            // chain runs again on this execution.
            if (string.IsNullOrEmpty(_googleEarthExe) || !File.Exists(_googleEarthExe))
            {
                _googleEarthExe = FindGoogleEarthPath();
            }

            // FindGoogleEarthPath returns null when every probe fails, so the user is warned and
            // nothing is written or launched.
            if (string.IsNullOrEmpty(_googleEarthExe))
            {
                MessageBox.Show(Owner, BriteTra.Resources.Resource.GoToGoogleEarthCmd_GoogleEarthNotFound,
                    BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            #endregion

            #region - Get extents -

            double xMin, yMin, xMax, yMax;
            // The four bounds come back through out parameters, and the centre is their midpoint;
            // for example, xMin 10 and xMax 12 give centerX 11.
            MapScale.QueryWgs84Coords(env, out xMin, out yMin, out xMax, out yMax);

            double centerX = (xMin + xMax) / 2.0;
            double centerY = (yMin + yMax) / 2.0;

            // The value from ComputeScalePercent is written unchanged as the LookAt range element.
            double range = MapScale.ComputeScalePercent(view);

            #endregion

            // Write to temp file
            string temporaryFile = Path.Combine(Path.GetTempPath(), KML_NAME);
            // The file name comes from KML_NAME, so every run writes to the same temp path and
            // replaces the previous file.
            Logger.Info("Writing temporary KML file '" + temporaryFile + "'");
            WriteTmpLatLonAltBox(temporaryFile, centerX, centerY, range);

            Logger.Info("Using Google Earth executable '" + _googleEarthExe + "'...");
            Logger.Info("Launching Google Earth with KML '" + temporaryFile + "'...");
            Logger.Info("Starting Google Earth process...");
            // The KML path is wrapped in quotes so a temp folder containing spaces still reaches
            // the executable as one argument; the call does not wait for the process.
            Process.Start(
                new ProcessStartInfo(_googleEarthExe, "\"" + temporaryFile + "\"")
                {
                    Verb = "open",
                    UseShellExecute = true
                }
                );

        }

        #region - Private Methods -

        /// <summary>
        /// Acquires the installation path of Google Earth's program executable
        /// </summary>
        /// <param name="path">Contains the Google Earth (googleearth.exe) path returned by this method, empty if not found</param>
        /// <returns>true if the path for the Google Earth executable was found; false if not found</returns>
        private static bool FindGoogleEarthFromAppPaths(out string path)
        {
            // Used only in the log text; the probe below checks a fixed install location rather
            // than reading any registry entry.
            const string leaf = "\"googleearth.exe\"";
            Logger.Info("Acquiring Google Earth path from App Paths for '" + leaf + "'...");

            path = string.Empty;

            // Environment expansion or File.Exists problems are caught and logged, so this probe
            // can only return false, never throw.
            try
            {
                // Path aborbed into %ProgramFiles(x86)%\Google\Google Earth\client\googleearth.exe 
                string path0 =
                    Path.Combine(
                        Environment.ExpandEnvironmentVariables(@"%ProgramFiles(x86)%"),
                        "Google\\Google Earth\\client\\googleearth.exe");

                // Success means the exact file exists under the expanded %ProgramFiles(x86)%
                // folder; on failure path stays empty.
                if (File.Exists(path0))
                {
                    Logger.Info("Confirmed exe at path '" + path0 + "'");
                    path = path0;
                    return true;
                }

                Logger.Info("Google Earth not found at path '" + path0 + "'");
            }
            catch (Exception e)
            {
                // We can't really do anything about an exception here, so we'll just write out to the log
                Logger.Error(e, "Exception while finding googleearth.exe!");
            }

            Logger.Info("Google Earth path not found from App Paths!");
            return false;
        }

        private static bool FindGoogleEarthFromAppPaths32(out string path)
        {
            const string leaf = "\"googleearth.exe\"";
            Logger.Info("Acquiring Google Earth path from App Paths for '" + leaf + "'...");

            path = string.Empty;

            // Same fixed client path as the previous probe, but under %ProgramFiles%, which
            // FindGoogleEarthPath tries second.
            try
            {
                // Path aborbed into %ProgramFiles%\Google\Google Earth\client\googleearth.exe
                string path1 =
                    Path.Combine(
                        Environment.ExpandEnvironmentVariables(@"%ProgramFiles%"),
                        "Google\\Google Earth\\client\\googleearth.exe");
                if (File.Exists(path1))
                {
                    Logger.Info("Confirmed exe at path '" + path1 + "'");
                    path = path1;
                    return true;
                }

                Logger.Info("Google Earth not found at path '" + path1 + "'");
            }
            catch (Exception e)
            {
                // We can't really do anything about an exception here, so we'll just write out to the log
                Logger.Error(e, "Exception while finding googleearth.exe!");
            }

            Logger.Info("Google Earth path not found from App Paths!");
            return false;
        }

        private static bool FindGoogleEarthFromRegistry(out string path)
        {
            Logger.Info("Acquiring Google Earth path from Registry...");

            // Unlike the other probes, this one leaves path null rather than empty when it fails.
            path = null;

            try
            {
                string subKey = null;

                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"kmlfile\Shell\Open\Command", false))
                {
                    if (key != null)
                    {
                        // Convert.ToString turns a missing default value into an empty string,
                        // which the check below treats as not found.
                        subKey = Convert.ToString(key.GetValue(null));
                    }
                }

                if (!string.IsNullOrEmpty(subKey))
                {
                    Logger.Info("Key for verb '" + subKey + "' found in Registry");

                    // The default value read above is used as an application name under
                    // HKCR\Applications, and that application's open-command default value is
                    // taken as the executable path.
                    using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"Applications\" + subKey + @"\shell\open\command", false))
                    {
                        if (key != null)
                        {
                            string exePath = Convert.ToString(key.GetValue(null));

                            // File.Exists needs a bare path here, so a command line with quotes or
                            // arguments fails the check and the probe returns false.
                            if (File.Exists(exePath))
                            {
                                Logger.Info("Confirmed exe at path '" + exePath + "'");
                                path = exePath;
                                return true;
                            }

                            Logger.Info("Google Earth not found at path '" + exePath + "'");
                        }
                    }
                }
                else
                {
                    Logger.Info("Key for verb '" + subKey + "' not found!");
                }
            }
            catch (Exception e)
            {
                // We can't really do anything about an exception here, so we'll just write out to the log
                Logger.Error(e, "Exception while finding googleearth.exe!");
            }

            Logger.Info("Google Earth path not found from Registry!");
            return false;
        }

        private static bool FindGoogleEarthFromAppAssociation(out string path)
        {
            string subKey = null;
            int index = default(int);
            bool success = default(bool);

            const string search = "googleearth.exe";

            Logger.Info("Acquiring Google Earth path from Application Association...");

            path = string.Empty;

            try
            {
                // The default value of .kml\OpenWithProgids is parsed as if it were a command line
                // that names the executable.
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@".kml\OpenWithProgids", false))
                {
                    if (key != null)
                    {
                        Logger.Info("Potential kmlfile Open command exists!");

                        subKey = Convert.ToString(key.GetValue(null));

                        // IndexOf here is case-sensitive, so only the lower-case name is matched;
                        // if it is absent the string is left untrimmed.
                        index = subKey.IndexOf(search);

                        if (index >= 0)
                        {
                            // This cuts off everything after the executable name. For example,
                            // "\"C:\\Google\\googleearth.exe\" \"%1\"" becomes
                            // "\"C:\\Google\\googleearth.exe", and the leading quote is stripped
                            // below.
                            subKey = subKey.Substring(0, index + search.Length);
                        }

                        // An empty value makes this index throw, which the catch logs before the
                        // probe returns false; an unquoted value skips the existence check and
                        // also ends in false.
                        if (subKey[0] == '\"')
                        {
                            subKey = subKey.Substring(1);

                            if (File.Exists(subKey))
                            {
                                Logger.Info("Confirmed exe at path '" + subKey + "'");
                                path = subKey;
                                success = true;
                                return success;
                            }

                            Logger.Info("Google Earth not found at path '" + subKey + "'");
                        }
                    }
                    else
                    {
                        Logger.Info("Potential kmlfile Open command does NOT exist!");
                    }
                }
            }
            catch (Exception e)
            {
                // We can't really do anything about an exception here, so we'll just write out to the log
                Logger.Error(e, "Exception while finding googleearth.exe!");
            }

            Logger.Info("Google Earth path not found from Application Association!");

            return false;
        }

        private static bool FindGoogleEarthFromFtpOpenAssociation(out string path)
        {
            string subKey = null;
            int index = default(int);
            bool success = default(bool);

            const string search = "googleearth.exe";

            Logger.Info("Acquiring Google Earth path from Application Open Association/ftp...");

            path = string.Empty;

            try
            {
                // This reads the same key and applies the same parsing as
                // FindGoogleEarthFromAppAssociation, so it can only succeed where that probe has
                // already succeeded.
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@".kml\OpenWithProgids", false))
                {
                    if (key != null)
                    {
                        Logger.Info("Potential kmlfile Open command exists!");

                        subKey = Convert.ToString(key.GetValue(null));

                        index = subKey.IndexOf(search);

                        if (index >= 0)
                        {
                            subKey = subKey.Substring(0, index + search.Length);
                        }

                        if (subKey[0] == '\"')
                        {
                            subKey = subKey.Substring(1);

                            if (File.Exists(subKey))
                            {
                                Logger.Info("Confirmed exe at path '" + subKey + "'");
                                path = subKey;
                                success = true;
                                return success;
                            }

                            Logger.Info("Google Earth not found at path '" + subKey + "'");
                        }
                    }
                    else
                    {
                        Logger.Info("Potential kmlfile Open command does NOT exist!");
                    }
                }
            }
            catch (Exception e)
            {
                // We can't really do anything about an exception here, so we'll just write out to the log
                Logger.Error(e, "Exception while finding googleearth.exe!");
            }

            Logger.Info("Google Earth path not found from Application Association!");

            return false;
        }

        /// <summary>
        /// The probes run in a fixed order and the first one that confirms an existing file wins:
        /// the %ProgramFiles(x86)% path, then the %ProgramFiles% path, then the kmlfile registry
        /// chain, then the two .kml association probes.
        /// </summary>
        private static string FindGoogleEarthPath()
        {
            // Each probe already catches its own exceptions; this outer catch makes sure the
            // caller always gets either a path or null.
            try
            {
                string path = null;

                if (FindGoogleEarthFromAppPaths(out path)) 
                    return path;

                if (FindGoogleEarthFromAppPaths32(out path)) 
                    return path;

                if (FindGoogleEarthFromRegistry(out path)) 
                    return path;

                if (FindGoogleEarthFromAppAssociation(out path)) 
                    return path;

                if (FindGoogleEarthFromFtpOpenAssociation(out path))
                    return path;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error locating Google Earth executable!");
            }

            // Reached when every probe returns false; a null result makes DoExecute show the
            // not-found warning.
            return null;
        }

        private static void WriteTmpLatLonAltBox(string tmpFile, double centerX, double centerY, double range)
        {
            // The file holds a kml root with a Document containing one LookAt, with no XML
            // namespace declared; the X centre is written as longitude and the Y centre as
            // latitude, each formatted through MapScale.FormatDouble.
            var overallDocument = new XDocument(
                new XElement("kml",
                    new XElement("Document",
                        new XElement("LookAt",
                            new XElement("longitude", MapScale.FormatDouble(centerX)),
                            new XElement("latitude", MapScale.FormatDouble(centerY)),
                            new XElement("range", MapScale.FormatDouble(range))
                            )
                        )
                    )
                );
            // XDocument.Save creates the file or overwrites an existing one at the same path, and
            // write errors propagate to DoExecute.
            overallDocument.Save(tmpFile, SaveOptions.None);
        }
        #endregion

    }
}
