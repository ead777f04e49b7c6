/*
 * Registers a COM-visible ArcMap command that hands the current map view to an external globe
 * viewer. It finds the viewer executable through the registry and converts the active view's
 * extent to WGS84. It then writes a small KML file with a LookAt at the extent's centre and asks
 * the shell to open that file with the viewer. OnCreate must run first, because Enabled and
 * DoExecute both do nothing until it sets up the view provider.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.Tools.GoTo;
using SoldeVik.IxdaVan.Logging;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using System;
using System.Xml.Linq;
using System.IO;
using Microsoft.Win32;
using BriteTra.Resources;
using Path = System.IO.Path;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [Guid("49C1F0C0-E930-4C21-9D48-46B2969C1615")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.GoToArcGISEarthCmd")]
    public sealed class GoToArcGISEarth : SoldeVikPaidCommand
    {
        public const string _NAME = "GoToArcGISEarth";
        /// <summary>
        /// This is set only in OnCreate, and only when the hosting document is an ArcMap document;
        /// otherwise it stays null.
        /// </summary>
        private GoToActiveViewProvider _activeViewProvider;

        public GoToArcGISEarth()
        {
            _name = "GoToArcGISEarth";
            _caption = Resource.GoToArcGISEarthCmd_Caption;
            _toolTip = Resource.GoToArcGISEarthCmd_Tooltip;
            _message = Resource.GoToArcGISEarthCmd_Message;
            _bitmap = ImageManager.GetBitmap(_name);
            VideoId = "";
        }

        public override bool Enabled
        {
            get
            {
                // Enabled needs a provider, an active view and an extent, the same three checks
                // that DoExecute repeats before doing any work.
                if (_activeViewProvider == null) return false;
                var view = _activeViewProvider.View;
                return view != null && view.Extent != null;
            }
        }

        protected override void OnCreate()
        {
            var mxd = Document as IMxDocument;
            if (mxd != null)
                _activeViewProvider = new GoToActiveViewProvider(mxd);
        }

        protected override void DoExecute()
        {
            if (_activeViewProvider == null) return;
            var activeView = _activeViewProvider.View;
            if (activeView == null) return;
            IEnvelope ext = activeView.Extent;
            if (ext == null) return;

            string gmExe = GetGoogleMapExePath();
            // A missing or nonexistent viewer path stops here with a warning box, and no file is
            // written.
            if (string.IsNullOrEmpty(gmExe))
            {
                MessageBox.Show(Owner, Resource.GoToArcGISEarthCmd_ArcGISEarthNotFound, 
                    Resource.IxdaVanName, 
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            double xMin, xMax, yMin, yMax;
            MapScale.QueryWgs84Coords(ext, out xMin, out yMin, out xMax, out yMax);

            // The file always has the same name in the temp folder, so each run overwrites the
            // previous one.
            string file = Path.Combine(Path.GetTempPath(), "soldevik.kml");
            double pCenterX = (xMin + xMax) / 2;
            double pCenterY = (yMin + yMax) / 2;
            // The altitude element gets whatever MapScale.ComputeScalePercent returns for the
            // view; no distance is computed here.
            double pCenterZ = MapScale.ComputeScalePercent(activeView);

            WriteMatchFile(file, pCenterX, pCenterY, pCenterZ);

            // The path is quoted so that a temp folder containing spaces reaches the viewer as a
            // single argument.
            Process.Start(new ProcessStartInfo(gmExe, "\"" + file + "\"")
                              {Verb = "open", UseShellExecute = true});
        }

        private static string GetGoogleMapExePath()
        {
            try
            {
                string navigateToAppPath = null;

                using (RegistryKey openSubKey = Registry.ClassesRoot.OpenSubKey("Google.EarthKML\\Shell\\Open\\Command", false))
                {
                    if (openSubKey != null)
                    {
                        navigateToAppPath = Convert.ToString(openSubKey.GetValue(null));

                        string ext = ".exe";
                        
                        // For a command such as "C:\App\viewer.exe" "%1", cutting just after the
                        // first .exe gives "C:\App\viewer.exe, and the next step drops the leading
                        // quote to leave C:\App\viewer.exe.
                        int extIndex = navigateToAppPath.IndexOf(ext);
                        if (extIndex >= 0)
                            navigateToAppPath = navigateToAppPath.Substring(0, extIndex + ext.Length);
                        
                        // An empty default value makes this index throw; the catch below logs the
                        // error and the method returns null.
                        if (navigateToAppPath[0] == '\"')
                            navigateToAppPath = navigateToAppPath.Substring(1);
                    }
                }

                // When the key is absent the path is still null, so File.Exists returns false and
                // the method falls through to return null.
                if (File.Exists(navigateToAppPath))
                    return navigateToAppPath;

            }
            catch (Exception e)
            {
                Logger.Error(e, "Could not retrieve google map exec path");
            }
            return null;
        }

        private static void WriteMatchFile(string file, double pCenterX, double pCenterY, double pCenterZ)
        {
            // The document holds a kml root with one Document containing a LookAt, whose
            // longitude, latitude and altitude are text formatted by MapScale.FormatDouble.
            var doc = new XDocument(
                new XElement("kml",
                             new XElement("Document",
                                          new XElement("LookAt", new object[]
                                                                     {
                                                                         new XElement("longitude", MapScale.FormatDouble(pCenterX)),
                                                                         new XElement("latitude", MapScale.FormatDouble(pCenterY)),
                                                                         new XElement("altitude", MapScale.FormatDouble(pCenterZ)),
                                                                     }))));
            doc.Save(file, SaveOptions.None);
        }
        
    }
}
