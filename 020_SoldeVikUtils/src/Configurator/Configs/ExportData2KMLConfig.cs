/*
 * Holds the user settings for exporting data to KML as a TopConfig registered under the key name
 * "Export Data to KML" in the Components group. Each public property is a plain get/set over a
 * private field and carries a localized category, display name and description, a ConfigValueName
 * string and a DefaultValue. Name, ToolTip and Message are read from Resource strings, and
 * GetHelpId returns a fixed id. GetWrappedProperties builds the property list used for editing. It
 * takes the list from ConfigConverter and swaps in an IntPropertyDescriptor for
 * DefaultAltitudeValue and an EnumPropertyDescriptor for AltitudeMode. If either entry is absent,
 * it fails with an ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.PropertyDescriptors;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Export Data to KML")]
    public sealed class ExportData2KMLConfig : TopConfig
    {
        private KmlImgFormat _kmlImgFormat;
        private bool _showLabels;
        /// <summary>
        /// Backs CreateFolders, whose ConfigValueName is "createFolders"; the field name does not
        /// match either.
        /// </summary>
        private bool _useGroupLayers;
        private bool _useBound;
        private ExportBound _defaultbound;
        private bool _useExtrude;
        private bool _useAltFromField;
        private bool _useOpen3DView;
        private const string _name = "ExportData2KMLConfig_Name";
        /// <summary>
        /// Backs DefaultAltitudeValue, not a flag despite its name; GetWrappedProperties wraps it
        /// with the numbers 0 and 800000.
        /// </summary>
        private int _useExtrudeValue;
        private ExtrudeAltMode _altMode;
        private ExtrudeAltUnits _altUnits;

        /// <summary>
        /// Internal, so only code in this assembly can create the config; the manager is passed
        /// straight to TopConfig.
        /// </summary>
        internal ExportData2KMLConfig(IConfigManager configManager)
            : base(configManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.ExportData2KMLConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.ExportData2KMLConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.ExportData2KMLConfig_Message; }
        }

        public override int? GetHelpId()
        {
            return 10053;
        }

        /// <summary>
        /// DefaultValue only declares Png; the field itself starts at default(KmlImgFormat) until
        /// something assigns it.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExportData2KMLConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExportData2KMLConfig_KmlImageFormat_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExportData2KMLConfig_KmlImageFormat_Description")]
        [ConfigValueName("imageFormat")]
        [DefaultValue(KmlImgFormat.Png)]
        public KmlImgFormat KmlImageFormat
        {
            get { return _kmlImgFormat; }
            set { _kmlImgFormat = value; }
        }

        [CategoryLocalizable(typeof(Resource), "ExportData2KMLConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExportData2KMLConfig_ShowLabels_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExportData2KMLConfig_ShowLabels_Description")]
        [ConfigValueName("showLabels")]
        [DefaultValue(true)]
        public bool ShowLabels
        {
            get { return _showLabels; }
            set { _showLabels = value; }
        }

        [CategoryLocalizable(typeof(Resource), "ExportData2KMLConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExportData2KMLConfig_CreateFolders_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExportData2KMLConfig_CreateFolders_Description")]
        [ConfigValueName("createFolders")]
        [DefaultValue(false)]
        public bool CreateFolders
        {
            get { return _useGroupLayers; }
            set { _useGroupLayers = value; }
        }

        [CategoryLocalizable(typeof(Resource), "ExportData2KMLConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExportData2KMLConfig_UseBoundaries_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExportData2KMLConfig_UseBoundaries_Description")]
        [ConfigValueName("useBound")]
        [DefaultValue(true)]
        public bool UseBoundaries
        {
            get { return _useBound; }
            set { _useBound = value; }
        }

        [CategoryLocalizable(typeof(Resource), "ExportData2KMLConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExportData2KMLConfig_DefaultBoundaries_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExportData2KMLConfig_DefaultBoundaries_Description")]
        [ConfigValueName("boundType")]
        [DefaultValue(ExportBound.Extent)]
        public ExportBound DefaultBoundaries
        {
            get { return _defaultbound; }
            set { _defaultbound = value; }
        }

        [CategoryLocalizable(typeof(Resource), "ExportData2KMLConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExportData2KMLConfig_Extrude_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExportData2KMLConfig_Extrude_Description")]
        [ConfigValueName("extrude")]
        [DefaultValue(false)]
        public bool Extrude
        {
            get { return _useExtrude; }
            set { _useExtrude = value; }
        }

        [CategoryLocalizable(typeof(Resource), "ExportData2KMLConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExportData2KMLConfig_Use3DView_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExportData2KMLConfig_Use3DView_Description")]
        [ConfigValueName("use3DView")]
        [DefaultValue(true)]
        public bool Use3DView
        {
            get { return _useOpen3DView; }
            set { _useOpen3DView = value; }
        }

        [CategoryLocalizable(typeof(Resource), "ExportData2KMLConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExportData2KMLConfig_GetAltitudeFromField_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExportData2KMLConfig_GetAltitudeFromField_Description")]
        [ConfigValueName("extrudeByField")]
        [DefaultValue(false)]
        public bool GetAltitudeFromField
        {
            get { return _useAltFromField; }
            set { _useAltFromField = value; }
        }

        /// <summary>
        /// Declared default 2000 lies between the 0 and 800000 that GetWrappedProperties passes to
        /// IntPropertyDescriptor with this value.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExportData2KMLConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExportData2KMLConfig_DefaultAltitudeValue_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExportData2KMLConfig_DefaultAltitudeValue_Description")]
        [ConfigValueName("extrudeValue")]
        [DefaultValue(2000)]
        public int DefaultAltitudeValue
        {
            get { return _useExtrudeValue; }
            set { _useExtrudeValue = value; }
        }

        /// <summary>
        /// GetWrappedProperties gives this property a list of three ExtrudeAltMode values, and the
        /// declared default RelativeToGround is one of them.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "ExportData2KMLConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExportData2KMLConfig_AltitudeMode_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExportData2KMLConfig_AltitudeMode_Description")]
        [ConfigValueName("extrudeAltMode")]
        [DefaultValue(ExtrudeAltMode.RelativeToGround)]
        public ExtrudeAltMode AltitudeMode
        {
            get { return _altMode; }
            set { _altMode = value; }
        }

        [CategoryLocalizable(typeof(Resource), "ExportData2KMLConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "ExportData2KMLConfig_AltitudeUnits_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ExportData2KMLConfig_AltitudeUnits_Description")]
        [ConfigValueName("extrudeAltUnits")]
        [DefaultValue(ExtrudeAltUnits.Meters)]
        public ExtrudeAltUnits AltitudeUnits
        {
            get { return _altUnits; }
            set { _altUnits = value; }
        }

        /// <summary>
        /// Returns ConfigConverter's descriptor list for this object with two entries replaced by
        /// wrappers, keeping each replaced entry at its original position.
        /// </summary>
        public override List<PropertyDescriptor> GetWrappedProperties()
        {
            // Standard descriptors from TypeDescriptor, looked up by property name below, are the
            // inner descriptors the wrappers are built around.
            var descriptorCollection = TypeDescriptor.GetProperties(this);
            // This list is the one returned; every entry not replaced below stays exactly as
            // ConfigConverter produced it.
            var propertyDescriptorCollection = ConfigConverter.GetPropertyDescriptorCollection(this);

            // The name comes from ReflectionUtils.GetName over a lambda that references the
            // property, so renaming the property either updates the lambda or breaks the build
            // instead of silently missing.
            var index = propertyDescriptorCollection.FindIndex(pd => pd.Name.Equals(ReflectionUtils.GetName(() => DefaultAltitudeValue)));
     
            // A missing entry aborts the whole call with a message-less ApplicationException, so
            // no partly wrapped list is returned.
            if (index == -1)
                throw new ApplicationException();

            // The wrapper receives the TypeDescriptor descriptor, the value DefaultAltitudeValue
            // has at this moment, and 0 and 800000; a later change to the property is not
            // reflected in this argument.
            propertyDescriptorCollection[index] = new IntPropertyDescriptor(
                descriptorCollection[ReflectionUtils.GetName(() => DefaultAltitudeValue)], DefaultAltitudeValue, 0, 800000);

            // index is reused for the second lookup; the first replacement is already stored in
            // the list.
            index = propertyDescriptorCollection.FindIndex(pd => pd.Name.Equals(ReflectionUtils.GetName(() => AltitudeMode)));

            if (index == -1)
                throw new ApplicationException();

            // The list fixes three choices in the order ClampToGround, RelativeToGround, Absolute,
            // and passes the current AltitudeMode value alongside.
            propertyDescriptorCollection[index] = new EnumPropertyDescriptor<ExtrudeAltMode>(
                    descriptorCollection[ReflectionUtils.GetName(() => AltitudeMode)],
                AltitudeMode, new List<ExtrudeAltMode>
                {
                    ExtrudeAltMode.ClampToGround, ExtrudeAltMode.RelativeToGround, ExtrudeAltMode.Absolute
                });

            // Same list instance that ConfigConverter returned, now holding the two wrapped
            // descriptors.
            return propertyDescriptorCollection;
        }
    }
}
