/*
 * Base for nested configuration objects; it reports no property names to exclude, so every
 * property is passed on to conversion.
 */
using System.Collections.Generic;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager;
using System.Reflection.Emit;

namespace SoldeVik.Utils.Configurator.Configs.Base
{
    public abstract class InnerConfig : Config
    {
        public override List<string> GetNotConvertedPropertyNames()
        {
            return new List<string>();
        }
    }
}
