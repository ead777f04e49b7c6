using System;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Framework;
using Microsoft.Win32;
using SoldeVik.MultipleLayouts.Extension;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.Configs.Interfaces;
using SoldeVik.Utils.Configurator.ConfigManager;
using IxdaVan;

namespace SoldeVik.MultipleLayouts.Configuration
{
  [ConfigKeyName("Multiple layouts")]
  public sealed class MultipleMapLayoutsConfig : TopConfig, IMultipleMapLayoutsConfig
  {
    private const string DontShowMeThisDialogAgainKeyName =
        "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\DontShowMeThisDialogAgain";

    private const string CategoryResourceKey = "MultipleMapLayoutsConfig_Name";

#region Constructor

    internal MultipleMapLayoutsConfig(IConfigManager configManager)
        : base(configManager)
    {
    }

#endregion Constructor

#region BaseProperties

    public override ConfigGroup Group => ConfigGroup.Other;

    public override string Name => Resource.LocalizedName;

    public override int? GetHelpId()
    {
      return 10096;
    }

    #endregion BaseProperties

    #region IMultipleMapLayoutsConfig interface

    [DefaultValue(true)]
    [Browsable(false)]
    [ConfigValueName("Enabled")]
    public bool EnabledRegistryValue { get; set; }
    
    [DefaultValue(true)]
    [Browsable(true)]
    [CategoryLocalizable(typeof(Resource), CategoryResourceKey)]
    [DisplayNameLocalizable(typeof(Resource), "MultipleMapLayoutsConfig_MultipleMapLayouts_DisplayName")]
    [DescriptionLocalizable(typeof(Resource), "MultipleMapLayoutsConfig_MultipleMapLayouts_Description")]
    public bool EnabledExtensionValue { get; set; }

    [DisplayNameLocalizable(typeof(Resource), "MultipleMapLayoutsConfig_ShowMessageAboutMapLogic_DisplayName")]
    [DefaultValue(true)]
    [CategoryLocalizable(typeof(Resource), CategoryResourceKey)]
    [DescriptionLocalizable(typeof(Resource), "MultipleMapLayoutsConfig_ShowMessageAboutMapLogic_Description")]
    public bool ShowMessageAboutMapLogic { get; set; }

    #endregion IMultipleMapLayoutsConfig interface

    #region Base overrides methods
    
    public override void LoadPropertes()
    {
      base.LoadPropertes();
      EnabledExtensionValue = EnabledRegistryValue;

      using (var regKey = Registry.CurrentUser.OpenSubKey(DontShowMeThisDialogAgainKeyName, false))
      {
        ShowMessageAboutMapLogic = regKey == null || !Array.Exists(regKey.GetValueNames(),
          valueName => string.Equals(valueName, "{E34FDD1D-A0C9-43A5-AEE8-FD6CAF520A43}",
            StringComparison.InvariantCultureIgnoreCase));
      }
    }

    public override void ApplyChanges()
    {
      EnabledRegistryValue = EnabledExtensionValue;

      var extension = ActualMultipleLayoutsExtension.AppContext?.FindExtension(ComIdentifiers2.LayoutsExtensionId) as IMultipleLayoutsExtension;
      if (extension != null)
      {
        extension.Enabled = EnabledExtensionValue;
      }

      base.ApplyChanges();

      using (var regKey = Registry.CurrentUser.OpenSubKey(DontShowMeThisDialogAgainKeyName, true))
      {
        if (regKey != null)
        {
          if (ShowMessageAboutMapLogic)
          {
            regKey.DeleteValue("{E34FDD1D-A0C9-43A5-AEE8-FD6CAF520A43}", false);
          }
          else
          {
            regKey.SetValue("{E34FDD1D-A0C9-43A5-AEE8-FD6CAF520A43}", "no", RegistryValueKind.String);
          }
        }
      }
    }

  #endregion Base overrides methods
}}
