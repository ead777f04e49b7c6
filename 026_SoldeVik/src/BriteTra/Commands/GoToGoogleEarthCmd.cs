/*
 * Opens Google Earth centered on the ArcMap view. OnCreate wraps the current document in a Map,
 * and Enabled and DoExecute read its active view's extent. GetGoogleEarthPath finds the program
 * through the Windows registry. CreateAndSaveKMLFile writes a LookAt placemark to a fixed file in
 * the temp folder, and that file is passed to the program. The command stays disabled until
 * OnCreate has set _map.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using Microsoft.Win32;
using SoldeVik.Common;
using SoldeVik.Utils.Logging;
using DE = BriteTra.Resources;

namespace BriteTra.Commands 
{
  /// <summary>
  /// A command that starts Google Earth at the currently visible extent.
  /// </summary>
  [ComVisible(true), Guid("1c925610-30be-4709-8f25-2b7f4a422f54"), ProgId("BriteTra.Commands.GoToGoogleEarthCmd"), ClassInterface(ClassInterfaceType.None)]
  public sealed class GoToGoogleEarthCmd : SoldeVikBaseCommand {
    #region Constructor

    public GoToGoogleEarthCmd() {
      _caption = DE.Resource.GoToGoogleEarthCmd_Caption;
      _toolTip = DE.Resource.GoToGoogleEarthCmd_Tooltip;
      _message = DE.Resource.GoToGoogleEarthCmd_Message;
      _bitmap  = BriteTra.Properties.Resources.dcs;
      _name = _NAME;
    }

    /// <summary>
    /// This class's unique name.
    /// </summary>
    public const string _NAME = "GoToGoogleEarth";
    #endregion
    
    #region Public members
    public override bool Enabled {
      // Disabled until OnCreate has found an ArcMap document and the view has an extent; DoExecute
      // repeats these checks because they can change between calls.
      get { return _map != null && _map.ActiveView != null && _map.ActiveView.Extent != null; }
    }
    #endregion

    #region Overriden Class Methods
    protected override void OnCreate() {
      if (Application != null) {
        // If the application document is not an ArcMap document, _map stays null and the command
        // remains disabled.
        ESRI.ArcGIS.ArcMapUI.IMxDocument document = Application.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;
        if (document != null)
          _map = new Map(document);
      }
    }

    protected override void DoExecute() {
      if (_map == null)
        return;

      IActiveView activeView = _map.ActiveView;
      if (activeView == null)
        return;
      var extent = activeView.Extent;
      if (extent == null)
        return;
      // The registry is searched on every run, so an installation made after ArcMap started is
      // still found.
      string program = GetGoogleEarthPath();
      // A missing program is reported to the user before any file is written.
      if (string.IsNullOrEmpty(program)) {
        MessageBox.Show(Owner, DE.Resource.GoToGoogleEarthCmd_GoogleEarthNotFound, DE.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        return;

      }
      double xMin, yMin, xMax, yMax;
      extent.QueryBBOX(out xMin, out yMin, out xMax, out yMax);
      string directory = Path.GetTempPath();
      // The bounding box midpoints are used directly as longitude and latitude, with no
      // reprojection. For example, x from 10 to 12 and y from 50 to 51 give 11 and 50.5.
      double centerLongitude = (xMin + xMax) / 2.0;
      double centerLatitude = (yMin + yMax) / 2.0;
      // The altitude is the extent's width in the same units as the coordinates, so a narrower
      // view gives a lower eye height.
      double altitude = extent.Width;
      // The file name is fixed, so each run overwrites the previous KML file.
      string kmlFilePath = Path.Combine(directory, _KMLFileName);
      CreateAndSaveKMLFile(kmlFilePath, centerLongitude, centerLatitude, altitude);

      // The path is wrapped in quotes so that a temp folder containing spaces arrives as a single
      // argument.
      var processInfo = new ProcessStartInfo(program, "\"" + kmlFilePath + "\"") {Verb = "Open", UseShellExecute = true};
      Process.Start(processInfo);
    }
    #endregion

    #region Private Members
    private const string _KMLFileName = "GoToGoogleEarth.kml";
    
    private Map _map;

    /// <summary>
    /// Reads the default value of HKCR\earth as a class name, then reads that class's
    /// shell\open\command default value as the program path. The path is returned only if a file
    /// exists at that exact string; otherwise the method returns null. Exceptions are logged and
    /// also yield null.
    /// </summary>
    private static string GetGoogleEarthPath() {
      try {
        string googleEarthPath = null;
        using (RegistryKey googleKey = Registry.ClassesRoot.OpenSubKey("earth")) {
          if (googleKey != null) {
            var keyValue = Convert.ToString(googleKey.GetValue(null));

            // An empty class name means there is no registered handler, so the second lookup is
            // skipped.
            if (string.IsNullOrEmpty(keyValue))
              return null;
            using (RegistryKey typeKey = Registry.ClassesRoot.OpenSubKey(keyValue + @"\shell\open\command")) {
              if (typeKey != null) {
                googleEarthPath = Convert.ToString(typeKey.GetValue(null));
              }
            }
            if (File.Exists(googleEarthPath)) {
              return googleEarthPath;
            }
          }
        }
      }  catch(Exception ex) {
        Logger.Error(ex, "Error seeking for Google Earth in Registry");
      }

      return null;
    }

    /// <summary>
    /// Builds kml/Placemark/LookAt with longitude, latitude and altitude child elements and saves
    /// it, replacing any existing file at the path.
    /// </summary>
    private static void CreateAndSaveKMLFile(string kmlfilePath, double longitude, double latitude, double altitude) {
      var xdocument = new XDocument(new XElement("kml", 
                                    new XElement("Placemark",
                                      new XElement("LookAt",
                                        new XElement("longitude", longitude.ToStringInvariant()), 
                                        new XElement("latitude", latitude.ToStringInvariant()),
                                        new XElement("altitude", altitude.ToStringInvariant())))));

      xdocument.Save(kmlfilePath, SaveOptions.None);
    }

    #endregion
  }
} // namespace end
