/*
 * Lets a property grid show a track history setting as a two-choice boolean entry while keeping
 * its sub-settings expandable. The standardValues table pairs a wrapped config with its display
 * text for each EnableHistory state. GetStandardValues rebuilds that table from the config being
 * edited, and ConvertTo and ConvertFrom both search it, so the pairs they see are the ones from
 * the last rebuild. ConvertFrom does not build a new config: it flips EnableHistory on the one
 * already held by the edited object, so the other flags survive the change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.Configs.Interfaces;

namespace MetadataEditor.Common.Configurator
{
    /// <summary>
    /// Provides a type converter that shows track history settings as a boolean choice.
    /// </summary>
    public sealed class TrackHistoryConverter : TypeConverter
    {
        /// <summary>
        /// Holds exactly two entries, one with EnableHistory true and one with it false, each
        /// mapped to the matching boolean display text; searches assume both keys are present.
        /// </summary>
        private Dictionary<DynamicObject<MetadataEditorConfig.TrackHistoryConfig>, string> standardValues;
        public TrackHistoryConverter()
        {
            // Gives ConvertTo and ConvertFrom a table to search even before GetStandardValues has
            // run; these entries carry default values for every flag except EnableHistory.
            this.standardValues = new Dictionary<DynamicObject<MetadataEditorConfig.TrackHistoryConfig>, string>
            {
                {
                    new DynamicObject<MetadataEditorConfig.TrackHistoryConfig>(new MetadataEditorConfig.TrackHistoryConfig { EnableHistory = true }),
                    SoldeVik.Utils.Configurator.Resource.Converter_Boolean_True
                },
                {
                    new DynamicObject<MetadataEditorConfig.TrackHistoryConfig>(new MetadataEditorConfig.TrackHistoryConfig { EnableHistory = false }),
                    SoldeVik.Utils.Configurator.Resource.Converter_Boolean_False
                }
            };
        }
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // If the edited instance is not a wrapped top config holding a MetadataEditorConfig,
            // the source falls back to a fresh TrackHistoryConfig, so the choices carry default
            // sub-flags.
            DynamicObject<TopConfig> dynamicObject = context.Instance as DynamicObject<TopConfig>;
            MetadataEditorConfig metadataEditorConfig = ((dynamicObject != null) ? (dynamicObject.WrappedTypedObject as MetadataEditorConfig) : null);
            ITrackHistoryConfig trackHistoryConfig = (metadataEditorConfig != null) ? metadataEditorConfig.TrackHistory : new MetadataEditorConfig.TrackHistoryConfig();
            // Copies the four change-tracking flags from the current config into both choices, so
            // picking true or false in the list changes only EnableHistory; for example, with
            // EditSessions true both choices keep EditSessions true.
            this.standardValues = new Dictionary<DynamicObject<MetadataEditorConfig.TrackHistoryConfig>, string>
            {
                {
                    new DynamicObject<MetadataEditorConfig.TrackHistoryConfig>(new MetadataEditorConfig.TrackHistoryConfig
                    {
                        EnableHistory = true,
                        ChangesInMXD = trackHistoryConfig.ChangesInMXD,
                        ChangesInMetadata = trackHistoryConfig.ChangesInMetadata,
                        ChangesMadeWithIdentifyPro = trackHistoryConfig.ChangesMadeWithIdentifyPro,
                        EditSessions = trackHistoryConfig.EditSessions
                    }),
                    SoldeVik.Utils.Configurator.Resource.Converter_Boolean_True
                },
                {
                    new DynamicObject<MetadataEditorConfig.TrackHistoryConfig>(new MetadataEditorConfig.TrackHistoryConfig
                    {
                        EnableHistory = false,
                        ChangesInMXD = trackHistoryConfig.ChangesInMXD,
                        ChangesInMetadata = trackHistoryConfig.ChangesInMetadata,
                        ChangesMadeWithIdentifyPro = trackHistoryConfig.ChangesMadeWithIdentifyPro,
                        EditSessions = trackHistoryConfig.EditSessions
                    }),
                    SoldeVik.Utils.Configurator.Resource.Converter_Boolean_False
                }
            };
            // Offers the wrapped configs themselves as list items, in table order: the true entry
            // first, then the false entry.
            return new StandardValuesCollection(this.standardValues.Select((KeyValuePair<DynamicObject<MetadataEditorConfig.TrackHistoryConfig>, string> keyValuePair) => keyValuePair.Key).ToArray<DynamicObject<MetadataEditorConfig.TrackHistoryConfig>>());
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            bool flag = destType == typeof(string);
            if (flag)
            {
                if (value != null)
                {
                    DynamicObject<MetadataEditorConfig.TrackHistoryConfig> dynamicObject = value as DynamicObject<MetadataEditorConfig.TrackHistoryConfig>;
                    // Accepts either the wrapper or a bare TrackHistoryConfig; anything else, and
                    // a null value, falls through to the base conversion.
                    MetadataEditorConfig.TrackHistoryConfig trackHistoryConfig = ((dynamicObject != null) ? dynamicObject.WrappedTypedObject : (value as MetadataEditorConfig.TrackHistoryConfig));
                    if (trackHistoryConfig != null)
                    {
                        bool @bool = trackHistoryConfig.EnableHistory;
                        // Text is chosen by EnableHistory alone; a config with EnableHistory false
                        // and every other flag true still shows the false text.
                        return this.standardValues.First((KeyValuePair<DynamicObject<MetadataEditorConfig.TrackHistoryConfig>, string> keyValuePair) => keyValuePair.Key.WrappedTypedObject.EnableHistory == @bool).Value;
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destType);
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            if (srcType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, srcType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string trackHistory = value as string;
            if (trackHistory != null)
            {
                try
                {
                    // Display text is matched by exact string equality; text that matches neither
                    // entry makes First throw, which the catch below turns into an
                    // ArgumentException naming the rejected text.
                    KeyValuePair<DynamicObject<MetadataEditorConfig.TrackHistoryConfig>, string> keyValuePair = this.standardValues.First((KeyValuePair<DynamicObject<MetadataEditorConfig.TrackHistoryConfig>, string> e) => e.Value.Equals(trackHistory));
                    bool enableHistory = keyValuePair.Key.WrappedTypedObject.EnableHistory;
                    DynamicObject<TopConfig> dynamicObject = context.Instance as DynamicObject<TopConfig>;
                    // Reads the config currently held by the first track history property
                    // descriptor of the edited object, rather than using the table key, so the
                    // live object is the one changed.
                    DynamicObject<MetadataEditorConfig.TrackHistoryConfig> dynamicObject2 = ((PropertyDescriptor)dynamicObject.GetProperties().OfType<MetadataTrackHistoryPropertyDescriptor>().FirstOrDefault<MetadataTrackHistoryPropertyDescriptor>()).GetValue(dynamicObject) as DynamicObject<MetadataEditorConfig.TrackHistoryConfig>;
                    // Mutates the existing config in place, so sub-flags set earlier in the grid
                    // are kept.
                    dynamicObject2.WrappedTypedObject.EnableHistory = enableHistory;
                    // Returns a new wrapper around the same config and its existing property set,
                    // so the grid sees a new value object while the data stays shared.
                    DynamicObject<MetadataEditorConfig.TrackHistoryConfig> dynamicObject3 = new DynamicObject<MetadataEditorConfig.TrackHistoryConfig>(dynamicObject2.WrappedTypedObject, dynamicObject2.GetProperties());
                    return dynamicObject3;
                }
                catch (Exception innerException)
                {
                    // Any failure in the lookup or cast chain, such as an instance that is not a
                    // wrapped top config, is reported as one argument error wrapping the cause.
                    throw new ArgumentException(string.Format(SoldeVik.Utils.Configurator.Resource.Converter_ConvertFromError, trackHistory, "PropertyValue"), innerException);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Exposes only properties marked Browsable(true) on the value, which lets the grid
            // expand the entry into its individual tracking flags.
            return TypeDescriptor.GetProperties(value, new Attribute[] { new BrowsableAttribute(true) });
        }
    }
}
