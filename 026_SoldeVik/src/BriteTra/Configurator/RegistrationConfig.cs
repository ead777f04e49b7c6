namespace BriteTra.Configurator
{
  using System.ComponentModel;
  using SoldeVik.Utils.Configurator;
  using SoldeVik.Utils.Configurator.Attributes;
  using SoldeVik.Utils.Configurator.Configs.Base;
  using SoldeVik.Utils.Configurator.Configs.Interfaces;
  using SoldeVik.Utils.Configurator.ConfigManager;

  /// <summary>
  /// Registration config.
  /// </summary>
  public sealed class RegistrationConfig : TopConfig, IConfig, IRegistrationConfig
  {
    /// <summary>
    /// The category resource key.
    /// </summary>
    private const string CategoryResourceKey = "RegistrationConfig_Name";

    /// <summary>
    /// Initializes a new instance of the <see cref="RegistrationConfig"/> class.
    /// </summary>
    /// <param name="configManager">The config manager</param>
    internal RegistrationConfig(IConfigManager configManager)
      : base(configManager)
    {
    }

    /// <summary>
    /// Gets the config group. 
    /// </summary>
    public override ConfigGroup Group
    {
      get { return ConfigGroup.Other; }
    }

    /// <summary>
    /// Gets the config name.
    /// </summary>
    public override string Name
    {
      get { return Resource.RegistrationConfigName; }
    }

    /// <summary>
    /// Gets the help ID.
    /// </summary>
    /// <returns>Help page id.</returns>
    public override int? GetHelpId()
    {
      return 10022;
    }

    /// <summary>
    /// Gets the user name.
    /// </summary>
    [CategoryLocalizable(typeof(Resource), CategoryResourceKey)]
    [DisplayNameLocalizable(typeof(Resource), "RegistrationConfig_RegistrationName_DisplayName")]
    [DefaultValueLocalizable(typeof(Resource), "RegistrationConfig_RegistrationName_Unregistered")]
    [ReadOnly(true)]
    [DescriptionLocalizable(typeof(Resource), "RegistrationConfig_RegistrationName_Description")]
    public string RegistrationName { get; private set; }

    /// <summary>
    /// Gets the company name.
    /// </summary>
    [CategoryLocalizable(typeof(Resource), CategoryResourceKey)]
    [DisplayNameLocalizable(typeof(Resource), "RegistrationConfig_CompanyName_DisplayName")]
    [DefaultValueLocalizable(typeof(Resource), "RegistrationConfig_RegistrationName_Unregistered")]
    [ReadOnly(true)]
    [DescriptionLocalizable(typeof(Resource), "RegistrationConfig_CompanyName_Description")]
    public string CompanyName { get; private set; }

    /// <summary>
    /// Loads a configuration options.
    /// </summary>
    public override void LoadPropertes()
    {
      string userName = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Owner;
      RegistrationName = !string.IsNullOrEmpty(userName) 
                           ? userName
                           : BriteTra.Resources.Resource.AboutForm_NoUserName;

      string companyName = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Company;
      CompanyName = !string.IsNullOrEmpty(companyName)
                    ? companyName
                    : BriteTra.Resources.Resource.AboutForm_NoCompanyName;
    }

    /// <summary>
    /// Applies the changes.
    /// </summary>
    public override void ApplyChanges()
    {
    }
  }
}
