/*
 * Exposes the culture to use for the user interface.
 */
using System.Globalization;

namespace SoldeVik.Utils.Configurator.Configs
{
    public interface ILanguageConfig
    {
        CultureInfo UICulture { get; }
    }
}
