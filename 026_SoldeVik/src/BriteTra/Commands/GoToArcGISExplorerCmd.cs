/*
 * Adds a COM-registered ArcMap command that opens the current map view in an external viewer
 * program. OnCreate captures the host's map document and scans registry subkeys once. From the
 * first matching entry it fills the executable path, argument template, content template and
 * latitude offset as one set. Enabled stays false until that path is non-empty and the active view
 * has an extent. DoExecute projects the extent's centre to a fixed geographic system, fills the
 * content template, writes it to a temporary file and starts the executable with that file's path
 * as its argument.
 */
using System;
using System.Globalization;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Common;
using SoldeVik.Utils;
using SoldeVik.Utils.WC;

namespace BriteTra.Commands
{
    [Guid("2435db6e-f3f0-4e44-8526-9bac1587bb7c")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("BriteTra.Commands.GoToArcGISExplorerCmd")]
    public sealed class GoToArcGISExplorerCmd : SoldeVikBaseCommand
    {
        public const string _NAME = "SoldeVik_GoToArcGISExplorerCmd";

        /// <summary>
        /// Set only in OnCreate; it stays null when the host has no map document, which keeps
        /// Enabled false and makes DoExecute return at once.
        /// </summary>
        IMxDocument _mxDocument;

        /// <summary>
        /// These four fields are assigned together by one branch of OnCreate; an empty _exeTemplate
        /// means no usable executable was found and disables the command.
        /// </summary>
        string _exeTemplate = string.Empty;
        string _exeArgTemplate = string.Empty;
        string _fileTemplate = string.Empty;
        /// <summary>
        /// Subtracted from the projected Y before it fills the fourth template slot: 0.0 after the
        /// Explorer branch, 0.01 after the E2 branch.
        /// </summary>
        double _dy = 0.0;
        const string _geogCs = @"GEOGCS[""GCS_ITRF_2000"",DATUM[""D_ITRF_2000"",SPHEROID[""GRS_1980"",6378137.0,298.257222101]],PRIMEM[""Greenwich"",0.0],UNIT[""Degree"",0.0174532925199433]]";
        const string _regESRI = @"SOFTWARE\ESRI";

        const string _regRoot = @"HKEY_LOCAL_MACHINE\";
        const string _explorer = @"Explorer";
        const string _installDir = @"InstallDir";
        const string _exe3 = @"bin\E3.exe";
        const string _exe3Arg = @"/open ""{0}""";
        const string _explorer2 = "E2";
        const string _exe2 = @"bin\E2.exe";
        const string _exe2Arg = @"""{0}""";

        IGeographicCoordinateSystem _gcs;
        /// <summary>
        /// Built on first use and then reused, so the constant text is imported into a new
        /// geographic system at most once per command instance.
        /// </summary>
        IGeographicCoordinateSystem GCS
        {
            get
            {
                if (_gcs == null)
                {
                    _gcs = new GeographicCoordinateSystemClass();
                    int bytesRead;
                    ((IESRISpatialReference)_gcs).ImportFromESRISpatialReference(_geogCs, out bytesRead);
                }
                return _gcs;
            }
        }

        public GoToArcGISExplorerCmd()
        {
            _caption = Resources.Resource.GoToArcGISExplorerCmd_Caption;
            _toolTip = Resources.Resource.GoToArcGISExplorerCmd_Caption;
            _message = Resources.Resource.GoToArcGISExplorerCmd_Message;
            _bitmap = Properties.Resources.GoToArcGISExplorer;
            _name = "SoldeVik_GoToArcGISExplorerCmd";
        }



        public override bool Enabled
        {
            get
            {
                // The cheap field checks come first, so the view is only queried once an
                // executable and a document exist.
                if (string.IsNullOrEmpty(_exeTemplate))
                    return false;

                if (_mxDocument == null)
                    return false;

                IActiveView view = _mxDocument.ActiveView;
                if (view == null)
                    return false;

                return view.Extent != null;
            }
        }

