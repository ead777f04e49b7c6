/*
 * Holds the settings for exporting a table to HTML. It follows the same TopConfig pattern of fixed
 * group, resource texts and help id, and adds settings for domain descriptions, opening the
 * result, field aliases, a template index and a hidden XSL template path. GetWrappedProperties
 * builds the descriptor list through ConfigConverter and then swaps the TemplateIndex entry for an
 * XslTemplatePropertyDescriptor that carries the current index. IsIdx is the predicate that finds
 * that entry by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Base;
using System.Linq.Expressions;
using SoldeVik.Utils.Configurator.PropertyDescriptors;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Export Table to Html")]
    public sealed class Export2HtmlConfig : TopConfig
    {
        #region Constants

        private const string configName = "Export2HtmlConfig_Name";

        #endregion
        

        #region Private fields

        private bool _exportDomainDescriptions;
        private bool _openFileAfterCreation;
        private string _xslTemplatesPath;
        private int _templateIndex;
        private bool _exportFieldAliases;

        #endregion

        #region Constructors

        internal Export2HtmlConfig(IConfigManager configMgr)
            : base(configMgr)
        {
        }
        #endregion

        #region Public properties

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.Export2HtmlConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.Export2HtmlConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.Export2HtmlConfig_Message; }
        }

        public override int? GetHelpId()
        {
            return 10202;
        }

        [ConfigValueName("DomainDescriptions"),
        CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "Export2HtmlConfig_ExportDomainDescriptions_Description"),
        DisplayNameLocalizable(typeof (Resource), "Export2HtmlConfig_ExportDomainDescriptions_DisplayName"),
        DefaultValue(false)]
        public bool ExportDomainDescriptions
        {
            get { return _exportDomainDescriptions; }
            set { _exportDomainDescriptions = value; }
        }

        [ConfigValueName("OpenAfterCreation"),
        CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "Export2HtmlConfig_OpenFileAfterCreation_Description"),
        DisplayNameLocalizable(typeof (Resource), "Export2HtmlConfig_OpenFileAfterCreation_DisplayName"),
        DefaultValue(false)]
        public bool OpenFileAfterCreation
        {
            get { return _openFileAfterCreation; }
            set { _openFileAfterCreation = value; }
        }

        /// <summary>
        /// Browsable(false) hides this from property grids, and the private setter means only this
        /// class can assign it. The declared default is a folder path that starts with a backslash.
        /// </summary>
        [ConfigValueName("XslTemplatesPath"),
        CategoryLocalizable(typeof (Resource), configName),
        Browsable(false),
        DefaultValue(@"\Resources\XSLTemplates")]
        public string XslTemplatesPath
        {
            get { return _xslTemplatesPath; }
            private set { _xslTemplatesPath = value; }
        }

        /// <summary>
        /// Plain int with no range check; GetWrappedProperties swaps its descriptor, so its display
        /// and editing go through XslTemplatePropertyDescriptor.
        /// </summary>
        [ConfigValueName("TemplateIndex"),
        CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "Export2HtmlConfig_TemplateIndex_Description"),
        DisplayNameLocalizable(typeof (Resource), "Export2HtmlConfig_TemplateIndex_DisplayName"),
        DefaultValue(0)]
        public int TemplateIndex
        {
            get { return _templateIndex; }
            set { _templateIndex = value; }
        }

        [ConfigValueName("ExportFieldAliases"),
        CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "Export2HtmlConfig_ExportFieldAliases_Description"),
        DisplayNameLocalizable(typeof (Resource), "Export2HtmlConfig_ExportFieldAliases_DisplayName"),
        DefaultValue(false)]
        public bool ExportFieldAliases
        {
            get { return _exportFieldAliases; }
            set { _exportFieldAliases = value; }
        }

        #endregion

        #region Public Methods

        public override List<PropertyDescriptor> GetWrappedProperties()
        {
            // Every property of this object via TypeDescriptor, used below only to fetch the
            // original TemplateIndex descriptor by name.
            var basePropertyCollection = TypeDescriptor.GetProperties(this);
            List<PropertyDescriptor> descriptors = ConfigConverter.GetPropertyDescriptorCollection(this);
            // FindIndex returns -1 when no descriptor satisfies IsIdx, for example when
            // ConfigConverter leaves TemplateIndex out of the list.
            int idx = descriptors.FindIndex(IsIdx);

            if (idx < 0)
            {
                // Throws an ApplicationException with no message instead of returning the list
                // without the wrapper.
                throw new ApplicationException();
            }

            //replace property descriptor, wrapping template index value
            descriptors[idx] = new XslTemplatePropertyDescriptor(basePropertyCollection[ReflectionUtils.GetName(() => TemplateIndex)], TemplateIndex);
            return descriptors;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Predicate for FindIndex: true when the descriptor's Name equals, case-sensitively, the
        /// string ReflectionUtils.GetName returns for the TemplateIndex lambda.
        /// </summary>
        private bool IsIdx(PropertyDescriptor descriptor)
        {
            return descriptor.Name.Equals(ReflectionUtils.GetName(() => TemplateIndex));
        }

        #endregion
    }
}
