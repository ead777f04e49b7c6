using System.ComponentModel;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// The settings of the Change Datasources tool: how it looks for the data of broken links.
    /// </summary>
    [ConfigKeyName("Change Datasources")]
    public sealed class ChangeDatasourcesConfig : TopConfig
    {
        internal ChangeDatasourcesConfig(IConfigManager cfgManager) : base(cfgManager)
        {
            FixLinks = new FixLinksConfig();
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.ChangeDatasourcesConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.ChangeDatasourcesConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.ChangeDatasourcesConfig_Message; }
        }

        [DisplayNameLocalizable(typeof(Resource), "ChangeDatasourcesConfig_FixLinks_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ChangeDatasourcesConfig_FixLinks_Description")]
        public FixLinksConfig FixLinks { get; private set; }

        public class FixLinksConfig : InnerConfig
        {
            [DefaultValue(AutoCheckDataSourceType.CheckOpenedDocumet)]
            [ConfigValueName("autoCheckDataSource")]
            public AutoCheckDataSourceType AutoCheckDataSource { get; set; }

            [DisplayNameLocalizable(typeof(Resource), "ChangeDatasourcesConfig_FoldersNestingDepth_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "ChangeDatasourcesConfig_FoldersNestingDepth_Description")]
            [DefaultValue(2)]
            [ConfigValueName("foldersNestingDepth")]
            public int FoldersNestingDepth { get; set; }

            [DisplayNameLocalizable(typeof(Resource), "ChangeDatasourcesConfig_SearchInFoldersConnections_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "ChangeDatasourcesConfig_SearchInFoldersConnections_Description")]
            [DefaultValue(true)]
            [ConfigValueName("searchInFoldersConnections")]
            public bool SearchInFoldersConnections { get; set; }

            [DisplayNameLocalizable(typeof(Resource), "ChangeDatasourcesConfig_SearchInSiblingsFolders_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "ChangeDatasourcesConfig_SearchInSiblingsFolders_Description")]
            [DefaultValue(true)]
            [ConfigValueName("searchInSiblingsFolders")]
            public bool SearchInSiblingsFolders { get; set; }

            [DefaultValue(PreferableSearchFolder.OriginalAndDocumentFolders)]
            [ConfigValueName("startSearchFolder")]
            public PreferableSearchFolder StartSearchFolder { get; set; }
        }
    }
}
