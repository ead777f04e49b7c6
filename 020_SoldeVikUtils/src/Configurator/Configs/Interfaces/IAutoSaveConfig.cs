/*
 * Settings contract for automatic saving: an on/off flag, a period in minutes and a folder string.
 */
namespace SoldeVik.Utils.Configurator.Configs.Interfaces {
    public interface IAutoSaveConfig: IConfig {
        bool EnableAutoSave { get; set; }
        int PeriodInMinutes { get; set; }
        string Folder { get; set; }
    }
}
