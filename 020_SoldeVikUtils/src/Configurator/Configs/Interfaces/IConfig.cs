namespace SoldeVik.Utils.Configurator.Configs.Interfaces {
    /// <summary>
    /// Marks a settings contract whose implementation is a config: its values are collected with the config that holds it.
    /// </summary>
    public interface IConfig {
    }
}
