using System.Collections.Generic;
using System.ComponentModel;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.Configs.Interfaces;
using SoldeVik.Utils.Configurator.PropertyDescriptors;
using IxdaVan;

namespace BriteTra.Configurator
{
	/// <summary>
	///     IxdaVan Pro SmartAddDataConfig using <see cref="ISmartAddDataConfig" />.
	/// </summary>
	[ConfigKeyName("SoldeVik_SmartAddDataCmd")]
	public sealed class SmartAddDataConfig : TopConfig, ISmartAddDataConfig, IConfig
  {
    private const string CategoryResourceKey = "SmartAddDataConfig_Name";

    internal SmartAddDataConfig(IConfigManager configManager) : base(configManager) { }

    /// <summary>
    /// Gets this configuration wrapper Group.
    /// </summary>
    /// <returns>
    /// This configuration wrapper's configuration Group.
    /// </returns>
    public override ConfigGroup Group => ConfigGroup.Toc;

    /// <summary>
    /// Gets the Name of this configuration wrapper derivation.
    /// </summary>
    /// <returns>
    /// Name of this configuration wrapper derivation.
    /// </returns>
    public override string Name => Resource.SmartAddDataConfig_Name;

    /// <summary>
    /// Gets this configuration wrapper Tooltip.
    /// </summary>
    /// <returns>
    /// This configuration wrapper's ToolTip.
    /// </returns>
    public override string ToolTip => BriteTra.Resources.Resource.SmartAddDataCmd_ToolTip;

    /// <summary>
    /// Gets the message.
    /// </summary>
    /// <returns>
    /// The message.
    /// </returns>
    public override string Message => BriteTra.Resources.Resource.SmartAddDataCmd_Message;

    /// <summary>
    /// Gets this configuration wrapper HelpId.
    /// </summary>
    /// <returns>
    /// This configuration wrapper's HelpId.
    /// </returns>
    public override int? GetHelpId() => 10089;

    /// <summary>
    /// Gets the default filter for use in SmartAddData add file button.
    /// </summary>
    [ConfigValueName("GxFilters")]
    [DescriptionLocalizable(typeof (Resource), "SmartAddDataConfig_Filters_Description")]
    [CategoryLocalizable(typeof (Resource), "SmartAddDataConfig_Name")]
    [DisplayNameLocalizable(typeof (Resource), "SmartAddDataConfig_Filters_DisplayName")]
    public Dictionary<string, IList<string>> Filters { get; set; }

    /// <summary>
    ///     Gets or sets whether to replace the default add data command in the context menu.
    /// </summary>
    [ConfigValueName("ReplaceDefaultAddDataInContextMenu")]
    [DisplayNameLocalizable(typeof (Resource), "SmartAddDataConfig_ReplaceInTOCContextMenu_DisplayName")]
    [DescriptionLocalizable(typeof (Resource), "SmartAddDataConfig_ReplaceInTOCContextMenu_Description")]
    [DefaultValue(false)]
    [CategoryLocalizable(typeof (Resource), "SmartAddDataConfig_Name")]
    public bool ReplaceInTOCContextMenu { get; set; }

    /// <summary>
    ///     Gets or sets the number of previously loaded paths to keep in memory.
    /// </summary>
    [ConfigValueName("HistoryDeep")]
    [DefaultValue(10)]
    [Browsable(false)]
    public int HistoryDeep { get; set; }

    /// <summary>
    ///     Gets or sets if SmartAddData should zoom to newly loaded layers.
    /// </summary>
    [ConfigValueName("ZoomToLayers")]
    [Browsable(false)]
    [DefaultValue(false)]
    public bool ZoomToLayers { get; set; }

    /// <summary>
    ///     Gets or sets if SmartAddData should also label layers added.
    /// </summary>
    [ConfigValueName("LabelLayers")]
    [Browsable(false)]
    [DefaultValue(false)]
    public bool LabelLayers { get; set; }

    /// <summary>
    ///     Gets or sets if SmartAddData should also mark the layer as 'only selectable' if added.
    /// </summary>
    [ConfigValueName("MarkAsOnlySelectable")]
    [Browsable(false)]
    [DefaultValue(false)]
    public bool MarkAsOnlySelectable { get; set; }

    /// <summary>
    ///     Gets or sets if SmartAddData should open attributes table dialog on add.
    /// </summary>
    [ConfigValueName("OpenAttributeTable")]
    [Browsable(false)]
    [DefaultValue(false)]
    public bool OpenAttributeTable { get; set; }

    /// <summary>
    ///     Gets or sets where to add layer.
    /// </summary>
    [ConfigValueName("AddLayerIn")]
    [Browsable(false)]
    [DefaultValue(AddInGroup.Default)]
    public AddInGroup AddLayerIn { get; set; }

    public override void LoadPropertes()
    {
      base.LoadPropertes();

      if (Filters == null || Filters.Count == 0)
      {
        Filters = DictionaryPropertyDescriptor.DefaultFilters;
      }
    }

    public override List<PropertyDescriptor> GetWrappedProperties()
    {
      var properties = System.ComponentModel.TypeDescriptor.GetProperties(this);
      var result = new List<PropertyDescriptor>
      {
        new DictionaryPropertyDescriptor(properties[ReflectionUtils.GetName(() => Filters)], Filters),
        new BoolPropertyDescriptor(properties[ReflectionUtils.GetName(() => ReplaceInTOCContextMenu)], 
          ReplaceInTOCContextMenu),
      };
      return result;
    }
  }
}
