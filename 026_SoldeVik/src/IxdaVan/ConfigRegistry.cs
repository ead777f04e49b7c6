/*
 * Builds the list of configuration objects for the configurator on every read of AllConfigs. Each
 * entry except one is taken from the shared Configs.Instance object. A LanguageConfig is created
 * anew on each read, bound to the same config manager, and its properties are loaded before it is
 * added. Callers get a new list each time, so adding or removing entries in it does not change
 * what later reads return.
 */
namespace IxdaVan
{
  using System.Collections.Generic;
  using SoldeVik.Utils.Configurator.Configs;
  using SoldeVik.Utils.Configurator.Configs.Base;

  /// <summary>
  /// IxdaVan Configurator configs.
  /// </summary>
  internal sealed class ConfigRegistry
  {
    /// <summary>
    /// Gets a configs.
    /// </summary>
    internal static List<TopConfig> AllConfigs
    {
      // Nothing is cached here, so two reads give two different LanguageConfig objects and repeat
      // the loading work.
      get
      {
        var languageConfig = new LanguageConfig(Configs.Instance.ConfigManager);
        // The properties are loaded here because this object is built locally rather than taken
        // from Configs.Instance.
        languageConfig.LoadPropertes();

        // Entries keep the order written below, with Registration first and the language config
        // second.
        return new List<TopConfig>
               {
                 Configs.Instance.Registration,
                 languageConfig,
                 Configs.Instance.Behavior,
                 Configs.Instance.AddXyz,
                 Configs.Instance.AutoSave,
                 Configs.Instance.CalculateTool,
                 Configs.Instance.ConvertGraphics2Shapes,
                 Configs.Instance.CreateFishnet,
                 Configs.Instance.CreateGridFromPoints,
                 Configs.Instance.DispersePoints,
                 Configs.Instance.Export2Excel,
                 Configs.Instance.Export2Html,
                 Configs.Instance.ExportData2KML,
                 Configs.Instance.ExportTable2Text,
                 Configs.Instance.ExtractMap,
                 Configs.Instance.IdentifyPro,
                 Configs.Instance.ImportDataFromKML,
                 Configs.Instance.LayerProperties,
                 Configs.Instance.MetadataEditor,
                 Configs.Instance.MultipleMapLayouts,
                 Configs.Instance.OpenAttributeTable,
                 Configs.Instance.Shapes2Centroids,
                 Configs.Instance.ShowDirections,
                 Configs.Instance.ShowNodes,
                 Configs.Instance.SmartAddData,
                 Configs.Instance.SortFeaturesOrRecords,
                 Configs.Instance.SplitPolygons,
                 Configs.Instance.StartEditingSelectedLayer,
                 Configs.Instance.TableRestructure,
                 Configs.Instance.TableStatistics,
                 Configs.Instance.UpdateNotification,
                 Configs.Instance.ChangeDatasources,
                 Configs.Instance.FeatureStatistics,
               };
      }
    }
  }
}
