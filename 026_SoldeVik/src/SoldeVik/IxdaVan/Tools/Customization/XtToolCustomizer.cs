namespace SoldeVik.IxdaVan.Tools.Customization
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.ComponentModel;
   using System.Diagnostics.CodeAnalysis;
   using System.Reflection;
   using System.Globalization;
   using System.Linq;
   using System.Linq.Expressions;
   using System.Resources;

   using Utilities;
   using SoldeVik.Utils;
   using SoldeVik.Utils.Configurator;
   using SoldeVik.Utils.Configurator.Configs;
   using SoldeVik.IxdaVan.Core.Utilities;
   using SoldeVik.IxdaVan.Logging;
   using SoldeVik.IxdaVan.Tools.Properties;

   /// <summary>
   /// Reflection based customizer of ToolBase derived Tools/Widgets/Selection Advisors ecc.
   /// Allow design/customization of Tools/Widgets/Selection Advisors ecc. properties.
   /// The user interface is completely agnostic about the types of customizable object
   /// and uses customization providers like this one to get the correct types and
   /// customizable components (tools, selection advisors, widgets, ...).
   /// When a Tool/Widget/Selection Advisor ecc. class derived from ToolBase is customizable
   /// it will be stored/loaded into/from IxdaVan registry keys.
   /// </summary>
   public sealed class XtToolCustomizer
   {
      #region Public Constants

      /// <summary>
      /// The name of the tool/selection advisor/widget used to customize other tools/selection advisors/widgets.
      /// </summary>
      public const string CustomizeToolName = "Customize";

      #endregion

      #region Static fields

      /// <summary>
      /// Product version.
      /// </summary>
      private static readonly string Version = global::IxdaVan.AppPaths.BuildInfo.adle;

      /// <summary>
      /// Registry key for soldeVik preferences.
      /// </summary>
      private const string SoldeVikRegistryPath = "Software\\SoldeVik\\IxdaVan";

      /// <summary>
      /// Registry key for soldeVik preferences.
      /// </summary>
      public static readonly string GeneralRegistryPath = global::IxdaVan.AppPaths.RegistryPaths.ProductKey;

      /// <summary>
      /// soldeVik registry key format based on:
      /// Version paths.
      /// Group attribute of the tool/widget/selection advisor.
      /// Name of the tool/widget/selection advisor.
      /// </summary>
      private const string ToolRegistryPathFormat = SoldeVikRegistryPath + @"\{0}\{1}\{2}";

      /// <summary>
      /// Display name resource key suffix.
      /// </summary>
      private const string DisplayNameResourceKeySuffix = "DisplayName";

      /// <summary>
      /// Description resource key suffix.
      /// </summary>
      private const string DescriptionResourceKeySuffix = "Description";

      /// <summary>
      /// Singleton helper type.
      /// </summary>
      private static readonly Type SingletonType = typeof(XtSingleton<>);

      #endregion

      #region Static Properties and Attribute fields

      /// <summary>
      /// Container for all tool customizers, tool properties are not initialized.
      /// </summary>
      private static IEnumerable<XtToolCustomizer> _customizers;

      #endregion

      #region Public Properties

      /// <summary>
      /// Accessor to tool/widget/selection advisor, a singleton instance.
      /// </summary>
      public object Tool { get; set; }

      /// <summary>
      /// Customizable tool type.
      /// </summary>
      public Type ToolType { get; set; }

      /// <summary>
      /// Category resource string, used in non general page/tab.
      /// </summary>
      public string Category { get; set; }

      /// <summary>
      /// Group resource string.
      /// </summary>
      public string GroupName { get; set; }

      /// <summary>
      /// Tool can be placed in a folder together with other tools with same group.
      /// </summary>
      public XtCustomizableToolAttribute.Group Group { get; set; }

      /// <summary>
      /// Tool name as displayed in the design interface.
      /// </summary>
      public string DisplayName { get; set; }

      /// <summary>
      /// True when the tool is hidden in the UI but it's customization information
      /// are available to other Tools, a memory only tools info repository.
      /// i.e.: used to hold information about the data in the selected row of an XLSX spreadsheet.
      /// </summary>
      public bool IsHidden { get; set; }

      /// <summary>
      /// Show sub category descriptions.
      /// </summary>
      public bool ShowGroupDescriptions { get; set; }

      /// <summary>
      /// Tool properties.
      /// </summary>
      public ObservableCollection<XtPropertyCustomizer> Properties { get; set; }

      #endregion

      #region Public Interface - Not Static

      /// <summary>
      /// Update property value.
      /// </summary>
      /// <param name="propertyName">
      /// Property name, dot delimited by properties i.e.: SelectionMethod Predicates.PasteBeforeMethod
      /// </param>
      /// <param name="value">
      /// Property value.
      /// </param>
      public void UpdatePropertyValue(string propertyName, object value)
      {
         string[] propertyHierarchy = propertyName.Trim().Split('.');
         ObservableCollection<XtPropertyCustomizer> properties = Properties;
         XtPropertyCustomizer propertyCustomizer = null;
         for(int i = 0; i < propertyHierarchy.Length; ++i)
         {
            if (properties == null)
            {
               return;
            }
            string property = propertyHierarchy[i];
            propertyCustomizer = properties.FirstOrDefault(a => a.PropertyName == property);
            if(propertyCustomizer == null)
            {
               return;
            }
            properties = propertyCustomizer.Properties;
         }
         if (propertyCustomizer == null)
         {
            return;
         }
         propertyCustomizer.Value = value;
      }

      #endregion

      #region Public Interface - Static

      /// <summary>
      /// Initialize/reset all customizable types in the assembly.
      /// </summary>
      public static void Init()
      {
         if (_customizers != null)
         {
            return;
         }
         // Assembly types
         Type[] types = null;
         try
         {
            types = Assembly.GetExecutingAssembly().GetTypes();
         }
         catch(ReflectionTypeLoadException rtle)
         {
            types = rtle.Types;
            if (rtle.LoaderExceptions != null)
            {
               // loader exceptions
               foreach (Exception ex in rtle.LoaderExceptions.Where(e => e != null))
               {
                  Logger.Error(rtle, $"Assembly error: open assembly {rtle.Source} error: {ex.Message}");
               }
            }
         }

         _customizers = (
            from Type type in types ?? Enumerable.Empty<Type>()
            where type != null && type.GetCustomAttribute<XtCustomizableToolAttribute>(false) != null
            select GetByToolType(type) into customizer
            where customizer != null && customizer.Properties.Any()
            select customizer).ToList();
      }

      /// <summary>
      /// Get tool customizer by tool type.
      /// </summary>
      /// <param name="toolType">
      /// A ToolBase derived type.
      /// </param>
      /// <returns>
      /// The tool customizer.
      /// </returns>
      public static XtToolCustomizer GetByToolType(Type toolType)
      {
         try
         {
            if (toolType == null)
            {
               return null;
            }
            PropertyInfo propertyInfo = SingletonType.MakeGenericType(toolType).GetProperty("Instance");
            if (propertyInfo == null)
            {
               return null;
            }
            object value = propertyInfo.GetValue(null);
            return value != null ? Get(value) : null;
         }
         catch
         {
            return null;
         }
      }

      /// <summary>
      /// Save tool to soldeVik registry.
      /// </summary>
      public void Save()
      {
         foreach (XtPropertyCustomizer property in Properties)
         {
            property.Save(Tool);
         }
      }

      /// <summary>
      /// Save tool to soldeVik registry.
      /// </summary>
      public static void Save(object tool)
      {
         XtToolCustomizer customizer = Get(tool);
         if (customizer == null)
         {
            return;
         }
         customizer.Save();
      }

      /// <summary>
      /// Update property value.
      /// </summary>
      /// <param name="tool">
      /// A tool/widget/selection advisor instance.
      /// </param>
      /// <param name="propertyName">
      /// Property name, dot delimited by properties i.e.: SelectionMethod Predicates.PasteBeforeMethod
      /// </param>
      /// <param name="propertyValue">
      /// New property value.
      /// </param>
      public static void UpdatePropertyValue(object tool, string propertyName, object propertyValue)
      {
         XtToolCustomizer customizer = Get(tool);
         if (customizer == null)
         {
            return;
         }
         customizer.UpdatePropertyValue(propertyName, propertyValue);
      }

      /// <summary>
      /// Load and apply specified tool customized properties.
      /// </summary>
      /// <param name="tool">
      /// Tool to be customized.
      /// </param>
      public static void Apply(object tool)
      {
         XtToolCustomizer customizer = Get(tool);
         if (customizer == null)
         {
            return;
         }
         customizer.Load();
         customizer.Apply();
      }

      /// <summary>
      /// Apply loaded customized properties.
      /// </summary>
      public void Apply()
      {
         foreach (XtPropertyCustomizer property in Properties)
         {
            property.Apply(Tool);
         }
      }

      /// <summary>
      /// Get all tool customizers with initialized properties.
      /// </summary>
      /// <returns>
      /// All tool customizers with properties.
      /// </returns>
      public static IEnumerable<XtToolCustomizer> GetAll()
      {
         Init();
         return _customizers;
      }

      /// <summary>
      /// Is tool customizable.
      /// </summary>
      /// <param name="tool">
      /// Tool type.
      /// </param>
      /// <returns>
      /// True when tool is customizable.
      /// </returns>
      public static bool IsCustomizable(object tool)
      {
         XtToolCustomizer customizer = Get(tool);
         return customizer is {IsHidden: false} && ContainsVisibleProperties(customizer.Properties);
      }

      /// <summary>
      /// Check if properties contains visible properties.
      /// </summary>
      /// <param name="propertyCustomizers">
      /// Property customizers.
      /// </param>
      /// <returns>
      /// True when there are visible properties.
      /// </returns>
      private static bool ContainsVisibleProperties(IEnumerable<XtPropertyCustomizer> propertyCustomizers)
      {
         if (propertyCustomizers == null)
         {
            return false;
         }
         return propertyCustomizers.Any(
            c => c.IsHidden == false && ((c.Properties == null || !c.Properties.Any()) || ContainsVisibleProperties(c.Properties)));
      }

      /// <summary>
      /// Get resource string keys.
      /// </summary>
      /// <param name="tool">
      /// Tool.
      /// </param>
      /// <returns>
      /// Tool resource string keys.
      /// </returns>
      public static IEnumerable<string> GetResourceKeys(object tool)
      {
         Type type = tool.GetType();
         if (type.GetCustomAttribute<XtCustomizableToolAttribute>() == null)
         {
            return Enumerable.Empty<string>();
         }
         PropertyInfo nameProperty = type.GetProperty(XtBaseComponent.PropertyNames.Name);
         if (nameProperty == null)
         {
            return Enumerable.Empty<string>();
         }
         // type is customizable and name is found a this point
         var nameString = nameProperty.GetValue(tool);
         return
         (
            from resourceKey in GetPropertiesResourceKeys(type)
            from key in new[]
            {
               resourceKey + "_" + DisplayNameResourceKeySuffix, resourceKey + "_" + DescriptionResourceKeySuffix
            }
            select key
         ).Select(key => string.Format("{0}_{1}", nameString, key));
      }

      /// <summary>
      /// Get resource string keys for properties of the specified type.
      /// </summary>
      /// <param name="type">
      /// Container type.
      /// </param>
      /// <returns>
      /// Tool resource string keys.
      /// </returns>
      private static IEnumerable<string> GetPropertiesResourceKeys(Type type)
      {
         return from property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
               where property.GetCustomAttribute<XtCustomizablePropertyAttribute>() != null
               from resourceKey in GetPropertyResourceKeys(property)
               select resourceKey;
      }

      /// <summary>
      /// Get resource string keys for the specified type properties.
      /// </summary>
      /// <param name="propertyInfo">
      /// Property
      /// </param>
      /// <returns>
      /// Tool resource string keys.
      /// </returns>
      private static IEnumerable<string> GetPropertyResourceKeys(PropertyInfo propertyInfo)
      {
         const string underscore = @"_";
         string name = propertyInfo.Name;
         return new []{ name }.Concat(
            from resourceKey in GetPropertiesResourceKeys(propertyInfo.PropertyType)
               select name + underscore + resourceKey);
      }

      /// <summary>
      /// Get property customizer for the specified tool.
      /// </summary>
      /// <param name="tool">
      /// customized tool.
      /// </param>
      /// <returns>
      /// Property customizer.
      /// </returns>
      public static XtToolCustomizer Get(object tool)
      {
         Type type = tool.GetType();
         XtToolCustomizer customizer = _customizers?.FirstOrDefault(a => a.ToolType.Equals(type));
         if (customizer != null)
         {
            return customizer;
         }
         string name = type.Name;
         XtCustomizableToolAttribute toolAttribute = type.GetCustomAttribute<XtCustomizableToolAttribute>();
         if (toolAttribute is null)
         {
            return null;
         }
         XtCustomizableToolAttribute.Group group = toolAttribute.XGroup;
         string toolRegistryKey = $@"Software\SoldeVik\IxdaVan\{Version}\{group}\{(string.IsNullOrEmpty(toolAttribute.RegistryKey) ? name : toolAttribute.RegistryKey)}";
         PropertyInfo propertyInfo = type.GetProperty(XtBaseComponent.PropertyNames.DisplayName);
         if (propertyInfo == null)
         {
            throw new ArgumentException($"Type containing {name} should contain an attribute of type {nameof(XtCustomizableToolAttribute)}", nameof(tool));
         }
         // ReSharper disable once AssignNullToNotNullAttribute
         object displayName = propertyInfo.GetValue(tool);
         propertyInfo = type.GetProperty(XtBaseComponent.PropertyNames.Name);
         if (propertyInfo == null)
         {
            throw new ArgumentException($"Type containing {name} should contain an attribute of type {nameof(XtCustomizableToolAttribute)}", nameof(tool));
         }
         // ReSharper disable once AssignNullToNotNullAttribute
         object category = propertyInfo.GetValue(tool);
         customizer = new XtToolCustomizer
         {
            Tool = tool,
            IsHidden = toolAttribute.IsHidden,
            ShowGroupDescriptions = toolAttribute.ShowGroupDescriptions,
            ToolType = type,
            Category = GetCategory(Resources.ResourceManager, name),
            GroupName = GetResourceString(Resources.ResourceManager, $"{group}"),
            Group = group,
            Properties = GetPropertiesCustomizers(tool, toolRegistryKey, category == null ? string.Empty : category.ToString(), type),
            DisplayName = displayName == null ? string.Empty : displayName.ToString(),
         };
         return customizer;
      }

      /// <summary>
      /// Create all property customizers.
      /// </summary>
      /// <param name="tool">
      /// Tool instance to be customized.
      /// </param>
      /// <param name="toolRegistryKey">
      /// Tool registry key.
      /// </param>
      /// <param name="prefix">
      /// Property name prefix.
      /// </param>
      /// <param name="type">
      /// Customization providing type.
      /// </param>
      /// <returns>
      /// Property customizer or null.
      /// </returns>
      private static ObservableCollection<XtPropertyCustomizer> GetPropertiesCustomizers(object tool, string toolRegistryKey, string prefix, Type type)
      {
         return new ObservableCollection<XtPropertyCustomizer>(
               from property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
               let pd = new { property, attribute = property.GetCustomAttribute<XtCustomizablePropertyAttribute>() }
               where pd.attribute != null
               select GetPropertyCustomizer(tool, toolRegistryKey, prefix, pd.property, pd.attribute));
      }

      /// <summary>
      /// Create property customizer.
      /// </summary>
      /// <returns>
      /// Customizer.
      /// </returns>
      private static XtPropertyCustomizer GetPropertyCustomizer(
         object tool, string toolRegistryKey, string prefix, PropertyInfo propertyInfo, XtCustomizablePropertyAttribute customizableAttribute)
      {
         Type propertyType = propertyInfo.PropertyType;
         string propertyName = propertyInfo.Name;
         Type type = tool.GetType();
         // get property default value
         DefaultValueAttribute attribute = propertyInfo.GetCustomAttribute<DefaultValueAttribute>();
         object defaultValue = attribute != null
            ? attribute.Value
            : ProcessValue(propertyType, (customizableAttribute.DefaultValue != null)
               ? customizableAttribute.DefaultValue : GetDefaultTypeValue(propertyType));
         string methodName = customizableAttribute.DefaultValueGetterName;
         if (!string.IsNullOrEmpty(methodName))
         {
            MethodInfo methodInfo = type.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Static);
            if (methodInfo != null)
            {
               defaultValue = methodInfo.Invoke(tool, null);
            }
         }

         object min = ProcessValue(propertyType, customizableAttribute.Min);
         object max = ProcessValue(propertyType, customizableAttribute.Max);
         string getterName = customizableAttribute.ValuesGetterName;
         IEnumerable<object> values = customizableAttribute.Values;
         if (!string.IsNullOrEmpty(getterName))
         {
            MethodInfo methodInfo = type.GetMethod(getterName, BindingFlags.NonPublic | BindingFlags.Static);
            if (methodInfo != null)
            {
               values = (object[])methodInfo.Invoke(tool, null);
            }
         }
         values = ProcessValues(propertyType, values);

         string validatorName = customizableAttribute.ValidatorName;
         MethodInfo validatorInfo = string.IsNullOrEmpty(validatorName) ? null :
         type.GetMethod(validatorName, BindingFlags.NonPublic | BindingFlags.Static);

         bool isHidden = customizableAttribute.IsHidden;

         IEnumerable<Tuple<object, string>> domain = null;
         if (propertyType.IsEnum)
         {
            IEnumerable<ResourceManager> resourceManagers = FindResourceManagers(propertyType);
            var k = from u in propertyType == typeof(Localization2.Units) ? from v in Enum.GetValues(propertyType).Cast<object>() where (Localization2.Units)v <= Localization2.Units.MapUnits select v
                    : Enum.GetValues(propertyType).Cast<object>()
                    select new { Value = u, Text = GetEnumString(resourceManagers, propertyType, u) };
            domain = k.Where(a => (values == null || !values.Any() || values.Contains(a.Value)) && !string.IsNullOrEmpty(a.Text)).Select(a => Tuple.Create(a.Value, a.Text));
            domain = customizableAttribute.DontSortValues ? domain : domain.OrderBy(t => t.Item2);
         }

         if (propertyType.Equals(typeof(CultureInfo)))
         {
            IEnumerable<CultureInfo> cultures = ((values == null) || !values.Any())
               ? CultureInfo.GetCultures(CultureTypes.AllCultures)
               : from v in values select CultureInfo.CreateSpecificCulture(v.ToString());
            domain = from c in cultures select Tuple.Create<object, string>(c, GetCultureString(Resources.ResourceManager, c));
         }

         return new XtPropertyCustomizer
         {
            PropertyName = propertyName,
            PropertyType = propertyType,

            DefaultValue = defaultValue,

            Min = min,
            Max = max,

            Values = values,

            Validator = validatorInfo,
            IsHidden = isHidden,
            Domain = domain,
            ApplyOn = customizableAttribute.ApplyOn,
            DisplayName = GetDisplayName(Resources.ResourceManager, prefix, propertyName) ?? $@"<{propertyName}",
            Description = GetDescription(Resources.ResourceManager, prefix, propertyName) ?? $@"<{propertyName}",
            SpecialCustomizableProperty = customizableAttribute.SpecialCustomizableProperty,
            DontSaveToRegistry = customizableAttribute.DontSaveToRegistry,
            RegistryKey = string.IsNullOrEmpty(customizableAttribute.RegistryKey) ? GetRegistryKey(prefix, propertyName) : customizableAttribute.RegistryKey,
            ToolRegistryKey = string.IsNullOrEmpty(customizableAttribute.RegistryPath) ? toolRegistryKey : customizableAttribute.RegistryPath,
            Properties = GetPropertiesCustomizers(tool, toolRegistryKey, prefix + '_' + propertyName, propertyType)
         };
      }

      /// <summary>
      /// Load customized properties for the enclosed tool from the soldeVik registry key.
      /// </summary>
      public void Load()
      {
         foreach (XtPropertyCustomizer property in Properties)
         {
            property.Load(Tool);
         }
      }

      /// <summary>
      /// Find resource managers in the assembly containing the specified type description.
      /// </summary>
      /// <param name="type">
      /// Type, should not contain parent.
      /// </param>
      /// <returns>
      /// Resource managers.
      /// </returns>
      public static IEnumerable<ResourceManager> FindResourceManagers(Type type)
      {
         Assembly assembly = type.Assembly;
         return new[] { SoldeVik.IxdaVan.Core.Properties.EnumRes.ResourceManager }
         .Concat(from resource in assembly.GetManifestResourceNames()
            select new ResourceManager(resource.Replace(@".resources", ""), assembly));
      }

      /// <summary>
      /// Get default type value.
      /// </summary>
      /// <param name="type">
      /// Type.
      /// </param>
      /// <returns>
      /// Default value.
      /// </returns>
      private static object GetDefaultTypeValue(Type type)
      {
         return type.IsValueType ? Activator.CreateInstance(type) : null;
      }

      /// <summary>
      /// Cast the given value to type if allowed.
      /// </summary>
      /// <param name="type">
      /// Regext type.
      /// </param>
      /// <param name="value">
      /// Value to cast.
      /// </param>
      /// <returns>
      /// Casted value of specified type, null or an exception when casting is not allowed.
      /// </returns>
      private static object ProcessValue(Type type, object value)
      {
         while (true)
         {
            if (value == null)
            {
               return null;
            }
            Type sourceType = value.GetType();
            if (type != value.GetType())
            {
               // types do not match
               TypeConverter sourceConverter = TypeDescriptor.GetConverter(sourceType);
               if (sourceConverter.CanConvertTo(type))
               {
                  return sourceConverter.ConvertTo(value, type);
               }
               TypeConverter targetConverter = TypeDescriptor.GetConverter(type);
               if (targetConverter.CanConvertFrom(sourceType))
               {
                  return targetConverter.ConvertFrom(value);
               }
               throw new ArgumentException("Converter cannot convert the value to the requested type.", nameof(value));
            }
            if (type.IsEnum)
            {
               return Enum.ToObject(type, value);
            }
            if (type.Equals(typeof(CultureInfo)))
            {
               return CultureInfo.CreateSpecificCulture(value.ToString());
            }
            return value;
         }
      }

      /// <summary>
      /// Cast the given values to type if allowed.
      /// </summary>
      /// <param name="type">
      /// Regext type.
      /// </param>
      /// <param name="values">
      /// Values to cast.
      /// </param>
      /// <returns>
      /// Casted values of specified type, null or an exception when casting is not allowed.
      /// </returns>
      private static IEnumerable<object> ProcessValues(Type type, IEnumerable<object> values)
      {
         return values == null ? null : from a in values select ProcessValue(type, a);
      }

      /// <summary>
      /// Get string from resource manager, key is formatted using the specified arguments.
      /// </summary>
      /// <param name="resourceManager">
      /// Resource manager.
      /// </param>
      /// <param name="prefix">
      /// Resource string prefix.
      /// </param>
      /// <param name="propertyName">
      /// Property name.
      /// </param>
      /// <param name="suffix">
      /// Resource string suffix.
      /// </param>
      /// <returns>
      /// Resource string.
      /// </returns>
      [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
      private static string GetResourceValue(
         ResourceManager resourceManager, string prefix, string propertyName, string suffix)
      {
         return GetResourceString(resourceManager,
            string.Format((string.IsNullOrEmpty(prefix)) ? "{1}_{2}" : "{0}_{1}_{2}", prefix, propertyName, suffix));
      }

      /// <summary>
      /// Get display name string from resource manager, key is formatted using the specified arguments.
      /// </summary>
      /// <param name="resourceManager">
      /// Resource manager.
      /// </param>
      /// <param name="prefix">
      /// Resource string prefix.
      /// </param>
      /// <param name="propertyName">
      /// Property name.
      /// </param>
      /// <returns>
      /// Display name string formatted using the specified arguments.
      /// </returns>
      private static string GetDisplayName(ResourceManager resourceManager, string prefix, string propertyName)
      {
         return GetPropertyString(resourceManager, prefix, propertyName, DisplayNameResourceKeySuffix);
      }

      /// <summary>
      /// Get description from resource manager, key is formatted using the specified arguments.
      /// </summary>
      /// <param name="resourceManager">
      /// Resource manager.
      /// </param>
      /// <param name="prefix">
      /// Resource string prefix.
      /// </param>
      /// <param name="propertyName">
      /// Property name.
      /// </param>
      /// <returns>
      /// Description name string formatted using the specified arguments.
      /// </returns>
      private static string GetDescription(ResourceManager resourceManager, string prefix, string propertyName)
      {
         return GetPropertyString(resourceManager, prefix, propertyName, DescriptionResourceKeySuffix);
      }

      /// <summary>
      /// Get property string from resource manager, key is formatted using the specified arguments.
      /// </summary>
      /// <param name="resourceManager">
      /// Resource manager.
      /// </param>
      /// <param name="prefix">
      /// Resource string prefix.
      /// </param>
      /// <param name="propertyName">
      /// Property name.
      /// </param>
      /// <param name="suffix">
      /// Resource string suffix.
      /// </param>
      /// <returns>
      /// Display name string formatted using the specified arguments.
      /// </returns>
      private static string GetPropertyString(
         ResourceManager resourceManager, string prefix, string propertyName, string suffix)
      {
         string result = null;
         while (string.IsNullOrEmpty(result = GetResourceValue(resourceManager, prefix, propertyName, suffix)))
         {
            int pos = prefix.IndexOf('_');
            if (pos < 0)
            {
               return GetResourceValue(resourceManager, null, propertyName, suffix);
            }
            prefix = prefix.Substring(pos + 1);
         }
         return result;
      }

      /// <summary>
      /// Get resource string from resource manager using the specified key.
      /// </summary>
      /// <param name="resourceManager">
      /// Resource manager.
      /// </param>
      /// <param name="key">
      /// Resource string key.
      /// </param>
      /// <returns>
      /// resource string from resource manager.
      /// </returns>
      private static string GetResourceString(ResourceManager resourceManager, string key)
      {
         try
         {
            return resourceManager.GetString(key, LanguageConfig.StartLanguage.UICulture) ?? resourceManager.GetString(key);
         }
         catch
         {
            return null;
         }
      }

      /// <summary>
      /// Get selected enum display string.
      /// </summary>
      /// <param name="resourceManagers">
      /// Resource managers.
      /// </param>
      /// <param name="enumType">
      /// Enum type.
      /// </param>
      /// <param name="value">
      /// Selected value.
      /// </param>
      /// <returns>
      /// Selected enum display string.
      /// </returns>
      public static string GetEnumString(IEnumerable<ResourceManager> resourceManagers, Type enumType, object value)
      {
         string typeName = enumType.Name;
         string valueName = Enum.GetName(enumType, value);
         FieldInfo enumFieldInfo = enumType.GetField(valueName);
         string displayName = ReflectionUtils.GetDisplayName(enumFieldInfo);
         if (!string.IsNullOrEmpty(displayName)) { return displayName; }
         string description = ReflectionUtils.GetDescription(enumFieldInfo);
         if (!string.IsNullOrEmpty(description)) { return description; }
         foreach (ResourceManager resourceManager in resourceManagers)
         {
            string resourceValue = GetResourceString(resourceManager, typeName + "_" + valueName);
            if (string.IsNullOrEmpty(resourceValue))
            {
               resourceValue = GetResourceString(resourceManager, typeName + "_" + valueName + "_" + DisplayNameResourceKeySuffix);
            }
            if (string.IsNullOrEmpty(resourceValue))
            {
               resourceValue = GetResourceString(resourceManager, typeName + "_" + valueName + "_" + DescriptionResourceKeySuffix);
            }
            if (!string.IsNullOrEmpty(resourceValue))
            {
               return resourceValue;
            }
         }
         return null;
      }

      /// <summary>
      /// Get culture name string from resource manager, key is formatted using the specified arguments.
      /// </summary>
      /// <param name="resourceManager">
      /// Resource manager.
      /// </param>
      /// <param name="culture">
      /// Culture.
      /// </param>
      /// <returns>
      /// Culture name string formatted using the specified arguments.
      /// </returns>
      private static string GetCultureString(ResourceManager resourceManager, CultureInfo culture)
      {
         return GetResourceString(resourceManager, @"Language_" + culture.TwoLetterISOLanguageName);
      }

      /// <summary>
      /// Get category name string from resource manager, key is formatted using the specified arguments.
      /// </summary>
      /// <param name="resourceManager">
      /// Resource manager.
      /// </param>
      /// <param name="toolName">
      /// Property name.
      /// </param>
      /// <returns>
      /// Category name string formatted using the specified arguments.
      /// </returns>
      private static string GetCategory(ResourceManager resourceManager, string toolName)
      {
         return GetResourceString(resourceManager, toolName + "_Category");
      }

      /// <summary>
      /// Get value from resource manager, key is formatted using the specified arguments.
      /// </summary>
      /// <param name="prefix">
      /// registry key prefix.
      /// </param>
      /// <param name="propertyName">
      /// Property name.
      /// </param>
      /// <returns>
      /// Value formatted using the specified arguments.
      /// </returns>
      private static string GetRegistryKey(string prefix, string propertyName)
      {
         const string underscore = @"_";
         return string.Join(underscore, prefix.Split('_').Skip(1).Concat(new[] { propertyName }).ToArray());
      }

      #endregion

      #region Class private members

      #region Property Names

      /// <summary>
      /// Contains all default property names.
      /// </summary>
      public static class PropertyNames
      {
         /// <summary>
         /// Group property name.
         /// </summary>
         public static readonly string Group =
            ReflectionUtils.GetPropertyName<XtToolCustomizer, XtCustomizableToolAttribute.Group>(a => a.Group);

         /// <summary>
         /// GroupName property name.
         /// </summary>
         public static readonly string GroupName =
            ReflectionUtils.GetPropertyName<XtToolCustomizer, string>(a => a.GroupName);

         /// <summary>
         /// Tool property name.
         /// </summary>
         public static readonly string Tool =
            ReflectionUtils.GetPropertyName<XtToolCustomizer, object>(a => a.Tool);

         /// <summary>
         /// DisplayName property name.
         /// </summary>
         public static readonly string DisplayName =
            ReflectionUtils.GetPropertyName<XtToolCustomizer, string>(a => a.DisplayName);
      }

      #endregion

      #endregion
   }
}
