/*
 * Per-user configuration section under the key RecentFilesManager that stores the history path
 * list and its maximum length. After loading, the list is trimmed from the front so that at most
 * HistoryDeep paths remain, which keeps the most recently appended paths at the end.
 */
using System.Collections.Generic;
using System.ComponentModel;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Base;

namespace SoldeVik.Common.AL
{
    [ConfigKeyName("RecentFilesManager")]
    public sealed class GxRecentFilesConfig : TopConfig
    {
        private int _historyDeep = 30;

        #region Конструкторы [1]
        internal GxRecentFilesConfig(IConfigManager configManager)
            : base(configManager)
        {
            Children = new List<string>();
        }
        #endregion

        #region Свойства [3/3]

        public override ConfigGroup Group
        {
            get { return ConfigGroup.User; }
        }

        public override string Name
        {
            get { return string.Empty; }
        }
        #endregion

        #region Свойства [4/4]

        [DefaultValue(30)]
        [ConfigValueName("HistoryDeep")]
        public int HistoryDeep
        {
            get { return _historyDeep; }
            // Zero or negative values fall back to the default of 30, so the setter keeps
            // HistoryDeep positive.
            set { _historyDeep = value > 0 ? value : 30; }
        }

        [ConfigValueName("History")]
        public List<string> Children { get; private set; }

        #endregion Свойства [4/4]

        public override void LoadPropertes()
        {
            base.LoadPropertes();
            // Example: with 35 stored paths and HistoryDeep 30, indices 0 to 4 are removed, which
            // are the five earliest-added paths.
            if (Children.Count > HistoryDeep)
                Children.RemoveRange(0, Children.Count - HistoryDeep);
        }
    }
}