        protected override void OnCreate()
        {
            if (Application != null)
            {
                IMxDocument mxDoc = Application.Document as IMxDocument;
                if (mxDoc != null)
                {
                    _mxDocument = mxDoc;
                }
            }

            // Subkey names are listed from the key opened under the current user with the _regRoot
            // name, while each InstallDir value is read through Registry.GetValue with the full
            // _regRoot + name path; if the key is absent, the templates stay empty and the command
            // stays disabled.
            RegistryKey hklm = Registry.CurrentUser.OpenSubKey(_regRoot, false);
            if (hklm == null)
                return;
            try
            {
                string[] keyNames = hklm.GetSubKeyNames();

                foreach (string keyName in keyNames)
                {
                    // This is an ordinal, case-sensitive prefix test: names such as Explorer or
                    // Explorer500 match, and any name shorter than Explorer never does; the E2
                    // branch below needs an exact match.
                    if (string.CompareOrdinal(keyName, 0, _explorer, 0, _explorer.Length) == 0)
                    {
                        string topDir = (string)Registry.GetValue(_regRoot + keyName, _installDir, string.Empty);
                        // A subkey without an InstallDir value is skipped, so a later subkey can
                        // still match.
                        if (string.IsNullOrEmpty(topDir))
                            continue;

                        _exeTemplate = Path.Combine(topDir, _exe3);
                        // A missing executable clears the path, yet the return below still ends
                        // the scan, leaving the command disabled.
                        if (!File.Exists(_exeTemplate))
                            _exeTemplate = string.Empty;

                        _exeArgTemplate = _exe3Arg;
                        _fileTemplate = Resources.Resource.MNF_File_Template;

                        _dy = 0.0;
                        return;
                    }
                    else if (string.Equals(keyName, _explorer2))
                    {
                        string topDir = (string)Registry.GetValue(_regRoot + keyName, _installDir, string.Empty);
                        if (string.IsNullOrEmpty(topDir))
                            continue;

                        _exeTemplate = Path.Combine(topDir, _exe2);
                        if (!File.Exists(_exeTemplate))
                            _exeTemplate = string.Empty;

                        _exeArgTemplate = _exe2Arg;
                        _fileTemplate = Resources.Resource.MNF_File_TemplateE2;

                        _dy = 0.01;
                        return;
                    }
                }
            }
            finally
            {
                if (hklm != null)
                    hklm.Dispose();
            }
        }

        protected override void DoExecute()
        {
            if (_mxDocument == null)
                return;

            IActiveView view = _mxDocument.ActiveView;
            if (view == null)
                return;

            IEnvelope extent = view.Extent;
            if (extent == null)
                return;

            double xmin, ymin, xmax, ymax;
            extent.QueryCoords(out xmin, out ymin, out xmax, out ymax);

            IPoint center = new PointClass();
            center.PutCoords((xmin + xmax) / 2, (ymin + ymax) / 2);
            center.SpatialReference = extent.SpatialReference;
            // After projection, X and Y are the centre's longitude and latitude in degrees of that
            // geographic system.
            center.Project(GCS);

            // The viewer range grows with map scale: a 1:70000 display gives 70000 / 7 = 10000.
            double range = view.ScreenDisplay.DisplayTransformation.ScaleRatio / 7.0;
            // With the E2 offset, a centre latitude of 45.5 becomes 45.49; with the Explorer
            // offset it stays 45.5.
            double py = center.Y - _dy;
            // 固定模板格式，数据类型按字符串处理
            string contents = string.Format(_fileTemplate, center.X.ToString(CultureInfo.InvariantCulture), center.Y.ToString(CultureInfo.InvariantCulture), range.ToString(CultureInfo.InvariantCulture), py.ToString(CultureInfo.InvariantCulture));

            // Each run starts from a new temporary file name and swaps its extension before
            // writing the content.
            string mnfPath = Path.ChangeExtension(Path.GetTempFileName(), SoldeVik.Basic.O.Kcncba);
            File.WriteAllText(mnfPath, contents);

            // For the Explorer branch the argument becomes /open followed by the quoted file path;
            // for E2 it is the quoted path alone, so a path with spaces stays one argument.
            Process.Start(_exeTemplate, string.Format(_exeArgTemplate, mnfPath));
        }
    }
}
