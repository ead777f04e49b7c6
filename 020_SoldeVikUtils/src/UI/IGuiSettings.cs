/*
 * Contract with SaveSettings and LoadSettings, each taking a string-keyed dictionary of objects.
 */
using System.Collections.Generic;

namespace SoldeVik.Utils.UI
{
    public interface IGuiSettings
    {
        void SaveSettings(IDictionary<string, object> settings);
        void LoadSettings(IDictionary<string, object> settings);
    }
}
