/*
 * Declares the user-editable settings for creating a grid from points and places them in the
 * Components group of the configurator. Each setting is a plain property over a private field.
 * Each carries a storage key, a localized display name and description, a shared category and a
 * declared default. The overridden Name, Message and ToolTip read fixed resource strings, and the
 * help id is a fixed number. No setter checks or converts its input.
 */
using System.ComponentModel;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.AL;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Create Grid from Points")]
    public sealed class CreateGridFromPointsConfig : TopConfig
    {
        /// <summary>
        /// This is a resource key, not display text. It is passed to every CategoryLocalizable
        /// below, so all five settings fall in one category, while the Name property returns the
        /// localized string itself.
        /// </summary>
        const string _name = "CreateGridFromPointsConfig_Name";

        /// <summary>
        /// The constructor is internal, so instances are created from inside this assembly. The
        /// manager is handed straight to the TopConfig constructor.
        /// </summary>
        internal CreateGridFromPointsConfig(IConfigManager parent)
            : base(parent)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.CreateGridFromPointsConfig_Name; }
        }

        public override string Message
        {
            get { return Resource.CreateGridFromPointsConfig_Message; }
        }

        public override string ToolTip
        {
            get { return Resource.CreateGridFromPointsConfig_ToolTip; }
        }

        /// <summary>
        /// The int? return type allows null, but this override never returns it; it always gives
        /// the same help id.
        /// </summary>
        public override int? GetHelpId()
        {
            return 10082;
        }

        #region -----------------------  Configuration  ---------------------------

        /// <summary>
        /// By the language rules this field starts at zero; 256 appears only in the DefaultValue
        /// attribute. The setter accepts any int, including zero or negative values.
        /// </summary>
        int _MinGridSize;

        [ConfigValueName("minGridSize")]
        [DisplayNameLocalizable(typeof(Resource), "CreateGridConfig_MinGridSize_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "CreateGridConfig_MinGridSize_Description")]
        [CategoryLocalizable(typeof(Resource), _name)]
        [DefaultValue(256)]
        public int MinGridSize
        {
            get { return _MinGridSize; }
            set { _MinGridSize = value; }
        }

        /// <summary>
        /// Its ConfigValueName key is "addResultTo", not the property name, so renaming the
        /// property does not change that string.
        /// </summary>
        bool _AddResultToMap;

        [ConfigValueName("addResultTo")]
        [DisplayNameLocalizable(typeof(Resource), "Configs_AddToMap_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "Configs_AddToMap_Description")]
        [CategoryLocalizable(typeof(Resource), _name)]
        [DefaultValue(true)]
        public bool AddResultToMap
        {
            get { return _AddResultToMap; }
            set { _AddResultToMap = value; }
        }

        /// <summary>
        /// The field starts at the enum's zero value, which need not be the GxEsriGridRasterType
        /// named as the default below.
        /// </summary>
        GxRasterType _RasterType;

        [ConfigValueName("gxRasterType")]
        [DisplayNameLocalizable(typeof(Resource), "CreateGridConfig_RasterType_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "CreateGridConfig_RasterType_Description")]
        [CategoryLocalizable(typeof(Resource), _name)]
        [DefaultValue(GxRasterType.GxEsriGridRasterType)]
        public GxRasterType RasterType
        {
            get { return _RasterType; }
            set { _RasterType = value; }
        }

        RegressionMethod _InterpolationMethod;

        [ConfigValueName("interpolationMethod")]
        [DisplayNameLocalizable(typeof(Resource), "CreateGridFromPointsConfig_InterpolationMethod_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "CreateGridFromPointsConfig_InterpolationMethod_Description")]
        [CategoryLocalizable(typeof(Resource), _name)]
        [DefaultValue(RegressionMethod.LinearRadialConstantTending)]
        public RegressionMethod InterpolationMethod
        {
            get { return _InterpolationMethod; }
            set { _InterpolationMethod = value; }
        }

        /// <summary>
        /// The declared default is .99, but the setter stores any double unchecked, including
        /// values outside 0 to 1, NaN or infinity.
        /// </summary>
        double _OutlierProbability;

        [ConfigValueName("outlierProbability")]
        [DisplayNameLocalizable(typeof(Resource), "CreateGridFromPointsConfig_OutlierProbability_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "CreateGridFromPointsConfig_OutlierProbability_Description")]
        [CategoryLocalizable(typeof(Resource), _name)]
        [DefaultValue(.99)]
        public double OutlierProbability
        {
            get { return _OutlierProbability; }
            set { _OutlierProbability = value; }
        }

        #endregion
    }
}
