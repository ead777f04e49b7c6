/*
 * Persists a TopConfig. Load returns nothing, so it works on the passed instance.
 */
using SoldeVik.Utils.Configurator.Configs.Base;

namespace SoldeVik.Utils.Configurator.ConfigManager
{
    public interface IConfigManager
    {
        void Save(TopConfig topConfig);
        void Load(TopConfig topConfig);
    }
}
