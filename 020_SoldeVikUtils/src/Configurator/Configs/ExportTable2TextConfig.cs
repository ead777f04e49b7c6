/*
 * Holds the settings for exporting a table to text as a TopConfig under the key name "Export Table
 * to Text" in the Components group. Its four properties are plain get/set wrappers over private
 * fields, each with localized attributes, a ConfigValueName and a DefaultValue. The class does not
 * override GetWrappedProperties, so it adds no editor wrappers of its own.
 */
using System.ComponentModel;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Export Table to Text")]
    public sealed class ExportTable2TextConfig : TopConfig
    {
        private const string _name = "ExportTable2TextConfig_Name";
        private TextEncoding _textencoding;
        private bool _exportdomaindescription;
        private bool _openTextAfterCreation;
        private bool _exportFieldAliases;

        /// <summary>
        /// Internal, so only code in this assembly creates it; the manager goes straight to
        /// TopConfig.
        /// </summary>
        internal ExportTable2TextConfig(IConfigManager configManager)
            : base(configManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.ExportTable2TextConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.ExportTable2TextConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.ExportTable2TextConfig_Message; }
        }

        public override int? GetHelpId()
        {
            return 10050;
        }

        /// <summary>
        /// Property and enum type share the name TextEncoding; the ConfigValueName is "codePage"
        /// and the declared default WindowsAnsi.
        /// </summary>
        [DefaultValue(TextEncoding.WindowsAnsi)]
        [DescriptionLocalizable(typeof(Resource), "ExportTable2TextConfig_TextEncoding_Description")]
        [ConfigValueName("codePage")]
        [DisplayNameLocalizable(typeof(Resource), "ExportTable2TextConfig_TextEncoding_DisplayName")]
        [CategoryLocalizable(typeof(Resource), "ExportTable2TextConfig_Name")]
        public TextEncoding TextEncoding
        {
            get { return _textencoding; }
            set { _textencoding = value; }
        }

        /// <summary>
        /// ConfigValueName "DomainDescriptions" starts with a capital letter, unlike the camelCase
        /// names of the KML config.
        /// </summary>
        [DefaultValue(false)]
        [DisplayNameLocalizable(typeof(Resource), "ExportTable2TextConfig_ExportDomainDescriptions_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExportTable2TextConfig_ExportDomainDescriptions_Description")]
        [ConfigValueName("DomainDescriptions")]
        [CategoryLocalizable(typeof(Resource), "ExportTable2TextConfig_Name")]
        public bool ExportDomainDescriptions
        {
            get { return _exportdomaindescription; }
            set { _exportdomaindescription = value; }
        }

        /// <summary>
        /// Backed by _openTextAfterCreation, while the ConfigValueName is "OpenAfterCreation"; none
        /// of the three names match.
        /// </summary>
        [DefaultValue(false)]
        [ConfigValueName("OpenAfterCreation")]
        [DescriptionLocalizable(typeof(Resource), "ExportTable2TextConfig_OpenFileAfterCreation_Description")]
        [DisplayNameLocalizable(typeof(Resource), "ExportTable2TextConfig_OpenFileAfterCreation_DisplayName")]
        [CategoryLocalizable(typeof(Resource), "ExportTable2TextConfig_Name")]
        public bool OpenFileAfterCreation
        {
            get { return _openTextAfterCreation; }
            set { _openTextAfterCreation = value; }
        }

        /// <summary>
        /// Attribute order differs from the other properties here, but it carries the same set of
        /// five attributes.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resource), "ExportTable2TextConfig_ExportFieldAliases_DisplayName")]
        [ConfigValueName("ExportFieldAliases")]
        [DescriptionLocalizable(typeof(Resource), "ExportTable2TextConfig_ExportFieldAliases_Description")]
        [DefaultValue(false)]
        [CategoryLocalizable(typeof(Resource), "ExportTable2TextConfig_Name")]
        public bool ExportFieldAliases
        {
            get { return _exportFieldAliases; }
            set { _exportFieldAliases = value; }
        }
    }
}
