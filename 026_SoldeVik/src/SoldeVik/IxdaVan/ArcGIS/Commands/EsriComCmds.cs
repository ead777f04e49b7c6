/*
 * Two ArcMap commands that open the centre of the active map view in another viewer. The Explorer
 * command uses OnCreate to look in the registry for an installed ESRI viewer, picking its
 * executable, argument pattern, template and latitude offset. DoExecute then projects the extent
 * centre into the WKT coordinate system, writes a view file from the template and starts the
 * executable on it. The Bing Maps command turns the extent's coordinates and scale into a map URL,
 * mapping the scale to a zoom level through a table. Both need OnCreate to run first, because it
 * creates the view provider that Enabled and DoExecute depend on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Microsoft.Win32;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Tools.GoTo;
using System.Runtime.InteropServices;


namespace SoldeVik.IxdaVan.ArcGIS.Commands
{

  #region GoToArcGISExplorerCmd

  public sealed class GoToArcGISExplorerCmd : SoldeVikPaidCommand
  {
    public const string _NAME = "SoldeVik_GoToArcGISExplorerCmd";


    /// <summary>
    /// The coordinate system that the view centre is projected into before its X and Y are written
    /// as longitude and latitude.
    /// </summary>
    private const string WGS84_WKT = "GEOGCS[\"GCS_ITRF_2000\",DATUM[\"D_ITRF_2000\",SPHEROID[\"GRS_1980\",6378137.0,298.257222101]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]";
    private const string Registry_SubKey = "SOFTWARE\\ESRI";
    private const string Registry_Hive = "HKEY_LOCAL_MACHINE\\";
    private const string Registry_Field_Name_Prefix = "Explorer";
    private const string Registry_Field_Name_Explorer_Path = "InstallDir";
    private const string Registry_Value_Explorer_Application_File = @"bin\E3.exe";
    /// <summary>
    /// Composite format where {0} is the path of the view file; the path is quoted so that spaces
    /// survive.
    /// </summary>
    private const string Registry_Value_Explorer_Traget_File_Argument = "/open \"{0}\"";
    private const string Registry_Field_Name_Earth_Prefix = "E2";

    private const string Registry_Value_Earth_Application_File = @"bin\E2.exe";
    private const string Registry_Value_Earth_Target_File = "\"{0}\"";
    /// <summary>
    /// Stays empty when no matching registry key is found or when the executable file does not
    /// exist, and that keeps Enabled false.
    /// </summary>
    private string m_arcGISExplorerExe = string.Empty;
    private string m_arcGISExplorerExeArgs = string.Empty;

    /// <summary>
    /// Not a path but the format template itself, taken from resources and filled in by DoExecute.
    /// </summary>
    private string m_templateFilePath = string.Empty;
    /// <summary>
    /// Subtracted from the projected latitude for placeholder {3}; it is 0 for the Explorer match
    /// and 0.01 for the E2 match.
    /// </summary>
    private double m_delta;

    private ISpatialReference m_wgs84;
    private ISpatialReference WGS84
    {
      get
      {
        // The loop body runs at most once, because it assigns m_wgs84; the projection code
        // returned in pCode is ignored.
        while (m_wgs84 == null)
        {
          m_wgs84 = new GeographicCoordinateSystemClass();
          IESRISpatialReference s = (IESRISpatialReference)m_wgs84;
          int pCode;
          s.ImportFromESRISpatialReference(WGS84_WKT, out pCode);
        }
        return m_wgs84;
      }
    }

    GoToActiveViewProvider m_gotoASP;

    #region Constructor

    public GoToArcGISExplorerCmd()
    {
      _caption = BriteTra.Resources.Resource.GoToArcGISExplorerCmd_Caption;
      _message = BriteTra.Resources.Resource.GoToArcGISExplorerCmd_Message;
      _bitmap = null;

      _name = _NAME;
      _toolTip = BriteTra.Resources.Resource.GoToArcGISExplorerCmd_Caption;

      VideoId = "";
    }

    #endregion Constructor

    #region Overridden Class Methods
    public override bool Enabled
    {
      get
      {
        // Works as a single-pass block: every path breaks or returns, so the loop never repeats.
        while (m_gotoASP != null)
        {
          if (String.IsNullOrEmpty(m_arcGISExplorerExe))
          {
            break;
          }
          IActiveView activeView = m_gotoASP.View;
          if (activeView == null)
          {
            break;
          }

          return (activeView.Extent != null);
        }

        return false;

      }
    }

    protected override void OnCreate()
    {
      if (Application != null)
      {
        IMxDocument doc = Application.Document as IMxDocument;
        if (doc != null)
        {
          m_gotoASP = new GoToActiveViewProvider(doc);
        }
      }

      // Subkey names are listed from SOFTWARE\ESRI in the current-user hive, but each InstallDir
      // value is then read with Registry.GetValue from Registry_Hive plus the bare subkey name.
      Microsoft.Win32.RegistryKey subkey =
        Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Registry_SubKey, false);
      if (subkey == null)
      {
        return;
      }

      try
      {
        string[] subkeyNames = subkey.GetSubKeyNames();
        foreach (string subkeyName in subkeyNames)
        {
          // Ordinal prefix match, so any subkey whose name starts with "Explorer" qualifies; the
          // E2 branch needs an exact name.
          if (String.CompareOrdinal(subkeyName, 0, Registry_Field_Name_Prefix, 0, Registry_Field_Name_Prefix.Length) == 0)
          {
            string path1 = (string)Microsoft.Win32.Registry.GetValue(Registry_Hive + subkeyName,
                                                                      Registry_Field_Name_Explorer_Path,
                                                                      string.Empty);
            if (!string.IsNullOrEmpty(path1))
            {
              m_arcGISExplorerExe = Path.Combine(path1, Registry_Value_Explorer_Application_File);
              if (!File.Exists(m_arcGISExplorerExe))
              {
                // The template, arguments and delta are still set and the scan still stops here,
                // so a missing executable leaves the command disabled rather than trying later
                // subkeys.
                m_arcGISExplorerExe = string.Empty;
              }
              m_arcGISExplorerExeArgs = Registry_Value_Explorer_Traget_File_Argument;
              m_templateFilePath = BriteTra.Resources.Resource.MNF_File_Template;
              m_delta = 0;
              return;                                    // exit on first find
            }
          }
          else if (string.Equals(subkeyName, Registry_Field_Name_Earth_Prefix))
          {
            string path2 = (string)Microsoft.Win32.Registry.GetValue(Registry_Hive + subkeyName,
                                                      Registry_Field_Name_Explorer_Path,
                                                      string.Empty);
            if (!string.IsNullOrEmpty(path2))
            {
              m_arcGISExplorerExe = Path.Combine(path2, Registry_Value_Earth_Application_File);
              if (!File.Exists(m_arcGISExplorerExe))
              {
                m_arcGISExplorerExe = string.Empty;
              }
              m_arcGISExplorerExeArgs = Registry_Value_Earth_Target_File;
              m_templateFilePath = BriteTra.Resources.Resource.MNF_File_TemplateE2;
              m_delta = 0.01;
              return;                                    // exit on first find
            }
          }
        }
      }
      finally
      {
        // Runs on every exit, including the early returns inside the loop.
        if (subkey != null) subkey.Dispose();
      }
    }

    protected override void DoExecute()
    {
      while (m_gotoASP != null)
      {
        IActiveView activeView = m_gotoASP.View;
        if (activeView != null)
        {
          IEnvelope envelope = activeView.Extent;
          if (envelope == null)
          {
            return;
          }
          double xmin, xmax, ymin, ymax;
          envelope.QueryCoords(out xmin, out ymin, out xmax, out ymax);
          IPoint p = new PointClass();
          // Midpoint of the extent, still in the view's own spatial reference, which is assigned
          // next so that Project can convert it.
          p.PutCoords((xmin + xmax) / 2, (ymin + ymax) / 2);
          p.SpatialReference = envelope.SpatialReference;
          p.Project(WGS84);

          double lon = p.X;
          // Only placeholder {3} gets the shifted latitude; placeholder {1} gets the unshifted
          // p.Y.
          double lat = p.Y - m_delta;
          // For example, a scale ratio of 70000 gives 10000 for placeholder {2}.
          double asl = activeView.ScreenDisplay.DisplayTransformation.ScaleRatio / 7.0;

          // GetTempFileName creates an empty .tmp file; the content is written to a sibling path
          // with the .gexview extension.
          string path = Path.ChangeExtension(Path.GetTempFileName(), "gexview");
          // Invariant culture keeps a dot as the decimal separator whatever the user's locale is.
          string content = String.Format(m_templateFilePath, lon.ToString(CultureInfo.InvariantCulture),
                                                            p.Y.ToString(CultureInfo.InvariantCulture),
                                                            asl.ToString(CultureInfo.InvariantCulture),
                                                            lat.ToString(CultureInfo.InvariantCulture));

          File.WriteAllText(path, content);
          Process.Start(m_arcGISExplorerExe, string.Format(m_arcGISExplorerExeArgs, path));
        }
        return;
      }
    }

    #endregion Overridden Class Methods
  }


  #endregion

  #region GoToBingMaps
  [Guid("670138cc-6b46-46ee-9b03-fdd08ee644b4"), ComVisible(true)]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.GoToBingMapsCmd")]
  [ClassInterface(ClassInterfaceType.None)]
  public sealed class GoToBingMapsCmd : SoldeVikPaidCommand
  {
    public const string _NAME = "GoToMicrosoftLive";

    /// <summary>
    /// Nineteen ascending thresholds, compared against the extent ratio to choose a zoom level.
    /// </summary>
    private List<double> lods; 


    #region Constructor

    public GoToBingMapsCmd()
    {
      _caption = BriteTra.Resources.Resource.GoToBingMapsCmd_Caption;
      _message = BriteTra.Resources.Resource.GoToBingMapsCmd_Message;
      _bitmap = UI.Images.ImageManager.GetBitmap(_NAME);
      _name = _NAME;
      _toolTip = BriteTra.Resources.Resource.GoToBingMapsCmd_Tooltip;
      VideoId = "";
    }

    private GoToActiveViewProvider m_gotoASP;

    #endregion Constructor

    #region Overridden Class Methods
    public override bool Enabled
    {
      get
      {
        while (m_gotoASP != null)
        {
          IActiveView activeView = m_gotoASP.View;
          // Returns on the first pass; the loop only stands in for a null check on the provider.
          return (activeView != null) && (activeView.Extent != null);
        }
        return false;
      }
    }

    protected override void OnCreate()
    {
      // The table is rebuilt on each OnCreate call; DoExecute assumes it is not empty.
      lods = new List<double>()
      {
        0.182880000, 
        0.426720000, 
        0.609600000, 
        1.524000000, 
        3.048000000, 
        6.437376000,
        10.728960000,
        26.822400000, 
        53.644800000, 
        107.289600000, 
        214.579200000, 
        429.158400000, 
        858.316800000, 
        1609.344000000,
        3218.688000000, 
        6437.376000000, 
        10728.960000000, 
        26822.400000000, 
        75102.720000000
      };

      // Runs once because of the return; if there is no application or the document is not an
      // IMxDocument, the provider stays null and the command stays disabled.
      while (Application != null)
      {
        IMxDocument doc = Application.Document as IMxDocument;
        if (doc != null)
        {
          m_gotoASP = new GoToActiveViewProvider(doc);
        }
        return;
      }
    }

    protected override void DoExecute()
    {
      while (m_gotoASP != null)
      {
        IActiveView activeView = m_gotoASP.View;
        if (activeView != null)
        {
          IEnvelope envelope = activeView.Extent;
          if (envelope == null)
          {
            return;
          }
          double xmin, xmax, ymin, ymax;
          global::IxdaVan.MapScale.QueryWgs84Coords(envelope, out xmin, out ymin, out xmax, out ymax);

          double x = (xmin + xmax)/2;
          double y = (ymin + ymax)/2;
          int lod = 0;

          double scaleRatio = global::IxdaVan.MapScale.ComputeExtentRatio(activeView);
          // Finds the first threshold that is at least scaleRatio, capped at the last index (18).
          // For example, a ratio of 5.0 passes 0.18 through 3.048 and stops at index 5 (6.437376).
          while (lod < lods.Count - 1)
          {
            if (scaleRatio <= lods[lod])
            {
              break;
            }
            else lod++;
          }

          // Turns the index into a level from 1 to 19 so that smaller ratios give higher levels:
          // index 5 becomes 14, index 0 becomes 19, and any ratio above 75102.72 gives 1.
          lod = lods.Count - lod; // lod value is reversed

          StringBuilder sb = new StringBuilder();
          sb.Append("http://www.bing.com/maps/#");
          sb.Append("v=2&cp=");
          // The centre point is written as latitude first (y), then longitude (x), separated by a
          // tilde.
          sb.Append(global::IxdaVan.MapScale.FormatDouble(y));
          sb.Append("~");
          sb.Append(global::IxdaVan.MapScale.FormatDouble(x));
          sb.Append("&lvl=");
          sb.Append(global::IxdaVan.MapScale.FormatInteger(lod));
          sb.Append("&dir=0&sty=h");

          OnlineResourceHelper.GoTo(sb.ToString());
        }
        return;
      }
    }

    #endregion Overridden Class Methods
  }

  #endregion

}
