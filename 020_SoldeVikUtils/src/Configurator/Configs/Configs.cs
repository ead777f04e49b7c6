/*
 * Lazily builds and caches one configuration object per feature behind a single process-wide
 * instance. Most feature properties call GetConfig, which constructs the concrete class directly
 * when the requested type derives from Base.TopConfig. Otherwise it loads a DLL from the
 * application directory and resolves a class named in the m_configurations table. Every object
 * built this way receives the shared ConfigManager through its constructor and has LoadPropertes
 * called before it is handed out. Registration is rebuilt at most once a minute, Language comes
 * from LanguageConfig.StartLanguage, and the remaining properties keep their first successfully
 * built instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.Utils.Configurator.Configs.Interfaces;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager;

namespace SoldeVik.Utils.Configurator.Configs {
  public sealed class Configs {
    #region Singleton

    /// <summary>
    /// Marked volatile so the unlocked null check in Instance reads a reference that another thread
    /// has fully published.
    /// </summary>
    private static volatile Configs instance;

    private static readonly object locker = new object();

    public static Configs Instance {
      get {
        // Double-checked locking: the outer check skips the lock once the instance exists, and the
        // inner check stops two threads that both saw null from each constructing one.
        if (instance == null) {
          lock (locker) {
            if (instance == null) {
              instance = new Configs();
            }
          }
        }
        return instance;
      }
    }

    #endregion

    /// <summary>
    /// Maps a requested type to a pair where index 0 is a DLL file name, resolved against
    /// AppDirectory, and index 1 is the full class name passed to Assembly.GetType. GetConfig reads
    /// this only for types not assignable to Base.TopConfig, and such a type with no entry here
    /// makes GetConfig throw.
    /// </summary>
    private readonly Dictionary<Type, string[]> m_configurations =
      new Dictionary<Type, string[]> {
        {
          typeof (IRegistrationConfig),
          new[] {"SoldeVik.dll", "SoldeVik.Utils.Configurator.Configs.RegistrationConfig"}
        },
        {
          typeof (IAutoSaveConfig),
          new[] {"SoldeVik.dll", "SoldeVik.Utils.Configurator.Configs.AutoSaveConfig"}
        },
        {
          typeof (IMetadataEditorConfig),
          new[] {"IxdaVan.NET.dll", "MetadataEditor.Common.Configurator.MetadataEditorConfig"}
        },
        {
          typeof (IMultipleMapLayoutsConfig),
          new[] {"SoldeVik.dll", "SoldeVik.Utils.Configurator.Configs.MultipleMapLayoutsConfig"}
        },
        {
          typeof (ISmartAddDataConfig),
          new[] {"SoldeVik.dll", "SoldeVik.Utils.Configurator.Configs.SmartAddDataConfig"}
        },
        {
          typeof (IOpenAttributeTable),
          new[] {"SoldeVik.dll", "SoldeVik.Utils.Configurator.Configs.OpenAttributeTableConfig"}
        }
      };

    /// <summary>
    /// The single RegistryConfigManager created here is the one passed to the constructor of every
    /// config object that GetConfig builds.
    /// </summary>
    private Configs() {
      ConfigManager = new RegistryConfigManager();
    }

    public IConfigManager ConfigManager { get; private set; }

    public string AppDirectory {
      get {
        // The directory is cached after the first read; if GetDirectoryName yields null or empty,
        // the check fails again and the lookup is repeated on the next access.
        if (String.IsNullOrEmpty(m_appDir)) {
          m_appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
        return m_appDir;
      }
    }

    #region Lazy loading

    private string m_appDir;
    private IRegistrationConfig m_xtRegistration;
    private DateTime? m_xtRegistrationLastCheck;

    public IRegistrationConfig Registration {
      get {
        {
          // Example: a last check at 10:00:00 gives nextCheck 10:01:00, so reads before then
          // return the cached object and the first read at or after it builds a fresh one; with no
          // previous check, nextCheck is now, which already satisfies the condition below.
          DateTime nextCheck = m_xtRegistrationLastCheck.HasValue
            ? m_xtRegistrationLastCheck.Value.AddMinutes(1)
            : DateTime.Now;
          // Rebuilding goes through GetConfig again, so each refresh re-reads the stored settings
          // with LoadPropertes; if it throws, the old object and timestamp stay in place.
          if ((m_xtRegistration == null) || (nextCheck <= DateTime.Now)) {
            m_xtRegistration = GetConfig<IRegistrationConfig>();
            m_xtRegistrationLastCheck = DateTime.Now;
          }
          return m_xtRegistration;
        }
      }
    }

    private ILanguageConfig m_language;

    public ILanguageConfig Language {
      // Unlike the other properties, Language is not built through GetConfig and is not given the
      // ConfigManager here; it takes LanguageConfig.StartLanguage on first read and keeps it.
      get { return m_language ?? (m_language = LanguageConfig.StartLanguage); }
    }

    private BehaviorConfig m_behavior;

    public BehaviorConfig Behavior {
      // The ?? pattern used by this and the following properties stores the result only after
      // GetConfig returns, so a throwing GetConfig leaves the field null and the next read tries
      // again.
      get { return m_behavior ?? (m_behavior = GetConfig<BehaviorConfig>()); }
    }

    private AddXyzConfig m_addXyz;

    public AddXyzConfig AddXyz {
      get { return m_addXyz ?? (m_addXyz = GetConfig<AddXyzConfig>()); }
    }

    private IAutoSaveConfig m_autoSave;

    public IAutoSaveConfig AutoSave {
      // IAutoSaveConfig is one of the table-driven types, so this read loads its class from the
      // DLL named in m_configurations.
      get { return m_autoSave ?? (m_autoSave = GetConfig<IAutoSaveConfig>()); }
    }

    private CalculateToolConfig m_calculateTool;

    public CalculateToolConfig CalculateTool {
      get { return m_calculateTool ?? (m_calculateTool = GetConfig<CalculateToolConfig>()); }
    }

    private ConvertGraphics2ShapesConfig m_convertGraphics2Shapes;

    public ConvertGraphics2ShapesConfig ConvertGraphics2Shapes {
      get { return m_convertGraphics2Shapes ?? (m_convertGraphics2Shapes = GetConfig<ConvertGraphics2ShapesConfig>()); }
    }

    private CreateFishnetConfig m_createFishnet;

    public CreateFishnetConfig CreateFishnet {
      get { return m_createFishnet ?? (m_createFishnet = GetConfig<CreateFishnetConfig>()); }
    }

    private CreateGridFromPointsConfig m_createGridFromPoints;

    public CreateGridFromPointsConfig CreateGridFromPoints {
      get {
        return m_createGridFromPoints ?? (m_createGridFromPoints = GetConfig<CreateGridFromPointsConfig>());
      }
    }

    private Export2ExcelConfig m_export2Excel;

    public Export2ExcelConfig Export2Excel {
      get { return m_export2Excel ?? (m_export2Excel = GetConfig<Export2ExcelConfig>()); }
    }

    private Export2HtmlConfig m_export2Html;

    public Export2HtmlConfig Export2Html {
      get { return m_export2Html ?? (m_export2Html = GetConfig<Export2HtmlConfig>()); }
    }

    private ExportData2KMLConfig m_exportData2KML;

    public ExportData2KMLConfig ExportData2KML {
      get { return m_exportData2KML ?? (m_exportData2KML = GetConfig<ExportData2KMLConfig>()); }
    }

    private ExportTable2TextConfig m_exportTable2Text;

    public ExportTable2TextConfig ExportTable2Text {
      get { return m_exportTable2Text ?? (m_exportTable2Text = GetConfig<ExportTable2TextConfig>()); }
    }

    private ExtractMapConfig m_extractMap;

    public ExtractMapConfig ExtractMap {
      get { return m_extractMap ?? (m_extractMap = GetConfig<ExtractMapConfig>()); }
    }

    private CoolCalloutConfig m_coolCallout;

    public CoolCalloutConfig CoolCallout {
      get { return m_coolCallout ?? (m_coolCallout = GetConfig<CoolCalloutConfig>()); }
    }

    private CatalogWindowConfig m_catalogWindow;

    public CatalogWindowConfig CatalogWindow {
      get { return m_catalogWindow ?? (m_catalogWindow = GetConfig<CatalogWindowConfig>()); }
    }

    private CatalogPreviewConfig m_catalogPreview;

    public CatalogPreviewConfig CatalogPreview {
      get { return m_catalogPreview ?? (m_catalogPreview = GetConfig<CatalogPreviewConfig>()); }
    }

    private FeatureReportConfig m_featureReport;
    public FeatureReportConfig FeatureReport {
      get { return m_featureReport ?? (m_featureReport = GetConfig<FeatureReportConfig>()); }
    }

    private IdentifyProConfig m_identifyPro;

    public IdentifyProConfig IdentifyPro {
      get { return m_identifyPro ?? (m_identifyPro = GetConfig<IdentifyProConfig>()); }
    }

    private ImportDataFromKMLConfig m_importDataFromKML;

    public ImportDataFromKMLConfig ImportDataFromKML {
      get { return m_importDataFromKML ?? (m_importDataFromKML = GetConfig<ImportDataFromKMLConfig>()); }
    }

    private LayerPropertiesConfig m_layerProperties;

    public LayerPropertiesConfig LayerProperties {
      get { return m_layerProperties ?? (m_layerProperties = GetConfig<LayerPropertiesConfig>()); }
    }

    private IMetadataEditorConfig m_metadataEditor;

    public IMetadataEditorConfig MetadataEditor {
      // This entry in m_configurations points at a different DLL file from the others, so this
      // property depends on that file being present in AppDirectory.
      get { return m_metadataEditor ?? (m_metadataEditor = GetConfig<IMetadataEditorConfig>()); }
    }

    private IMultipleMapLayoutsConfig m_multipleMapLayouts;

    public IMultipleMapLayoutsConfig MultipleMapLayouts {
      get { return m_multipleMapLayouts ?? (m_multipleMapLayouts = GetConfig<IMultipleMapLayoutsConfig>()); }
    }

    private IOpenAttributeTable m_openAttributeTable;

    public IOpenAttributeTable OpenAttributeTable {
      // The key type IOpenAttributeTable is resolved through the table to the class
      // OpenAttributeTableConfig.
      get { return m_openAttributeTable ?? (m_openAttributeTable = GetConfig<IOpenAttributeTable>()); }
    }

    private Shapes2CentroidsConfig m_shapes2Centroids;

    public Shapes2CentroidsConfig Shapes2Centroids {
      get { return m_shapes2Centroids ?? (m_shapes2Centroids = GetConfig<Shapes2CentroidsConfig>()); }
    }

    private ShowDirectionsConfig m_showDirections;

    public ShowDirectionsConfig ShowDirections {
      get { return m_showDirections ?? (m_showDirections = GetConfig<ShowDirectionsConfig>()); }
    }

    private ShowNodesConfig m_showNodes;

    public ShowNodesConfig ShowNodes {
      get { return m_showNodes ?? (m_showNodes = GetConfig<ShowNodesConfig>()); }
    }

    private ISmartAddDataConfig m_smartAddData;

    public ISmartAddDataConfig SmartAddData {
      // ISmartAddDataConfig is also table-driven and needs a matching entry in m_configurations to
      // be built.
      get { return m_smartAddData ?? (m_smartAddData = GetConfig<ISmartAddDataConfig>()); }
    }

    private SortFeaturesOrRecordsConfig m_sortFeaturesOrRecords;

    public SortFeaturesOrRecordsConfig SortFeaturesOrRecords {
      get {
        return m_sortFeaturesOrRecords ?? (m_sortFeaturesOrRecords = GetConfig<SortFeaturesOrRecordsConfig>());
      }
    }

    private SplitPolygonsConfig m_splitPolygons;

    public SplitPolygonsConfig SplitPolygons {
      get { return m_splitPolygons ?? (m_splitPolygons = GetConfig<SplitPolygonsConfig>()); }
    }

    private StartEditingSelectedLayerConfig m_startEditingSelectedLayer;

    public StartEditingSelectedLayerConfig StartEditingSelectedLayer {
      get {
        return m_startEditingSelectedLayer ??
               (m_startEditingSelectedLayer = GetConfig<StartEditingSelectedLayerConfig>());
      }
    }

    private TableRestructureConfig m_tableRestructure;

    public TableRestructureConfig TableRestructure {
      get { return m_tableRestructure ?? (m_tableRestructure = GetConfig<TableRestructureConfig>()); }
    }

    private TableStatisticsConfig m_tableStatistics;

    public TableStatisticsConfig TableStatistics {
      get { return m_tableStatistics ?? (m_tableStatistics = GetConfig<TableStatisticsConfig>()); }
    }

    private UpdateNotificationConfig m_updateNotification;

    public UpdateNotificationConfig UpdateNotification {
      get { return m_updateNotification ?? (m_updateNotification = GetConfig<UpdateNotificationConfig>()); }
    }

    private ChangeDatasourcesConfig m_changeDatasources;

    public ChangeDatasourcesConfig ChangeDatasources {
      get { return m_changeDatasources ?? (m_changeDatasources = GetConfig<ChangeDatasourcesConfig>()); }
    }

    private DispersePointsConfig m_dispersePoints;

    public DispersePointsConfig DispersePoints {
      get { return m_dispersePoints ?? (m_dispersePoints = GetConfig<DispersePointsConfig>()); }
    }

    private FeatureStatisticsConfig m_featureStatistics;

    public FeatureStatisticsConfig FeatureStatistics {
      // FeatureStatisticsConfig, like the other concrete class types here, is constructed directly
      // by GetConfig without a table lookup.
      get { return m_featureStatistics ?? (m_featureStatistics = GetConfig<FeatureStatisticsConfig>()); }
    }
    #endregion


    /// <summary>
    /// Builds, loads and returns a new config object of type T on every call; caching is left to
    /// the calling properties.
    /// </summary>
    private T GetConfig<T>() where T : class {
      Type type = typeof (T);
      // Types deriving from TopConfig are constructed as they are, while any other T serves only
      // as a lookup key whose concrete class is found in an external DLL.
      if (!typeof (Base.TopConfig).IsAssignableFrom(type)) {
        string[] assemblyInfo;
        if (!m_configurations.TryGetValue(typeof (T), out assemblyInfo)) {
          throw new ApplicationException("HashTable of class-to-assembly/dll is incomplete");
        }
        string dllFile = assemblyInfo[0];
        string dllClass = assemblyInfo[1];

        string appPath = AppDirectory;
        // A null or empty directory stops the load here, before Path.Combine or Assembly.LoadFrom
        // are reached.
        if (string.IsNullOrEmpty(appPath))
          throw new ApplicationException("HashTable of class-to-assembly/dll is incomplete");

        // LoadFrom takes the full path of the DLL inside AppDirectory and throws on its own if the
        // file is missing or cannot be loaded.
        Assembly a = Assembly.LoadFrom(Path.Combine(appPath, dllFile));
        if (a == null)
          throw new ApplicationException("Assembly error");
        
        // The single-argument Assembly.GetType returns null when the name is not found, which the
        // check below turns into an exception.
        type = a.GetType(dllClass);
        if (type == null) {
          throw new ApplicationException("Class-located-in-assembly/dll is not found error");
        }
      }

      // The binding flags allow a non-public instance constructor to be chosen, which it must be
      // able to take the ConfigManager as its single argument; if the resolved class does not
      // derive from TopConfig, this cast throws InvalidCastException.
      Base.TopConfig cc = (Base.TopConfig) Activator.CreateInstance(
          type,
          BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public,
          null,
          new object[] {ConfigManager},
          CultureInfo.InvariantCulture);

      if (cc == null)
        throw new ApplicationException("couldn't construct instance");
      // Settings are loaded before the object is returned, so callers never receive an instance
      // that has not been populated yet.
      cc.LoadPropertes();


      // The safe cast yields null when the constructed class does not implement T, which is
      // reported by the exception below.
      T ent = cc as T;
      if (ent == null)
        throw new ApplicationException("couldn't cast to Interface");
      return ent;
    }
  }
}
