/*
 * Describes one customizable tool property and moves its value between a target object, a cached
 * Value and the Windows registry. A leaf customizer holds a single value. Load fills it from the
 * registry (current user first, then local machine) or from the object. Save copies it from the
 * object through the Value setter, which validates and persists it, and Apply writes it back. A
 * customizer with child Properties stands for a composite object: each call is forwarded to the
 * children on the nested instance, which is created when absent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using ESRI.ArcGIS.Display;
using Microsoft.Win32;
using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools.Customization
{
    public sealed class XtPropertyCustomizer
    {
        #region Properties

        public string PropertyName { get; set; }
        public Type PropertyType { get; set; }
        public bool IsHidden { get; set; }
        public object DefaultValue { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public IEnumerable<Tuple<object, string>> Domain { get; set; } // Valid values
        public string RegistryKey { get; set; }
        public string ToolRegistryKey { get; set; }
        /// <summary>
        /// Min and Max are optional bounds, compared through IComparable against the candidate
        /// value.
        /// </summary>
        public object Min { get; set; }
        public object Max { get; set; }
        /// <summary>
        /// When set, a value is in the domain only if it equals one of these entries; enum
        /// definition checks are then skipped.
        /// </summary>
        public IEnumerable<object> Values { get; set; }
        public XtCustomizablePropertyApplyOnType ApplyOn { get; set; }
        public XtSpecialCustomizablePropertyType SpecialCustomizableProperty { get; set; }
        public bool DontSaveToRegistry { get; set; }
        /// <summary>
        /// A non-empty collection marks this as a composite property whose own value is not stored;
        /// the children carry the data.
        /// </summary>
        public ObservableCollection<XtPropertyCustomizer> Properties { get; set; }

        private object _value;
        public object Value
        {
            get { return _value; }
            set
            {
                // An equal value is ignored, so no needless registry write occurs.
                if (_value != null)
                {
                    if (_value.Equals(value))
                        return;
                }

                // Values of the wrong type, values failing validation and values the registry
                // refuses are all dropped silently, leaving the previous value in place.
                if (value != null && !PropertyType.IsAssignableFrom(value.GetType()))
                    return;
                if (!string.IsNullOrEmpty(GetValidationError(value)))
                    return;
                // For a leaf that persists, the cache changes only after the registry write
                // succeeds, keeping the two in step.
                if (Properties.Any() || DontSaveToRegistry || SaveValueToRegistry(value))
                    _value = value;
            }
        }

        /// <summary>
        /// Invoked as a static method with the value as its only argument; a returned string is
        /// treated as the error message.
        /// </summary>
        public MethodInfo Validator { get; set; }

        /// <summary>
        /// Returns null or an empty string when the value is acceptable. The domain check runs
        /// first, and its message names whichever of Min and Max are set.
        /// </summary>
        public string GetValidationError(object value)
        {
            if (!IsValueInDomain(value))
            {
                string limit;
                if (Min != null && Max == null)
                    limit = string.Format(Resources.LocalizedString366, Min);
                else if (Min == null && Max != null)
                    limit = string.Format(Resources.LocalizedString376, Max);
                else if (Min != null || Max != null)
                    limit = string.Format(Resources.LocalizedString356, Min, Max);
                else
                    limit = string.Empty;

                return string.Format(Resources.LocalizedString346, limit);
            }

            var method = Validator;
            // A validator that returns a non-string yields null here, which counts as no error.
            return method == null ? null : method.Invoke(null, new object[] { value }) as string;
        }

        private bool IsValueInDomain(object value)
        {
            // Min.CompareTo(value) > 0 means the value lies below Min; for Min = 1 and value 0 the
            // result is false.
            if (Min is IComparable)
            {
                if (((IComparable)Min).CompareTo(value) > 0)
                    return false;
            }

            if (Max is IComparable)
            {
                if (((IComparable)Max).CompareTo(value) < 0)
                    return false;
            }

            // MultiString does not need the domain check
            if(SpecialCustomizableProperty == XtSpecialCustomizablePropertyType.MultiString) 
                return true;

            // Without an explicit list, only enum types get a further check; every other type
            // passes.
            return Values != null
                ? Values.Any(i => i.Equals(value))
                : IsValueDefined(value);
        }

        private bool IsValueDefined(object value)
        {
            if (!PropertyType.IsEnum)
                return true;

            // Plain enums accept only exactly defined members.
            if ((PropertyType.GetCustomAttribute(typeof(FlagsAttribute)) == null))
                return Enum.IsDefined(PropertyType, value);

            var remainingOptionsValue = Convert.ToUInt64(value);
            ulong definedValueAsUint64 = 0;

            // Enum.GetValues returns members in ascending order, so the reverse walks from the
            // largest value down and strips each member whose bits are all present. For members
            // A=1, B=2, C=4 and value 5, C leaves 1 and A leaves 0, so the value is valid; value 8
            // keeps its bit and is rejected.
            foreach (var definedValue in Enum.GetValues(PropertyType).Cast<object>().Reverse())
            {
                definedValueAsUint64 = Convert.ToUInt64(definedValue);

                if ((remainingOptionsValue & definedValueAsUint64) == definedValueAsUint64)
                {
                    remainingOptionsValue -= definedValueAsUint64;

                    if (remainingOptionsValue == 0)
                        return true;
                }
            }

            if (remainingOptionsValue != 0)
                return false;

            // Reached only when the value is zero and no zero-valued member exists. It then passes
            // only if the enum has no members, leaving the last seen value at 0.
            return Convert.ToUInt64(value) != 0 || definedValueAsUint64 == 0;
        }

        #endregion

        #region Save/Load

        /// <summary>
        /// Copies the object's current property value into this customizer. For a leaf, the Value
        /// setter validates it and writes it to the registry.
        /// </summary>
        public void Save(object obj)
        {
            PropertyInfo p = obj.GetType().GetProperty(PropertyName);

            if (Properties.Any())
            {
                object composite = p.GetValue(obj);

                if (composite == null)
                {
                    // A missing nested object is created with the type's parameterless
                    // constructor, so the children have an instance to read from.
                    composite = Activator.CreateInstance(PropertyType);
                    p.SetValue(obj, composite);
                }

                foreach (var prop in Properties)
                {
                    prop.Save(composite);
                }
            }
            else
                Value = p.GetValue(obj);
        }

        /// <summary>
        /// Writes the cached values onto the object, building a missing nested instance the same
        /// way Save does.
        /// </summary>
        public void Apply(object obj)
        {
            PropertyInfo p = obj.GetType().GetProperty(PropertyName);

            if (Properties.Any())
            {
                object composite = p.GetValue(obj);

                if (composite == null)
                {
                    composite = Activator.CreateInstance(PropertyType);
                    p.SetValue(obj, composite);
                }

                foreach (var prop in Properties)
                {
                    prop.Apply(composite);
                }
            }
            else
                p.SetValue(obj, Value);
        }

        /// <summary>
        /// Loads straight into the backing field, so loading never writes to the registry.
        /// </summary>
        public void Load(object obj)
        {
            if (Properties.Any())
            {
                PropertyInfo p = obj != null ? obj.GetType().GetProperty(PropertyName) : null;

                object composite = p != null ? p.GetValue(obj) : null;

                if (composite == null)
                {
                    composite = Activator.CreateInstance(PropertyType);
                    p.SetValue(obj, composite);
                }

                foreach (var prop in Properties)
                {
                    prop.Load(composite);
                }
            }
            else
            {
                if (DontSaveToRegistry)
                {
                    PropertyInfo p = obj != null ? obj.GetType().GetProperty(PropertyName) : null;
                    // When not persisted, the object's own value is used, with DefaultValue
                    // replacing a missing object or a null value.
                    _value = p != null ? (p.GetValue(obj) ?? DefaultValue) : DefaultValue;
                }
                else
                {
                    _value = GetValueFromRegistry() ?? DefaultValue;
                }

                // A stored or current value that no longer fits the bounds, list or enum falls
                // back to DefaultValue. The Validator method is not consulted here.
                if (!IsValueInDomain(_value))
                    _value = DefaultValue;
            }
        }

        private object GetValueFromRegistry()
        {
            if (DontSaveToRegistry)
                return null;

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ToolRegistryKey))
            {
                RegistryValue registryValue = null;

                try
                {
                    registryValue = ReadRegistryValue(key, RegistryKey);

                    // Current-user settings take precedence; the local-machine key is read only
                    // when no user value exists. Any exception leaves the result null, so Load
                    // uses the default.
                    if (registryValue == null)
                    {
                        using (RegistryKey machineKey = Registry.LocalMachine.OpenSubKey(ToolRegistryKey))
                            registryValue = ReadRegistryValue(machineKey, RegistryKey);
                    }
                }
                catch
                {
                    // Do nothing
                }

                if (registryValue == null)
                    return null;

                var registryConverter = CreateConverter(PropertyType);

                // Without a matching converter, the raw registry object is returned unchanged.
                if (registryValue.Value == null || registryConverter == null)
                    return registryValue.Value;

                return registryConverter.ToRegistry(registryValue);
            }
        }

        /// <summary>
        /// Returns true when the value was written or when the converter produced nothing to write.
        /// It returns false for missing keys, an unconvertible null value or any exception.
        /// </summary>
        private bool SaveValueToRegistry(object value)
        {
            if (string.IsNullOrEmpty(ToolRegistryKey) || string.IsNullOrEmpty(RegistryKey) || PropertyType == null)
                return false;

            try
            {
                var registryConverter = CreateConverter(PropertyType);
                // Prefixes the current-user root name, giving the full key path that
                // Registry.SetValue expects; SetValue creates the key if it is missing.
                var fullRegistryKey = Path.Combine(Registry.CurrentUser.Name, ToolRegistryKey);

                if (registryConverter != null)
                {
                    var registryValue = registryConverter.FromRegistry(value);

                    if (registryValue != null)
                        Registry.SetValue(fullRegistryKey, RegistryKey, registryValue.Value, registryValue.Kind);
                }
                else if (value != null)
                {
                    // The value kind is left for the registry API to infer from the runtime type.
                    Registry.SetValue(fullRegistryKey, RegistryKey, value);
                }
                else
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Convert

        /// <summary>
        /// The order of checks matters. String, CultureInfo and enum types are matched before the
        /// general class fallback, and the interface type needs its own check because interfaces
        /// are not classes. Other value types get no converter.
        /// </summary>
        private static IRegistryValueConverter CreateConverter(Type type)
        {
            if (type == typeof(bool))
                return new BoolConverter();

            if (type == typeof(int) || type == typeof(int?))
                return new IntConverter();

            if (type == typeof(double) || type == typeof(double?))
                return new DoubleConverter();

            if (type == typeof(string))
                return new StringConverter2();

            if (type == typeof(System.Drawing.Color))
                return new ColorConverter3();

            // This ArcGIS marker-style enum has its own converter; all other enums share the
            // generic one.
            if (type.IsEnum)
                return type == typeof(esriSimpleMarkerStyle) ? new SimpleMarkerStyleConverter(type) : (IRegistryValueConverter)new EnumConverter2(type);

            if (type == typeof(CultureInfo))
                return new CultureInfoConverter();

            if (type == typeof(IXtSpatialReference))
                return new SpatialReferenceConverter();

            if (type.IsClass)
                return new SerializableConverter();

            return null;
        }

        /// <summary>
        /// Returns null for a null key, an empty name, a missing value or a read failure. Otherwise
        /// it pairs the data with its stored kind for the converters.
        /// </summary>
        private static RegistryValue ReadRegistryValue(RegistryKey registryKey, string valueName)
        {
            if (registryKey == null || String.IsNullOrEmpty(valueName))
                return null;

            try
            {
                object value = registryKey.GetValue(valueName);

                if (value != null)
                    return new RegistryValue() { Value = value, Kind = registryKey.GetValueKind(valueName) };
            }
            catch
            {
                // Do nothing
            }

            return null;
        }

        #endregion
    }
}
