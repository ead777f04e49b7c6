/*
 * Read-only settings contract exposing a registration name and a company name.
 */
namespace SoldeVik.Utils.Configurator.Configs.Interfaces {
    public interface IRegistrationConfig : IConfig {
        string RegistrationName { get; }
        string CompanyName { get; }
    }
}
