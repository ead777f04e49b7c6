/*
 * Wraps configuration objects in PropertyDescriptor objects so their settings can be shown and
 * edited through the ComponentModel descriptor system. CreateConfigDynamicObject builds a fresh
 * copy of a top-level config and wraps it in a DynamicObject. GetPropertyDescriptorCollection
 * walks a config's properties through TypeDescriptor and hands each one to GetPropertyDescriptor,
 * which picks a wrapper by the property's type. Nested Config values get their own DynamicObject
 * inside an inner-class descriptor. Enum properties get a list of values or a table of display
 * texts chosen for that enum. The class keeps no state, and each method reads only from the config
 * it is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.PropertyDescriptors;
using SoldeVik.Utils.AL;

namespace SoldeVik.Utils.Configurator
{
    /// <summary>
    /// Every member is static and there are no fields, so calls do not depend on each other or on
    /// call order.
    /// </summary>
    public class ConfigConverter
    {
        /// <summary>
        /// The returned DynamicObject wraps a new instance of topConfig's runtime type, not
        /// topConfig itself; only the ConfigManager is passed to that instance's constructor.
        /// </summary>
        public static DynamicObject<TopConfig> CreateConfigDynamicObject(TopConfig topConfig)
        {
            // The binding flags include NonPublic, so the config type may declare its
            // ConfigManager constructor as non-public. A type with no matching one-argument
            // constructor makes Activator throw MissingMethodException.
            TopConfig config = (TopConfig)Activator.CreateInstance(topConfig.GetType(),
                                                                   System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                                                                   null,
                                                                   new object[] { topConfig.ConfigManager },
                                                                   CultureInfo.InvariantCulture);
            // LoadPropertes runs on the new instance before GetWrappedProperties is read, so the
            // descriptor collection is built from the state left after that call.
            config.LoadPropertes();
            return new DynamicObject<TopConfig>(config, new PropertyDescriptorCollection(config.GetWrappedProperties().ToArray()));
        }

        /// <summary>
        /// Builds a flat descriptor list for one config. Names from GetNotConvertedPropertyNames
        /// are dropped, and Config items inside List&lt;T&gt; properties are wrapped as inner-class
        /// descriptors. Every remaining property goes through GetPropertyDescriptor, and a null
        /// result from it is left out.
        /// </summary>
        public static List<PropertyDescriptor> GetPropertyDescriptorCollection(Config config)
        {
            List<string> notConverted = config.GetNotConvertedPropertyNames();

            PropertyDescriptorCollection configProperties = TypeDescriptor.GetProperties(config);

            // The capacity is only a starting size, because list elements can push the count past
            // the number of properties.
            var list = new List<PropertyDescriptor>(configProperties.Count);

            foreach (PropertyDescriptor propertyDescriptor in configProperties)
            {
                // Names match by exact, case-sensitive equality, so a name listed with different
                // casing does not exclude the property.
                if (notConverted.Any(e => e.Equals(propertyDescriptor.Name)))
                {
                    continue;
                }
                if (propertyDescriptor.PropertyType.IsGenericType)
                {
                    // Only List<T> qualifies here; other generic types, such as the Dictionary
                    // handled later, skip this block and go straight to GetPropertyDescriptor.
                    if (propertyDescriptor.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList childs = propertyDescriptor.GetValue(config) as IList;
                        // A null list, or a value that is not an IList, adds nothing at this step.
                        if (childs != null)
                        {
                            // OfType<Config> skips null items and items that are not Config. Each
                            // kept element is passed as the config argument, together with the
                            // list property's own descriptor.
                            list.AddRange(childs.OfType<Config>().Select(e => GetInnerClassPropertyDescriptor(e, propertyDescriptor)));
                        }
                    }
                }
                // No continue follows the list block, so the List property itself is also passed
                // to GetPropertyDescriptor after its elements.
                var pDes = GetPropertyDescriptor(config, propertyDescriptor);
                if (pDes != null)
                {
                    list.Add(pDes);
                }
            }

            return list;
        }

        /// <summary>
        /// Chooses a wrapper by testing the property type in a fixed order. Enums are caught by
        /// IsEnum, and Config types are caught by IsAssignableFrom; the other branches need an
        /// exact type match. A type with no branch throws NotImplementedException carrying the
        /// type's full name, so a new property type needs a branch here or its name in the config's
        /// not-converted list.
        /// </summary>
        public static PropertyDescriptor GetPropertyDescriptor(Config config, PropertyDescriptor propertyDescriptor)
        {
            Type internalConfigsType = typeof(Config);
            // Bitmap properties return null, which GetPropertyDescriptorCollection drops, so
            // images are left out of that list.
            if (propertyDescriptor.PropertyType == typeof(Bitmap))
            {
                return null;
            }
            if (propertyDescriptor.PropertyType == typeof(bool))
            {
                return GetBoolPropertyDescriptor(config, propertyDescriptor);
            }
            if (propertyDescriptor.PropertyType.IsEnum)
            {
                return GetEnumPropertyDescriptor(config, propertyDescriptor);
            }
            if (propertyDescriptor.PropertyType == typeof(string))
            {
                return GetStringPropertyDescriptor(config, propertyDescriptor);
            }
            // IsAssignableFrom is true for Config itself and for every subclass, so any nested
            // config type reaches this branch without one of its own.
            if (propertyDescriptor.PropertyType.IsClass && internalConfigsType.IsAssignableFrom(propertyDescriptor.PropertyType))
            {
                return GetInnerClassPropertyDescriptor(config, propertyDescriptor);
            }
            if (propertyDescriptor.PropertyType == typeof(int))
            {
                return GetIntPropertyDescriptor(config, propertyDescriptor);
            }
            if (propertyDescriptor.PropertyType == typeof(double))
            {
                return GetDoublePropertyDescriptor(config, propertyDescriptor);
            }
            if (propertyDescriptor.PropertyType == typeof(ESRI.ArcGIS.Geometry.ISpatialReference))
            {
                return GetSpatialReferencePropertyDescriptor(config, propertyDescriptor);
            }
            if (propertyDescriptor.PropertyType == typeof(Color))
            {
                return GetColorPropertyDescriptor(config, propertyDescriptor);
            }
            if (propertyDescriptor.PropertyType == typeof(CultureInfo))
            {
                return GetCulturePropertyDescriptor(config, propertyDescriptor);
            }
            // This dictionary type is returned unwrapped and keeps the original descriptor's own
            // get and set behaviour.
            if (propertyDescriptor.PropertyType == typeof(Dictionary<string, IList<string>>))
            {
                return propertyDescriptor;
            }
            throw new NotImplementedException(propertyDescriptor.PropertyType.FullName);
        }

        /// <summary>
        /// When GetValue returns null, the value from ReflectionUtils.GetDefaultValue for this
        /// descriptor is used before the cast; the other typed getters below follow the same
        /// pattern.
        /// </summary>
        private static PropertyDescriptor GetBoolPropertyDescriptor(Config config, PropertyDescriptor propertyDescriptor)
        {
            var value = propertyDescriptor.GetValue(config) ?? ReflectionUtils.GetDefaultValue(propertyDescriptor);
            return new BoolPropertyDescriptor(propertyDescriptor, (bool) value);
        }

        /// <summary>
        /// If both the property and the default give null, the cast to string still succeeds and
        /// the descriptor receives a null string.
        /// </summary>
        private static PropertyDescriptor GetStringPropertyDescriptor(Config config, PropertyDescriptor propertyDescriptor)
        {
            var value = propertyDescriptor.GetValue(config) ?? ReflectionUtils.GetDefaultValue(propertyDescriptor);
            return new CustomPropertyDescriptor<string>(propertyDescriptor, (string) value);
        }

        private static PropertyDescriptor GetIntPropertyDescriptor(Config config, PropertyDescriptor propertyDescriptor)
        {
            var value = propertyDescriptor.GetValue(config) ?? ReflectionUtils.GetDefaultValue(propertyDescriptor);
            return new IntPropertyDescriptor(propertyDescriptor, (int) value);
        }

        private static PropertyDescriptor GetDoublePropertyDescriptor(Config config, PropertyDescriptor propertyDescriptor)
        {
            var value = propertyDescriptor.GetValue(config) ?? ReflectionUtils.GetDefaultValue(propertyDescriptor);
            return new DoublePropertyDescriptor(propertyDescriptor, (double) value);
        }

        /// <summary>
        /// As with string, a null from both sources passes through the reference-type cast as a
        /// null CultureInfo.
        /// </summary>
        private static PropertyDescriptor GetCulturePropertyDescriptor(Config config, PropertyDescriptor propertyDescriptor)
        {
            var value = propertyDescriptor.GetValue(config) ?? ReflectionUtils.GetDefaultValue(propertyDescriptor);
            return new CultureInfoDescriptor(propertyDescriptor, (CultureInfo) value);
        }

        /// <summary>
        /// The interface cast accepts any object implementing ISpatialReference, whatever its
        /// concrete class.
        /// </summary>
        private static PropertyDescriptor GetSpatialReferencePropertyDescriptor(Config config, PropertyDescriptor propertyDescriptor)
        {
            var value = propertyDescriptor.GetValue(config) ?? ReflectionUtils.GetDefaultValue(propertyDescriptor);
            return new SpatialReferenceDescriptor(propertyDescriptor, (ESRI.ArcGIS.Geometry.ISpatialReference) value);
        }

        /// <summary>
        /// Color is a struct, so the cast unboxes the value.
        /// </summary>
        private static PropertyDescriptor GetColorPropertyDescriptor(Config config, PropertyDescriptor propertyDescriptor)
        {
            var value = propertyDescriptor.GetValue(config) ?? ReflectionUtils.GetDefaultValue(propertyDescriptor);
            return new ColorPropertyDescriptor(propertyDescriptor, (Color) value);
        }

        /// <summary>
        /// Wraps a nested Config. The DynamicObject is closed over the value's runtime type, which
        /// may be a subclass, while the descriptor is closed over the property's declared type.
        /// Both generic types are built with MakeGenericType because these types are known only at
        /// run time.
        /// </summary>
        private static PropertyDescriptor GetInnerClassPropertyDescriptor(Config config, PropertyDescriptor propertyDescriptor)
        {
            var value = propertyDescriptor.GetValue(config);
            // A null value and a non-Config value both throw ArgumentException with the same
            // message, so this path needs the property to hold a Config instance.
            if (value == null)
            {
                throw new ArgumentException("Cannot cast value to Config.");
            }
            var innerConfig = value as Config;
            if (innerConfig == null)
                throw new ArgumentException("Cannot cast value to Config.");
            object innerConfigDynamic = Activator.CreateInstance(typeof(DynamicObject<>).MakeGenericType(innerConfig.GetType()),
                                                                       innerConfig,
                                                                       new PropertyDescriptorCollection(innerConfig.GetWrappedProperties().ToArray()));
            return
                Activator.CreateInstance(typeof(InnerClassPropertyDescriptor<>).MakeGenericType(propertyDescriptor.PropertyType), ((object)propertyDescriptor), innerConfigDynamic) as PropertyDescriptor;
        }

        /// <summary>
        /// Reads the current value, then applies setup specific to the enum. Some enums get a fixed
        /// value array wrapped read-only, and others get a dictionary from value to resource text.
        /// An enum with no branch falls through to the generic constructor at the end.
        /// </summary>
        private static PropertyDescriptor GetEnumPropertyDescriptor(Config config, PropertyDescriptor propertyDescriptor)
        {
            var value = propertyDescriptor.GetValue(config) ?? ReflectionUtils.GetDefaultValue(propertyDescriptor);
            if (propertyDescriptor.PropertyType == typeof(GxTableType))
            {
                // Three table types are passed as the value list; Array.AsReadOnly keeps the
                // descriptor from changing the array.
                var modifiableValues = new[] { GxTableType.GxShapefileTableType, GxTableType.GxPGDBTableType, GxTableType.GxSDETableType };
                return new EnumPropertyDescriptor<GxTableType>(propertyDescriptor, (GxTableType)value, Array.AsReadOnly(modifiableValues));
            }
            if (propertyDescriptor.PropertyType == typeof(ESRI.ArcGIS.esriSystem.esriUnits))
            {
                // Thirteen esriUnits members are mapped to resource strings, and members not
                // listed have no entry in this dictionary.
                var descriptions = new Dictionary<ESRI.ArcGIS.esriSystem.esriUnits, string>()
                {
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriUnknownUnits , Resource.CalculateToolConfig_EsriUnits_UnknownUnits},
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriInches , Resource.CalculateToolConfig_EsriUnits_Inches},
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriPoints , Resource.CalculateToolConfig_EsriUnits_Points},
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriFeet , Resource.CalculateToolConfig_EsriUnits_Feet},
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriYards , Resource.CalculateToolConfig_EsriUnits_Yards},
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriMiles , Resource.CalculateToolConfig_EsriUnits_Miles},
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriNauticalMiles , Resource.CalculateToolConfig_EsriUnits_NauticalMiles},
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriMillimeters , Resource.CalculateToolConfig_EsriUnits_Millimeters},
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriCentimeters , Resource.CalculateToolConfig_EsriUnits_Centimeters},
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriMeters , Resource.CalculateToolConfig_EsriUnits_Meters},
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriKilometers , Resource.CalculateToolConfig_EsriUnits_Kilometers},
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriDecimalDegrees , Resource.CalculateToolConfig_EsriUnits_Degrees},
                    {ESRI.ArcGIS.esriSystem.esriUnits.esriDecimeters , Resource.CalculateToolConfig_EsriUnits_Decimeters},
                };
                return new EnumPropertyDescriptor<ESRI.ArcGIS.esriSystem.esriUnits>(propertyDescriptor, (ESRI.ArcGIS.esriSystem.esriUnits)value, descriptions);
            }

            if (propertyDescriptor.PropertyType == typeof(Units))
            {
                Type enumType = typeof(Units);

                // This comparer ignores case and follows the UI culture held by the shared Configs
                // instance, so the later sort follows the display language.
                var stringComparer = StringComparer.Create(Configs.Configs.Instance.Language.UICulture, true);
                // Pairs each Units value with its display text, which is the DescriptionAttribute
                // text when the field has one and otherwise the enum member name.
                var names =
                    Enum.GetValues(enumType)
                        .Cast<Units>()
                        .Select(e => new { Value = e, Name = Enum.GetName(enumType, e) })
                        .Select(e => new { NameValue = e, Field = enumType.GetField(e.Name) })
                        .Select(e => new { FieldInfo = e, Description = (DescriptionAttribute)Attribute.GetCustomAttribute(e.Field, typeof(DescriptionAttribute)) })
                        .Select(e => new { Described = e, Text = e.Description == null ? e.FieldInfo.NameValue.Name : e.Description.Description })
                        .Select(e => new { Value = e.Described.FieldInfo.NameValue.Value, Text = e.Text }).ToArray();
                // Unknown sorts first, and all other values sort by display text rather than by
                // numeric value. For example, members with the texts 'Meter' and 'Foot' come out
                // as Unknown, 'Foot', 'Meter', whatever their numeric order.
                Array.Sort(names, 
                    (e, f) =>
                        {
                            // The numeric comparison only detects identical values, which return
                            // 0; its sign is never used to order distinct values.
                            int compare = Comparer<Units>.Default.Compare(e.Value, f.Value);
                            if (compare != 0)
                            {
                                if (e.Value == Units.Unknown)
                                    return -1;
                                if (f.Value == Units.Unknown)
                                    return 1;
                                return stringComparer.Compare(e.Text, f.Text);
                            }
                            return 0;
                        });
                // Only the values are kept, in their sorted order; the texts were used for sorting
                // alone.
                return new EnumPropertyDescriptor<Units>(propertyDescriptor, (Units)value, Array.AsReadOnly(names.Select(ui => ui.Value).ToArray()));
            }

            if (propertyDescriptor.PropertyType == typeof(ESRI.ArcGIS.Geometry.esriGeometryType))
            {
                // Two geometry types get resource texts.
                var descriptions = new Dictionary<ESRI.ArcGIS.Geometry.esriGeometryType, string>()
                                   {
                                       {ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon, Resource.CreateFishnetConfig_esriGeometryType_Polygon},
                                       {ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline, Resource.CreateFishnetConfig_esriGeometryType_Polyline},
                                   };
                return new EnumPropertyDescriptor<ESRI.ArcGIS.Geometry.esriGeometryType>(propertyDescriptor, (ESRI.ArcGIS.Geometry.esriGeometryType)value, descriptions);
            }

            if (propertyDescriptor.PropertyType == typeof(GxRasterType))
            {
                // Three raster types are passed as the value list, wrapped read-only.
                var modifiableValues = new[] { GxRasterType.GxEsriGridRasterType, GxRasterType.GxTiffRasterType, GxRasterType.GxErdasImagineRasterType };
                return new EnumPropertyDescriptor<GxRasterType>(propertyDescriptor, (GxRasterType)value, Array.AsReadOnly(modifiableValues));
            }

            if (propertyDescriptor.PropertyType == typeof(ESRI.ArcGIS.Display.esriSimpleMarkerStyle))
            {
                // Five marker styles are mapped to resource texts.
                var descriptions = new Dictionary<ESRI.ArcGIS.Display.esriSimpleMarkerStyle, string>()
                                   {
                                       {ESRI.ArcGIS.Display.esriSimpleMarkerStyle.esriSMSCircle, Resource.EsriSimpleMarkerStyle_Circle},
                                       {ESRI.ArcGIS.Display.esriSimpleMarkerStyle.esriSMSSquare, Resource.EsriSimpleMarkerStyle_Square},
                                       {ESRI.ArcGIS.Display.esriSimpleMarkerStyle.esriSMSCross, Resource.EsriSimpleMarkerStyle_Cross},
                                       {ESRI.ArcGIS.Display.esriSimpleMarkerStyle.esriSMSX, Resource.EsriSimpleMarkerStyle_X},
                                       {ESRI.ArcGIS.Display.esriSimpleMarkerStyle.esriSMSDiamond, Resource.EsriSimpleMarkerStyle_Diamond}
                                   };
                return new EnumPropertyDescriptor<ESRI.ArcGIS.Display.esriSimpleMarkerStyle>(propertyDescriptor, (ESRI.ArcGIS.Display.esriSimpleMarkerStyle)value, descriptions);
            }

            if (propertyDescriptor.PropertyType == typeof(ExtractionSourceType))
            {
                // Four source types are passed, in this order, as the value list.
                var modifiableValues = new[]
                {
                    ExtractionSourceType.VisibleLayers, ExtractionSourceType.AllLayers, ExtractionSourceType.SelectedLayerOnly, ExtractionSourceType.ChosenLayer
                };
                return new EnumPropertyDescriptor<ExtractionSourceType>(propertyDescriptor, (ExtractionSourceType)value, Array.AsReadOnly(modifiableValues));
            }
            if (propertyDescriptor.PropertyType == typeof(SpatialSortOrder))
            {
                // The four corner orders are passed as the value list, in the order written here.
                var modifiableValues = new[]
                {
                    SpatialSortOrder.UL, SpatialSortOrder.UR, SpatialSortOrder.LL, SpatialSortOrder.LR
                };
                return new EnumPropertyDescriptor<SpatialSortOrder>(propertyDescriptor, (SpatialSortOrder)value, Array.AsReadOnly(modifiableValues));
            }

            // Any other enum gets an EnumPropertyDescriptor closed over the property type through
            // reflection. It uses the two-argument constructor, with no value list or text table.
            return Activator.CreateInstance(typeof(EnumPropertyDescriptor<>).MakeGenericType(propertyDescriptor.PropertyType), propertyDescriptor, value) as PropertyDescriptor;
        }
    }
}
