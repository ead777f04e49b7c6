/*
 * Loads and saves the properties of a TopConfig object as per-user registry values. Load and Save
 * ask the config for its property descriptors, build the key path from ConfigKeyName attributes on
 * the config type and its group, and read or write one named value per property. Reads look in
 * HKEY_CURRENT_USER first and fall back to HKEY_LOCAL_MACHINE, while writes only go to
 * HKEY_CURRENT_USER. ConverterFactory picks a per-type converter that turns a property value into
 * registry data plus a value kind and back, and most registry and converter failures become null
 * so the property's default applies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;

namespace SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager
{
    public class RegistryConfigManager : IConfigManager
    {
        #region Nested type: ConverterFactory

        internal class ConverterFactory
        {
            /// <summary>
            /// Order matters: string and CultureInfo are classes, so they must be tested before the
            /// IsClass catch-all or they would go through binary serialization, and the marker
            /// style enum must be tested before the generic enum case. Value types not listed here,
            /// including Nullable types such as int?, get null, and callers then store or return
            /// the raw registry data.
            /// </summary>
            internal static IValueConverter CreateConverter(Type type)
            {
                if (type == typeof (bool))
                {
                    return new BoolConverter();
                }
                if (type == typeof (int))
                {
                    return new IntConverter();
                }
                if (type == typeof (double))
                {
                    return new DoubleConverter2();
                }
                if (type == typeof (string))
                {
                    return new StringConverter();
                }
                if (type == typeof (Color))
                {
                    return new ColorConverter();
                }
                if (type.IsEnum)
                {
                    if (type == typeof (esriSimpleMarkerStyle))
                    {
                        return new SimpleMarkerStyleConverter(type);
                    }
                    return new EnumConverter2(type);
                }
                if (type == typeof (System.Globalization.CultureInfo))
                {
                    return new CultureInfoConverter2();
                }
                if (type == typeof (ISpatialReference))
                {
                    return new SpatialReferenceConverter();
                }
                if (type.IsClass)
                {
                    return new BinaryConverter();
                }
                return null;
            }
        }

        #endregion

        #region Nested type: PropertyInfoExtended

        /// <summary>
        /// One configurable property as produced by TopConfig.CollectConfigProperties: the
        /// reflected property, the object it belongs to, the registry value name, and a fallback
        /// value.
        /// </summary>
        public class PropertyInfoExtended
        {
            private PropertyInfo propertyInfo;
            private object instance;
            private string propertyKey;
            private object propertyValue;
            internal PropertyInfo PropertyInfo { get { return propertyInfo; } set { propertyInfo = value; } }
            internal object Instance { get { return instance; } set { instance = value; } }
            internal string PropertyKey { get { return propertyKey; } set { propertyKey = value; } }
            /// <summary>
            /// Used as the default: Load assigns it when nothing readable is stored, and Save skips
            /// writing a value that equals it while nothing is stored yet.
            /// </summary>
            internal object PropertyValue { get { return propertyValue; } set { propertyValue = value; } }
        }

        #endregion

        #region Nested type: IValueConverter

        /// <summary>
        /// FromRegistryValue returns null when the data cannot be interpreted, which Load treats
        /// the same as a missing value.
        /// </summary>
        internal interface IValueConverter
        {
            RegistryValue ToRegistryValue(object value);
            object FromRegistryValue(RegistryValue registryValue);
        }

        #endregion

        #region Nested type: BoolConverter

        internal class BoolConverter : IValueConverter
        {
            #region IValueConverter Members

            public RegistryValue ToRegistryValue(object value)
            {
                // Booleans are stored as the strings "yes" and "no" rather than as a DWORD.
                var val = ((bool) value) ? "yes" : "no";
                return new RegistryValue {Kind = RegistryValueKind.String, Data = val};
            }

            public object FromRegistryValue(RegistryValue registryValue)
            {
                var stringValue = registryValue.Data as string;
                if (!string.IsNullOrEmpty(stringValue))
                {
                    // The match is ordinal and case-sensitive, so "Yes" or "1" yields null and the
                    // property keeps its default.
                    if (string.Equals(stringValue, "yes"))
                    {
                        return true;
                    }
                    if (string.Equals(stringValue, "no"))
                    {
                        return false;
                    }
                }
                return null;
            }

            #endregion
        }

        #endregion

        #region Nested type: ColorConverter

        internal class ColorConverter : IValueConverter
        {
            #region IValueConverter Members

            public RegistryValue ToRegistryValue(object value)
            {
                // ToWin32 yields an int in Win32 COLORREF order; it is handed on with kind String,
                // and FromRegistryValue parses it back with int.TryParse.
                var val = ColorTranslator.ToWin32((Color) value);
                return new RegistryValue {Kind = RegistryValueKind.String, Data = val};
            }

            public object FromRegistryValue(RegistryValue registryValue)
            {
                var stringValue = registryValue.Data as string;
                if (!string.IsNullOrEmpty(stringValue))
                {
                    int intColor;
                    if (int.TryParse(stringValue, out intColor))
                    {
                        var color = ColorTranslator.FromWin32(intColor);
                        // FromWin32 drops alpha, so the result is opaque; e.g. Color.Red is
                        // written as 255 and read back as a Color with Red's ARGB value.
                        return FindClosestKnownColor(color);
                    }
                }
                return null;
            }

            private Color FindClosestKnownColor(Color color)
            {
                // Returns the first KnownColor, in enum order, whose ARGB equals the parsed color,
                // so the result can carry a name; with no match the unnamed color is returned.
                foreach (KnownColor kc in Enum.GetValues(typeof (KnownColor)))
                {
                    var systemColor = Color.FromKnownColor(kc);
                    if (color.ToArgb() == systemColor.ToArgb())
                    {
                        return systemColor;
                    }
                }
                return color;
            }

            #endregion
        }

        #endregion

        #region Nested type: CultureInfoConverter2

        internal class CultureInfoConverter2 : IValueConverter
        {
            #region IValueConverter Members

            public RegistryValue ToRegistryValue(object value)
            {
                var culInfo = value as System.Globalization.CultureInfo;
                if (culInfo != null)
                {
                    // Only a neutral culture name is stored: "de-DE" is written as its parent
                    // "de", while "de" is written as is.
                    var val = culInfo.IsNeutralCulture
                                  ? culInfo.Name
                                  : culInfo.Parent.Name;
                    return new RegistryValue {Kind = RegistryValueKind.String, Data = val};
                }
                return null;
            }

            public object FromRegistryValue(RegistryValue registryValue)
            {
                var stringValue = registryValue.Data as string;
                if (!string.IsNullOrEmpty(stringValue))
                {
                    try
                    {
                        var culInfo = new System.Globalization.CultureInfo(stringValue);
                        // A neutral name read back is turned into a specific culture, e.g. "de"
                        // becomes the culture CreateSpecificCulture picks, so the loaded value is
                        // never neutral.
                        return culInfo.IsNeutralCulture
                                   ? System.Globalization.CultureInfo.CreateSpecificCulture(culInfo.Name)
                                   : culInfo;
                    }
                    catch (ArgumentException ex)
                    {
                        // An unknown culture name is logged and yields null, so the property's
                        // default is used.
                        SoldeVik.IxdaVan.Logging.Logger.Error(ex);
                    }
                }
                return null;
            }

            #endregion
        }

        #endregion

        #region Nested type: DoubleConverter2

        internal class DoubleConverter2 : IValueConverter
        {
            #region IValueConverter Members

            public RegistryValue ToRegistryValue(object value)
            {
                // Invariant culture keeps the decimal point fixed, e.g. 1.5 is always stored as
                // "1.5" whatever the user's locale.
                var val = ((double) value).ToString(CultureInfo.InvariantCulture);
                return new RegistryValue {Kind = RegistryValueKind.String, Data = val};
            }

            public object FromRegistryValue(RegistryValue registryValue)
            {
                var stringValue = registryValue.Data as string;
                if ((!string.IsNullOrEmpty(stringValue)))
                {
                    double intValue;
                    // NumberStyles.Any also accepts signs, exponents, thousands separators and
                    // currency symbols in invariant form.
                    if (double.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out intValue))
                    {
                        return intValue;
                    }
                }
                return null;
            }

            #endregion
        }

        #endregion

        #region Nested type: EnumConverter2

        internal class EnumConverter2 : IValueConverter
        {
            private readonly Type _type;

            internal EnumConverter2(Type type)
            {
                _type = type;
            }

            #region IValueConverter Members

            public RegistryValue ToRegistryValue(object value)
            {
                var ex = value as Enum;
                // The enum is stored as a DWORD; a value that is not an Enum becomes null data.
                return new RegistryValue {Kind = RegistryValueKind.DWord, Data = ex};
            }

            public object FromRegistryValue(RegistryValue registryValue)
            {
                // Data is typically the int read from the DWORD; a non-integral payload such as a
                // string makes Enum.ToObject throw, and the calling getFinalValue overloads do not
                // catch that.
                return Enum.ToObject(_type, registryValue.Data);
            }

            #endregion
        }

        #endregion

        #region Nested type: SimpleMarkerStyleConverter

        internal class SimpleMarkerStyleConverter : IValueConverter
        {
            /// <summary>
            /// Maps five marker styles to the text names stored in the registry; the same table is
            /// searched by value on read.
            /// </summary>
            private static readonly Dictionary<esriSimpleMarkerStyle, string> OldStylesDictionary =
                new Dictionary<esriSimpleMarkerStyle, string>
                    {
                        {esriSimpleMarkerStyle.esriSMSCircle, "Ellipse"},
                        {esriSimpleMarkerStyle.esriSMSCross, "Cross"},
                        {esriSimpleMarkerStyle.esriSMSDiamond, "Diamond"},
                        {esriSimpleMarkerStyle.esriSMSSquare, "Square"},
                        {esriSimpleMarkerStyle.esriSMSX, "X"}
                    };

            private readonly Type _type;

            internal SimpleMarkerStyleConverter(Type type)
            {
                _type = type;
            }

            #region IValueConverter Members

            public RegistryValue ToRegistryValue(object value)
            {
                var style = (esriSimpleMarkerStyle) value;
                // A style outside the five entries makes the indexer throw KeyNotFoundException.
                var styleNew = OldStylesDictionary[style];
                return new RegistryValue {Kind = RegistryValueKind.String, Data = styleNew};
            }

            public object FromRegistryValue(RegistryValue registryValue)
            {
                // The cast throws InvalidCastException if the stored value is not a string, e.g. a
                // DWORD.
                var stringValue = (string) registryValue.Data;
                // Reverse lookup by name; an unknown name yields null and the default applies.
                var results = OldStylesDictionary.Where(kv => kv.Value.Equals(stringValue)).ToList();
                if (results.Any())
                {
                    var foundKeyPair = results.First();
                    return Enum.ToObject(_type, foundKeyPair.Key);
                }
                return null;
            }

            #endregion
        }

        #endregion

        #region Nested type: IntConverter

        internal class IntConverter : IValueConverter
        {
            #region IValueConverter Members

            public RegistryValue ToRegistryValue(object value)
            {
                // Integers are stored as invariant-culture strings, not as DWORDs.
                var val = ((int) value).ToString(CultureInfo.InvariantCulture);
                return new RegistryValue {Kind = RegistryValueKind.String, Data = val};
            }

            public object FromRegistryValue(RegistryValue registryValue)
            {
                var stringValue = registryValue.Data as string;
                if ((!string.IsNullOrEmpty(stringValue)))
                {
                    int intValue;
                    // Parsing uses the current culture, unlike the invariant formatting used when
                    // writing.
                    if (int.TryParse(stringValue, out intValue))
                    {
                        return intValue;
                    }
                }
                return null;
            }

            #endregion
        }

        #endregion

        #region Nested type: BinaryConverter

        internal class BinaryConverter : IValueConverter
        {
            #region IValueConverter Members

            public RegistryValue ToRegistryValue(object value)
            {
                using (var outstream = new MemoryStream())
                {
                    var formatter = new BinaryFormatter();
                    // The whole object graph is serialized with BinaryFormatter and stored as
                    // REG_BINARY, so the type must be serializable; a serialization failure
                    // propagates to the caller.
                    formatter.Serialize(outstream, value);
                    outstream.Flush();

                    return new RegistryValue {Kind = RegistryValueKind.Binary, Data = outstream.ToArray()};
                }
            }

            public object FromRegistryValue(RegistryValue registryValue)
            {
                var buffer = registryValue.Data as byte[];

                if (buffer != null)
                {
                    // Only COMException is caught and turned into null; other deserialization
                    // errors propagate.
                    try
                    {
                        using (var instream = new MemoryStream(buffer))
                        {
                            var formatter = new BinaryFormatter();
                            var deserializedInstance = formatter.Deserialize(instream);
                            return deserializedInstance;
                        }
                    }
                    catch (COMException)
                    {
                    }
                }

                return null;
            }

            #endregion
        }

        #endregion

        #region Nested type: SpatialReferenceConverter

        internal class SpatialReferenceConverter : IValueConverter
        {
            #region IValueConverter Members

            public RegistryValue ToRegistryValue(object value)
            {
                var sr = (ISpatialReference) value;
                // A null reference is replaced by an unknown coordinate system so that a value is
                // still written.
                if (sr == null)
                {
                    sr = new UnknownCoordinateSystemClass();
                }

                var reference = sr as IESRISpatialReferenceGEN;
                if (reference != null)
                {
                    string sSystem;
                    int pType;
                    // Only the exported string is kept; the byte count returned in pType is
                    // ignored.
                    reference.ExportToESRISpatialReference(out sSystem, out pType);
                    var val = sSystem;
                    return new RegistryValue {Kind = RegistryValueKind.String, Data = val};
                }
                return null;
            }

            public object FromRegistryValue(RegistryValue registryValue)
            {
                var stringValue = registryValue.Data as string;
                if (!string.IsNullOrEmpty(stringValue))
                {
                    try
                    {
                        ISpatialReference sr;
                        int dwMoniker;
                        // The stored string is turned back into a spatial reference through the
                        // factory returned by AL.SpatialReference.CreateFactory().
                        AL.SpatialReference.CreateFactory().CreateESRISpatialReference(stringValue, out sr, out dwMoniker);

                        return sr;
                    }
                    catch (COMException)
                    {
                    }
                }
                // Empty data or a COMException yields a new unknown coordinate system instead of
                // null, so Load assigns it rather than the property's default whenever a value
                // exists in the registry.
                return new UnknownCoordinateSystemClass();
            }

            #endregion
        }

        #endregion

        #region Nested type: StringConverter

        internal class StringConverter : IValueConverter
        {
            #region IValueConverter Members

            public RegistryValue ToRegistryValue(object value)
            {
                var val = (string) value;
                return new RegistryValue {Kind = RegistryValueKind.String, Data = val};
            }

            public object FromRegistryValue(RegistryValue registryValue)
            {
                var stringValue = registryValue.Data as string;
                // An empty stored string is treated like a missing value, so Load assigns the
                // default instead of "".
                if ((!string.IsNullOrEmpty(stringValue)))
                {
                    return stringValue;
                }
                return null;
            }

            #endregion
        }

        #endregion

        #region Nested type: RegistryValue

        /// <summary>
        /// Pairs raw registry data with its value kind, so converters can both produce and inspect
        /// the kind.
        /// </summary>
        internal class RegistryValue
        {
            private RegistryValueKind m_kind;
            private object m_data;
            internal RegistryValueKind Kind { get { return m_kind; } set { m_kind = value; } }
            internal object Data { get { return m_data; } set { m_data = value; } }
        }

        #endregion

        #region fields

        private readonly string configString = global::IxdaVan.j.k.ir;

        #endregion

        #region IConfigManager members

        /// <summary>
        /// For each property, the resolved value is either the converted registry value or the
        /// descriptor's default, and it is assigned to the owning instance; a property whose
        /// resolved value is null is left untouched.
        /// </summary>
        public void Load(TopConfig topConfig)
        {
            var finalConfigString = getFinalConfigString(topConfig);

            var propertyInfos = topConfig.CollectConfigProperties();

            // The HKCU key is opened once for all properties; if it does not exist, subKey is
            // null, that overload returns null without trying HKLM, and every property gets its
            // default.
            using (var subKey = Registry.CurrentUser.OpenSubKey(finalConfigString))
            {
                foreach (var propertyInfoExtended in propertyInfos)
                {
                    var pi = propertyInfoExtended.PropertyInfo;
                    var initialInstance = propertyInfoExtended.Instance;

                    var keyName = propertyInfoExtended.PropertyKey;

                    // Registry value first, default second: a null from the registry, from a
                    // failed conversion, or from an empty value name falls through to
                    // PropertyValue.
                    var value =
                        (string.IsNullOrEmpty(finalConfigString) || string.IsNullOrEmpty(keyName)
                             ? null
                             : getFinalValue(subKey, keyName, pi.PropertyType))
                        ??
                        propertyInfoExtended.PropertyValue;

                    if ((value != null))
                    {
                        if ((value is IConvertible))
                        {
                            // For a Nullable property the conversion targets the underlying type,
                            // e.g. an int? whose value was written as a DWORD comes back as an int
                            // and is converted to int, since ChangeType cannot target Nullable
                            // types.
                            var type = Nullable.GetUnderlyingType(propertyInfoExtended.PropertyInfo.PropertyType);
                            var correctionType = propertyInfoExtended.PropertyInfo.PropertyType.IsValueType && type != null
                                                     ? type
                                                     : propertyInfoExtended.PropertyInfo.PropertyType;
                            value = Convert.ChangeType(value, correctionType);
                        }

                        // Values that are not IConvertible, such as a Color or a spatial
                        // reference, are assigned as they are, so their runtime type must already
                        // fit the property.
                        pi.SetValue(initialInstance, value, null);
                    }
                }
            }
        }

        /// <summary>
        /// Writes only values that differ from what is already readable: equal to the stored value,
        /// or equal to the default while nothing is stored, means no write, so defaults are not
        /// copied into the registry.
        /// </summary>
        public void Save(TopConfig topConfig)
        {
            var finalConfigString = getFinalConfigString(topConfig);
            if (string.IsNullOrEmpty(finalConfigString))
            {
                return;
            }

            foreach (var propertyInfoExtended in topConfig.CollectConfigProperties())
            {
                var pi = propertyInfoExtended.PropertyInfo;
                var initialInstance = propertyInfoExtended.Instance;

                var keyName = propertyInfoExtended.PropertyKey;

                if ((string.IsNullOrEmpty(keyName)))
                {
                    continue;
                }

                // This read also consults HKLM, so a value matching the machine-wide entry is not
                // duplicated under HKCU.
                var storedValue = getFinalValue(finalConfigString, keyName, pi.PropertyType);
                var value = pi.GetValue(initialInstance, null);
                // Object.Equals compares boxed values, so e.g. two equal doubles count as
                // unchanged even though one was read back from a string.
                if (Equals(value, storedValue))
                {
                    continue;
                }

                var @default = propertyInfoExtended.PropertyValue;
                if (storedValue == null && Equals(value, @default))
                {
                    continue;
                }

                // Write failures are swallowed inside setFinalValue, so Save does not report
                // whether anything was stored.
                setFinalValue(finalConfigString, keyName, pi.PropertyType, value);
            }
        }

        #endregion

        #region implementation

        /// <summary>
        /// Gets the final name in registry, which will hold all configuration data
        /// </summary>
        private String getFinalConfigString(TopConfig topConfig)
        {
            // Both the config type and its group must carry a ConfigKeyNameAttribute; either one
            // missing throws ApplicationException, so Load and Save fail before touching the
            // registry.
            var topConfigConfigKeyNameAttribute = Attribute.GetCustomAttributes(topConfig.GetType()).OfType<ConfigKeyNameAttribute>().FirstOrDefault();
            var group = topConfig.Group;

            if (topConfigConfigKeyNameAttribute == null)
            {
                throw new ApplicationException(global::IxdaVan.StringLookup.blr("", 61254));
            }

            // The group's attribute is read from the ConfigGroup member whose name equals
            // group.ToString(); if no such member exists, indexing [0] throws.
            var groupConfigKeyNameAttribute =
                typeof (ConfigGroup).GetMember(group.ToString())[0].GetCustomAttributes(
                    typeof (ConfigKeyNameAttribute),
                    false).OfType<
                    ConfigKeyNameAttribute>().FirstOrDefault();

            if ((groupConfigKeyNameAttribute == null))
            {
                throw new ApplicationException();
            }

            // The relative key path under the hive is built from the group key name and the config
            // key name through a format string from StringLookup.
            return string.Format(global::IxdaVan.StringLookup.blr("", 58087), groupConfigKeyNameAttribute.KeyName, topConfigConfigKeyNameAttribute.KeyName);
        }

        /// <summary>
        /// Empty path, empty value name or null type silently writes nothing.
        /// </summary>
        private void setFinalValue(string finalConfigString, string keyName, Type type, object value)
        {
            if (string.IsNullOrEmpty(finalConfigString) || string.IsNullOrEmpty(keyName) || type == null)
            {
                return;
            }

            // With no converter, Registry.SetValue infers the kind from the value's runtime type,
            // e.g. an int in an int? property becomes a DWORD.
            var valueConverter = ConverterFactory.CreateConverter(type);
            try
            {
                // Registry.SetValue takes a full path beginning with the hive name, and creates
                // the key if it is missing.
                var path = Registry.CurrentUser.Name + @"\" + finalConfigString;
                if (valueConverter != null)
                {
                    var registryValue = valueConverter.ToRegistryValue(value);
                    // A converter may return null, e.g. a CultureInfo converter given a
                    // non-CultureInfo value, and then nothing is written.
                    if (registryValue != null)
                        Registry.SetValue(path, keyName, registryValue.Data, registryValue.Kind);
                }
                else
                {
                    // A null value with no converter is skipped, so clearing such a property never
                    // removes the stored value.
                    if (value != null)
                    {
                        Registry.SetValue(path, keyName, value);
                    }
                }
            }
            catch (ArgumentException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (SecurityException)
            {
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Reads by relative path: HKCU first, and HKLM only when HKCU has no value; the raw entry
        /// is then passed through the type's converter.
        /// </summary>
        private object getFinalValue(string finalConfigString, string keyName, Type type)
        {
            if (string.IsNullOrEmpty(finalConfigString) || string.IsNullOrEmpty(keyName) || type == null)
            {
                return null;
            }

            RegistryValue registryValue = null;
            try
            {
                using (var subKey = Registry.CurrentUser.OpenSubKey(finalConfigString))
                {
                    registryValue = getFinalValue(subKey, keyName);
                }

                if ((registryValue == null))
                {
                    using (var subKey = Registry.LocalMachine.OpenSubKey(finalConfigString))
                    {
                        registryValue = getFinalValue(subKey, keyName);
                    }
                }
            }
            catch (ArgumentException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }

            if ((registryValue == null))
            {
                return null;
            }

            var valueConverter = ConverterFactory.CreateConverter(type);

            // Data is never null here, because the raw reader only returns non-null values;
            // without a converter the raw data is returned unchanged, e.g. an int for an int?
            // property.
            if (registryValue.Data != null)
            {
                if (valueConverter != null)
                {
                    return valueConverter.FromRegistryValue(registryValue);
                }
            }

            return registryValue.Data;
        }

        /// <summary>
        /// Same lookup as the path-based overload but starting from an already open HKCU key, which
        /// the caller owns and disposes.
        /// </summary>
        private object getFinalValue(Microsoft.Win32.RegistryKey subKey, String keyName, Type type)
        {
            var finalSubKey = subKey;

            if (finalSubKey == null || string.IsNullOrEmpty(keyName) || type == null)
            {
                return null;
            }

            RegistryValue registryValue = null;
            try
            {
                registryValue = getFinalValue(finalSubKey, keyName);
                // For the HKLM fallback the hive prefix is cut from the key's full name up to the
                // first backslash, e.g. "HKEY_CURRENT_USER\Software\App" becomes "Software\App",
                // which is then opened under HKEY_LOCAL_MACHINE.
                if ((registryValue == null))
                {
                    //check Local Machine, too.
                    var correctedName = finalSubKey.Name.Remove(0, finalSubKey.Name.IndexOf('\\') + 1);
                    using (var localMachineSubkey = Registry.LocalMachine.OpenSubKey(correctedName))
                    {
                        registryValue = getFinalValue(localMachineSubkey, keyName);
                    }
                }
            }
            catch (ArgumentException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }

            if ((registryValue == null))
            {
                return null;
            }

            // The converter runs outside the try block, so exceptions thrown while converting
            // reach the caller.
            var valueConverter = ConverterFactory.CreateConverter(type);

            if (registryValue.Data != null)
            {
                if (valueConverter != null)
                {
                    return valueConverter.FromRegistryValue(registryValue);
                }
            }

            return registryValue.Data;
        }

        /// <summary>
        /// Lowest-level read: returns null for a null key, an empty name, a missing value or any
        /// listed registry exception, so callers only need to check for null.
        /// </summary>
        private RegistryValue getFinalValue(Microsoft.Win32.RegistryKey subKey, String keyName)
        {
            if (subKey == null || string.IsNullOrEmpty(keyName))
            {
                return null;
            }

            try
            {
                var value = subKey.GetValue(keyName);
                if ((value != null))
                {
                    // The kind is read separately so converters receive it together with the data.
                    var registryValue = new RegistryValue {Data = value, Kind = subKey.GetValueKind(keyName)};
                    return registryValue;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (IOException)
            {
            }
            catch (SecurityException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return null;
        }

        #endregion
    }
}
