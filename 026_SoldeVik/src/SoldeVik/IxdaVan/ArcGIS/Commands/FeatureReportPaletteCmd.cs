using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.IxdaVan.Core.ESRI;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.FeatureReport;
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ComVisible(true)]
    [Guid("657CE6F2-98F6-4B99-AF99-D5695FB7AA48")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FeatureReportPaletteCmd")]
    public sealed class FeatureReportPaletteCmd : SoldeVikPaidCommand, IToolPalette
    {
        #region Class Members

        /// <summary>
        /// Command and image name
        /// </summary>
        private const string _featureReportId = "FeatureReport";

        /// <summary>
        /// Registry value names of the most recently used report
        /// </summary>
        private const string _templatesMaskValue = "templatesMask";
        private const string _templateNameValue = "templateName";

        /// <summary>
        /// List of template GUIDs in the palette
        /// </summary>
        private static readonly string[] _templateGuid = new string[]
                                                             {
                                                                 "4855A6F6-76F5-4EE1-B2F8-CF7A4DAE5828",
                                                                 "DDC8FF28-A19D-496F-BAF8-F1FFAEF431E7",
                                                                 "6417E2AA-4809-4D42-A17A-752A0F7B2FC6",
                                                                 "52606EDD-0E32-445B-BBA7-8DFFF16810EC",
                                                                 "D3B42DB1-EE0A-4DE8-A25E-31AB3E8240C0",
                                                                 "E2A62A17-80C7-47E0-A7C3-2D996EF08903",
                                                                 "AE98F88A-9ADC-44CE-9A40-78B21ABF74BA",
                                                                 "A93F577F-FF78-4363-B2C6-621DA32E25F7",
                                                                 "148DCDEB-170C-480C-90D0-86204AACC71D",
                                                                 "CC3CC56F-272E-4E78-B502-36787CCB055C",
                                                             };

        /// <summary>
        /// List of templates in the palette
        /// </summary>
        private static List<PaletteItem> _templates;

        #endregion

        #region Constructors

        /// <summary>
        /// Command Constructor
        /// </summary>
        public FeatureReportPaletteCmd()
        {
            _name = _featureReportId;
            _caption = ((TopConfig)Configs.Instance.FeatureReport).Name;
            _message = ((TopConfig)Configs.Instance.FeatureReport).Message;
            _toolTip = ((TopConfig)Configs.Instance.FeatureReport).ToolTip;
            _bitmap = ImageManager.GetBitmap(_name);
        }

        /// <summary>
        /// Static Command Constructor
        /// </summary>
        static FeatureReportPaletteCmd()
        {
            _templates = new List<PaletteItem>();
            AddTemplate(XtSingleton<FeatureReportTool>.Instance.GetReportTemplates(true));
        }

        #endregion

        #region Private Methods

        private static void ResetRegistryMruReport()
        {
            try
            {
                var registryKeyPath = SoldeVik.Utils.AL.ConfigurationManager.SoldeVikComponents + @"\Tools";
                using (var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryKeyPath, true))
                {
                    if (rk == null)
                    {
                        return;
                    }
                    rk.DeleteValue(_templatesMaskValue, false);
                    rk.DeleteValue(_templateNameValue, false);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, @"FeatureReportPaletteCmd::ResetRegistryMruReport");
            }
        }

        /// <summary>
        /// Adds a template to the template list
        /// </summary>
        /// <param name="files">template file path list</param>
        private static void AddTemplate(List<string> files)
        {
            try
            {
                int count = Math.Min(files.Count, _templateGuid.Length);
                for (int i = 0; i < count; i++)
                {
                    string file = files[i];
                    ReportMetaInfo reportMetaInfo = global::IxdaVan.XmlSerializationExtensions.FromXml<ReportMetaInfo>(File.ReadAllText(file));
                    string name = reportMetaInfo.Name;
                    PaletteItem palleteItem = new PaletteItem
                    {
                        XtId = Path.GetFileNameWithoutExtension(file).Replace(FeatureReportTool.ReportSuffix, string.Empty),
                        ItemKey = _templateGuid[i],
                        FilePath = file,
                        Name = name,
                        Description = reportMetaInfo.Description
                    };
                    if (string.Compare(name, FeatureReportResources.DefaultReportName, true) == 0)
                    {
                        _templates.Insert(0, palleteItem);
                    }
                    else
                    {
                        _templates.Add(palleteItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, @"FeatureReportPaletteCmd::AddTemplate");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the Id for the given GUID
        /// </summary>
        /// <param name="guid">GUID to search</param>
        /// <returns>Id</returns>
        public static string GetXtID(string guid)
        {
            var paletteItem = GetTemplate(guid);
            return paletteItem?.XtId ?? @"FeatureReport";
        }

        /// <summary>
        /// Gets the file path for the given GUID
        /// </summary>
        /// <param name="guid">GUID to search</param>
        /// <returns>file path</returns>
        public static string GetFilePath(string guid)
        {
            var paletteItem = GetTemplate(guid);
            return paletteItem?.FilePath ?? string.Empty;
        }

        /// <summary>
        /// Gets the caption for the given GUID
        /// </summary>
        /// <param name="guid">GUID to search</param>
        /// <returns>caption</returns>
        public static string GetCaption(string guid)
        {
            var paletteItem = GetTemplate(guid);
            return paletteItem?.Name ?? FeatureReportResources.DefaultReportName;
        }

        /// <summary>
        /// Gets the description for the given GUID
        /// </summary>
        /// <param name="guid">GUID to search</param>
        /// <returns>description</returns>
        public static string GetDescription(string guid)
        {
            var paletteItem = GetTemplate(guid);
            return paletteItem?.Description ?? FeatureReportResources.DefaultReportDescription;
        }

        /// <summary>
        /// Gets the bitmap for the given GUID
        /// </summary>
        /// <param name="guid">GUID to search</param>
        /// <returns>Bitmap</returns>
        public static Bitmap GetBitmap(string guid)
        {
            Bitmap bmp = ImageManager.GetBitmap(GetXtID(guid));
            if (bmp == null)
            {
                bmp = ImageManager.GetBitmap(_featureReportId);
            }
            return bmp;
        }

        /// <summary>
        /// Gets the statistics name for the given GUID
        /// </summary>
        /// <param name="guid">GUID to search</param>
        /// <returns>statistics name</returns>
        public static string GetStatisticsName(string guid)
        {
            string id = GetXtID(guid);
            return @"FeatureReportPaletteCmd_" + id;
        }

        /// <summary>
        /// Returns the template with the given GUID
        /// </summary>
        /// <param name="guid">template GUID</param>
        private static PaletteItem GetTemplate(string guid)
        {
            return _templates.FirstOrDefault(_ => _.ItemKey == guid);
        }

        #endregion

        #region BaseTool

        /// <summary>
        /// Gets a value indicating whether this <see cref="SoldeVikCommand"/> is enabled.
        /// The command is enabled if the document is a map document with a focus map.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public override bool Enabled
        {
            get
            {
                if (Document is IMxDocument mxDocument)
                {
                    return mxDocument.FocusMap != null;
                }
                return false;
            }
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        protected override void DoExecute()
        {
        }

        #endregion

        #region IToolPalette Members

        public bool MenuStyle
        {
            get
            {
                return true;
            }
        }

        public int PaletteColumns
        {
            get
            {
                return 1;
            }
        }

        public int PaletteItemCount
        {
            get
            {
                return _templates.Count;
            }
        }

        public bool TearOff
        {
            get
            {
                return false;
            }
        }

        public string get_PaletteItem(int pos)
        {
            if (pos < 0 || pos >= _templates.Count)
            {
                return string.Empty;
            }
            return _templates[pos].ItemKey;
        }

        #endregion

        private class PaletteItem
        {
            public string XtId { get; set; }
            public string ItemKey { get; set; }
            public string FilePath { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
        }
    }
}
