namespace SoldeVik.AttributeInfo.Persistence
{
    using global::IxdaVan;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using SoldeVik.Utils.Configurator;
    using SoldeVik.Utils.Configurator.Attributes;
    using Configurator = SoldeVik.Utils.Configurator;
    /// <summary>
    /// Configuration for Open Attribute Table
    /// </summary>
    [ConfigKeyName("OpenTable")]
    public sealed class OpenAttributeTableConfig : Configurator.Configs.Base.TopConfig, Configurator.Configs.Interfaces.IOpenAttributeTable
    {
        private Configurator.Configs.Interfaces.DrawFeatureImageMode _featurePreview;

        private const string CategoryResourceKey = "OpenAttributeTableConfig_Name";

        /// <summary>
        /// New instance of <see cref="OpenAttributeTableConfig"/>
        /// </summary>
        internal OpenAttributeTableConfig(Configurator.ConfigManager.IConfigManager configManager)
            : base(configManager)
        {
        }

        /// <summary>
        /// Configuration group of this config <see cref="Configurator.ConfigGroup"/>
        /// </summary>
        public override ConfigGroup Group
        {
            get
            {
                return ConfigGroup.AttributeTools;
            }
        }

        /// <summary>
        /// Name associated with the category of this config shown in the Configuration Dialog, such as: "Bookmarks" or "Floater"
        /// </summary>
        public override string Name
        {
            get
            {
                return AttributeInfo.Properties.Resources.OpenAttributeTableConfig_Name;
            }
        }
        /// <summary>
        /// Resource id for help content relevent to this config panel.
        /// </summary>
        /// <returns>Help Resource id of type <see cref="Nullable(T)"/></returns>
        public override Nullable<int> GetHelpId()
        {
            return 10097;
        }

        /// <summary>
        /// The default open table in mode.
        /// </summary>
        /// <value>The default open table mode.</value>
        [ConfigValueName("DefaultOpenTableMode")]
        [DescriptionLocalizable(typeof(AttributeInfo.Properties.Resources), "OpenAttributeTableConfig_OpenTableIn_Description")]
        [DisplayNameLocalizable(typeof(AttributeInfo.Properties.Resources), "OpenAttributeTableConfig_OpenTableIn_DisplayName")]
        [CategoryLocalizable(typeof(AttributeInfo.Properties.Resources), "OpenAttributeTableConfig_Name")]
        [DefaultValue(Configurator.Configs.Interfaces.OpenAttributeTableMode.OpenInDocked)]
        public Configurator.Configs.Interfaces.OpenAttributeTableMode OpenAttributeTableMode
        {
            get;
            set;
        }

        [DescriptionLocalizable(typeof(AttributeInfo.Properties.Resources), "OpenAttributeTableConfig_FeaturePreview_Description")]
        [DisplayNameLocalizable(typeof(AttributeInfo.Properties.Resources), "OpenAttributeTableConfig_FeaturePreview_DisplayName")]
        [DefaultValue(Configurator.Configs.Interfaces.DrawFeatureImageMode.OnDemand)]
        [ConfigValueName("DrawFeatureImageMode")]
        [CategoryLocalizable(typeof(AttributeInfo.Properties.Resources), "OpenAttributeTableConfig_Name")]
        public Configurator.Configs.Interfaces.DrawFeatureImageMode DrawFeatureImageMode
        {
            get
            {
                return this._featurePreview;
            }

            set
            {
                if (this._featurePreview != value)
                {
                    if (!System.Enum.IsDefined(typeof(Configurator.Configs.Interfaces.DrawFeatureImageMode), value))
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(Configurator.Configs.Interfaces.DrawFeatureImageMode));
                    }

                    this._featurePreview = value;
                    this.OnDrawFeatureImageModeChanged(value);
                }
            }
        }

        #region Helpers

        /// <summary>
        /// For all supported properties return strongly typed <see cref="System.ComponentModel.PropertyDescriptor"/> with additional abilities 
        /// defined in the override for specific property.
        /// This method may be overridden by each new config class to provide custom enum collections.
        /// </summary>
        /// <returns>Collection of strongly typed property descriptors.</returns>
        public override List<PropertyDescriptor> GetWrappedProperties()
        {
            var properties = TypeDescriptor.GetProperties(this);
            var returnProperties = new List<PropertyDescriptor>();
            returnProperties.Add(new SoldeVik.Utils.Configurator.PropertyDescriptors.EnumPropertyDescriptor<Configurator.Configs.Interfaces.OpenAttributeTableMode>(
                        properties[ReflectionUtils.GetName(()=>this.OpenAttributeTableMode)],
                        this.OpenAttributeTableMode,
                        new List<Configurator.Configs.Interfaces.OpenAttributeTableMode>
                        {
                            Configurator.Configs.Interfaces.OpenAttributeTableMode.OpenInDocked, 
                            Configurator.Configs.Interfaces.OpenAttributeTableMode.OpenInFloating,
                            Configurator.Configs.Interfaces.OpenAttributeTableMode.OpenInSingle
                        }));
            returnProperties.Add(new SoldeVik.Utils.Configurator.PropertyDescriptors.EnumPropertyDescriptor<Configurator.Configs.Interfaces.DrawFeatureImageMode>(
                        properties[ReflectionUtils.GetName(()=>this.DrawFeatureImageMode)],
                        this.DrawFeatureImageMode));

            return returnProperties;
        }
        #endregion Helpers

        internal event EventHandler<FeatureImageModeEventArgs> DrawFeatureImageModeChanged;
        internal void OnDrawFeatureImageModeChanged(Configurator.Configs.Interfaces.DrawFeatureImageMode current)
        {
            EventHandler<FeatureImageModeEventArgs> handler = DrawFeatureImageModeChanged;
            if (handler != null)
            {
                handler(null, new FeatureImageModeEventArgs(current));
            }
        }
    }
}
