/*
 * Holds the settings of the "Behavior" general tool; each public property carries an
 * XtCustomizableProperty attribute that gives its default value and options for the customization
 * layer. Auto-properties keep their values on this object, while the forwarding properties read
 * and write the shared Configs.Instance.Behavior object directly. EnableLog reconfigures the
 * logger when its value changes, and Folder only reports the logger's folder. The nested
 * ThemeConfig and ViewConfig classes group appearance settings and are exposed through Theme and
 * View, which both default to null.
 */
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// RegistryKey reuses TOOL_NAME, so changing that constant changes both the name passed to the
    /// base class and this key.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.General, RegistryKey = TOOL_NAME, ShowGroupDescriptions = false)]
    public sealed class XtBehaviorTool : XtGeneralPseudoTool
    {
        #region Constants
        public const string TOOL_NAME = "Behavior";
        #endregion

        #region Fields
        private bool _enableLog;
        #endregion

        #region Constructors
        /// <summary>
        /// Passes the same TOOL_NAME that the class attribute uses as its registry key.
        /// </summary>
        public XtBehaviorTool()
            : base(TOOL_NAME) { }
        #endregion

        #region Properties
        [XtCustomizableProperty(true)]
        public bool TrackDataEditability
        {
            get; set;
        }
        [XtCustomizableProperty(null)]
        public ViewConfig View
        {
            get; set;
        }
        [XtCustomizableProperty(null)]
        public ThemeConfig Theme
        {
            get; set;
        }

        [XtCustomizableProperty(OpenOutputFolderOption.Save)]
        public OpenOutputFolderOption OpenOutputFolderOption
        {
            get; set;
        }
        /// <summary>
        /// Hidden from the customization UI and defaults to false; it is stored separately from
        /// OpenOutputFolderOption.
        /// </summary>
        [XtCustomizableProperty(false, IsHidden = true)]
        public bool OpenOutputFolder
        {
            get; set;
        }
        [XtCustomizableProperty(true)]
        public bool ShowSmartAddDataDialog
        {
            get; set;
        }
        [XtCustomizableProperty(true)]
        public bool UseOnlineHelp
        {
            get; set;
        }

        /// <summary>
        /// Are the tool logs enabled?
        /// </summary>
        [XtCustomizableProperty(false, RegistryPath = @"Software\SoldeVik\IxdaVan\General")]
        public bool EnableLog
        {
            get { return _enableLog; }
            set
            {
                // Returning early on an unchanged value means that setting true twice calls
                // Logger.Configure only once.
                if (value == _enableLog) { return; }
                // The field is assigned before Configure runs, so the getter already returns the
                // new value during reconfiguration.
                _enableLog = value;
                SoldeVik.IxdaVan.Logging.Logger.Configure();
            }
        }

        /// <summary>
        /// The tool log (if enabled) will go to this folder.
        /// </summary>
        [XtCustomizableProperty(null, SpecialCustomizableProperty = XtSpecialCustomizablePropertyType.Folder, DefaultValue = @"%AppData%\SoldeVik\IxdaVan\Logs", DontSaveToRegistry = true)]
        public string Folder
        {
            get { return SoldeVik.IxdaVan.Logging.Logger.GetLogFolder(true); }
            // Writes are discarded: the getter always asks Logger.GetLogFolder(true), and the
            // attribute's DontSaveToRegistry keeps the value out of the registry.
            set { }
        }


        /// <summary>
        /// No value is kept on this object; reads and writes go to Configs.Instance.Behavior, so
        /// every user of that shared instance sees the change.
        /// </summary>
        [XtCustomizableProperty(true, RegistryKey = "AddSoldeVikCommands", ApplyOn = XtCustomizablePropertyApplyOnType.OpenOrNewDocument)]
        public bool AddSoldeVikCommands
        {
            get { return Configs.Instance.Behavior.AddSoldeVikCommands; }
            set { Configs.Instance.Behavior.AddSoldeVikCommands = value; }
        }

        [XtCustomizableProperty(true)]
        public bool ParticipateInQualityImprovementProgram
        {
            // Forwards to the nested Statistics section of the shared behavior config rather than
            // to Behavior itself.
            get { return Configs.Instance.Behavior.Statistics.ParticipateInQualityImprovementProgram; }
            set { Configs.Instance.Behavior.Statistics.ParticipateInQualityImprovementProgram = value; }
        }

        [XtCustomizableProperty(true)]
        public bool FillInputWithSelectedLayersFromToc
        {
            get { return Configs.Instance.Behavior.FillInputWithSelectedLayersFromToc; }
            set { Configs.Instance.Behavior.FillInputWithSelectedLayersFromToc = value; }
        }

        [XtCustomizableProperty(true)]
        public bool GenerateDefaultOutputValue
        {
            get { return Configs.Instance.Behavior.GenerateDefaultOutputValue; }
            set { Configs.Instance.Behavior.GenerateDefaultOutputValue = value; }
        }
        #endregion

        public sealed class ThemeConfig
        {
            [XtCustomizableProperty(ColorSchemeType.Light_Blue)]
            public ColorSchemeType ColorScheme
            {
                get; set;
            }
        }
        public sealed class ViewConfig
        {
            [XtCustomizableProperty(true, SpecialCustomizableProperty = XtSpecialCustomizablePropertyType.ShowLeftPanel)]
            public bool ShowLeftPanelInDialogs
            {
                get; set;
            }
            /// <summary>
            /// Defaults to 0.9 and is flagged as the UI scale property.
            /// </summary>
            [XtCustomizableProperty(0.9, SpecialCustomizableProperty = XtSpecialCustomizablePropertyType.UIScale)]
            public double UIScale
            {
                get; set;
            }
            /// <summary>
            /// Hidden, not saved to the registry, and its enum values keep their declared order
            /// instead of being sorted.
            /// </summary>
            [XtCustomizableProperty(HeaderFontSizeType.Standard, SpecialCustomizableProperty = XtSpecialCustomizablePropertyType.FontScale, DontSortValues = true, IsHidden = true, DontSaveToRegistry = true)]
            public HeaderFontSizeType HeaderFontSize
            {
                get; set;
            }
            [XtCustomizableProperty(VerticalSpacesSizeType.Standard, SpecialCustomizableProperty = XtSpecialCustomizablePropertyType.VerticalScale, DontSortValues = true, IsHidden = true, DontSaveToRegistry = true)]
            public VerticalSpacesSizeType VerticalSpacesSize
            {
                get; set;
            }
        }
    }
}
