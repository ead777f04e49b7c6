/*
 * Settings contract of three read-write flags: two enable values and a message toggle.
 */
namespace SoldeVik.Utils.Configurator.Configs.Interfaces {
    public interface IMultipleMapLayoutsConfig : IConfig {
        bool EnabledRegistryValue { get; set; }
        bool EnabledExtensionValue { get; set; }
        bool ShowMessageAboutMapLogic { get; set; }
    }
}
