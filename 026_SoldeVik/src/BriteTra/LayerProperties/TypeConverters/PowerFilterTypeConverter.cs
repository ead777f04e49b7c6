using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using ObriNo.Licensing.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;
using BriteTra.LayerProperties.Interfaces;
using BriteTra.LayerProperties.TypeDescriptors;
using static SoldeVik.Common.Licensing.License;

namespace BriteTra.LayerProperties.TypeConverters
{
    public class PowerFilterTypeConverter : ExpandableObjectConverter
    {
        public static string Filter = String.Empty;

        private class FilterMarkerAttribute : Attribute
        {
            public static readonly FilterMarkerAttribute Marker = new FilterMarkerAttribute();
        }

        private bool FilterPredicate(string propertyName)
        {
            if (string.IsNullOrEmpty(Filter))
                return true;

            return propertyName.IndexOf(Filter, StringComparison.CurrentCultureIgnoreCase) > -1;
        }

        private bool FilterPredicate(PropertyDescriptor propertyDescriptor, object value)
        {
            if (value == null)
                return false;

            if (!propertyDescriptor.Attributes.OfType<DisplayNameAttribute>().Any())
                return false;

            if (FilterPredicate(propertyDescriptor.DisplayName))
                return true;

            if (propertyDescriptor.PropertyType == typeof(string))
                return false;

            return
                propertyDescriptor.GetChildProperties(value, new Attribute[] { BrowsableAttribute.Yes }).OfType<PropertyDescriptor>().Any(
                    child =>
                        {
                            var childValue = TryGetValue(child, value);

                            return FilterPredicate(child, childValue);
                        });
        }
        

        public sealed override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        protected virtual PropertyDescriptorCollection GetOriginalProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(value, attributes);
        }

        public sealed override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            if (value == null)
                return new PropertyDescriptorCollection(new PropertyDescriptor[0]);

            var originalProperties = GetOriginalProperties(context, value, attributes);

            var cacheTypeDescriptor = value as CacheTypeDescriptor;

            var specialProperties =
                cacheTypeDescriptor != null
                ?
                    cacheTypeDescriptor.GetSpecialProperties()
                :
                    PropertyGridExtensions.EnumerateDescriptors(TypeDescriptor.GetProperties(value, new[] {new PropertyFlagAttribute()}));

            var propertiesCache = new List<PropertyDescriptor>();
            var cachedPropertiesNames = new HashSet<string>();

            EventHandler action = null;

            LayerPropertiesExtension.Actions.Clear();

            foreach (PropertyDescriptor originalProp in originalProperties)
            {
                var attributesProp = originalProp.Attributes.Cast<Attribute>().ToList();

                var hasParentProperty = context.PropertyDescriptor != null;

                var currentPropertyHasPowerTriggerAttribute = hasParentProperty && context.PropertyDescriptor.Attributes.OfType<FilterMarkerAttribute>().Any();

                if (currentPropertyHasPowerTriggerAttribute)
                {
                    attributesProp.Add(BrowsableAttribute.Yes);
                    attributesProp.Add(FilterMarkerAttribute.Marker);
                }
                else if (FilterPredicate(originalProp.DisplayName))
                {
                    attributesProp.Add(FilterMarkerAttribute.Marker);
                }
                else
                {
                    var properyValue = TryGetValue(originalProp, value);

                    if (properyValue == null || !FilterPredicate(originalProp, properyValue))
                    {
                        attributesProp.Add(BrowsableAttribute.No);
                        continue;
                    }
                }

                var actionAttributes = attributesProp.ToArray();

                if (AttributeCollection.FromExisting(originalProp.Attributes, actionAttributes).Contains(attributes))
                {
                    var modifiedProp = CreatePropertyDescriptor(originalProp, attributesProp, value);

                    if (modifiedProp != null)
                    {
                        action = (sender, args) =>
                        {
                            LayerPropertiesExtension.Actions[CallbackHolder.CallbackLevel.SetDocumentDirty] = new CallbackHolder
                            {
                                Callback = () =>
                                {
                                    LayerPropertiesExtension.SetDocumentDirty();
                                }
                            };
                        };

                        modifiedProp.AddValueChanged(value, action);

                        foreach (var statisticsPropertyAttribute in actionAttributes.OfType<DrawPhaseAttribute>())
                        {
                            var propertyName = statisticsPropertyAttribute;

                            var instance = (value as ILayerPropertySource) ?? context.Instance as ILayerPropertySource;

                            var layer = instance != null ? instance.Layer : null;

                            var extent = LayerPropertiesExtension.ActiveView.Extent;

                            modifiedProp.AddValueChanged(value, (sender, args) =>
                            {
                                LayerPropertiesExtension.Actions[CallbackHolder.CallbackLevel.PartialRefresh] = new CallbackHolder
                                {
                                    Callback = () =>
                                    {
                                        LayerPropertiesExtension.ActiveView.PartialRefresh(propertyName.ViewType,
                                            layer, extent);
                                    }
                                };
                            });
                        }

                        if (actionAttributes.OfType<ChangeTrigger>().Any())
                        {
                            modifiedProp.AddValueChanged(value, (sender, args) =>
                            {
                                LayerPropertiesExtension.Actions[CallbackHolder.CallbackLevel.RefreshLayer] = new CallbackHolder
                                {
                                    Callback = () =>
                                    {
                                        LayerPropertiesExtension.ActiveView.Refresh();
                                    }
                                };
                            });
                        }

                        if (actionAttributes.OfType<ConfigurableAttribute>().Any())
                        {
                            modifiedProp.AddValueChanged(value, (sender, args) =>
                            {
                                LayerPropertiesExtension.Actions[CallbackHolder.CallbackLevel.RefreshContents] = new CallbackHolder
                                {
                                    Callback = () =>
                                    {
                                        LayerPropertiesExtension.ContentsView.Refresh(null);
                                    }
                                };
                            });
                        }

                        if (actionAttributes.OfType<StatisticsPropertyAttribute>().Any())
                        {
                            modifiedProp.AddValueChanged(value, (sender, args) =>
                            {
                                var propertyNames =
                                    actionAttributes.OfType<StatisticsPropertyAttribute>()
                                        .Select(t => t.PropertyNames)
                                        .First()
                                        .Zip(
                                            actionAttributes.OfType<StatisticsPropertyAttribute>()
                                                .Select(t => t.StatisticsPropertyTypes).First(),
                                            (n, p) => new NamedStatistic<string, StatisticsPropertyType>(n, p)).ToList();

                                LayerPropertiesExtension.Actions[CallbackHolder.CallbackLevel.IncreasePropertyStatistics] = new CallbackHolder
                                {
                                    Callback = () =>
                                    {
                                        propertyNames.ForEach(propertyName =>
                                        {
                                            LayerPropertiesExtension.IncreasePropertyStatistics(propertyName.Name,
                                                propertyName.Value);
                                        });
                                    }
                                };
                            });
                        }

                        object testResult;

                        if (modifiedProp.TryGetValue(value, out testResult))
                        {
                            propertiesCache.Add(modifiedProp);
                            cachedPropertiesNames.Add(modifiedProp.Name);
                        }
                    }
                }
            }

            if (value is IChangeTrackable)
            {
                var powerPropertyDescriptors = new List<PropertyDescriptor>(propertiesCache);

                foreach (var specialProperty in specialProperties)
                {
                    if (!cachedPropertiesNames.Contains(specialProperty.Name))
                        powerPropertyDescriptors.Add(specialProperty);
                }

                ((IChangeTrackable)value).Cache.Fill(powerPropertyDescriptors);
            }

            return new PropertyDescriptorCollection(propertiesCache.ToArray(), ((IList)originalProperties).IsReadOnly);
        }

        protected virtual CustomPropertyDescriptor CreatePropertyDescriptor(PropertyDescriptor original, List<Attribute> attributes, object value)
        {
            return new CustomPropertyDescriptor(original, attributes.ToArray());
        }

        [DebuggerHidden]
        private object TryGetValue(PropertyDescriptor propertyDescriptor, object component)
        {
            try
            {
                return propertyDescriptor.GetValue(component);
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected sealed class CustomPropertyDescriptor : SimplePropertyDescriptor
        {
            private readonly PropertyDescriptor _original;

            public CustomPropertyDescriptor(PropertyDescriptor property, Attribute[] attributes)
                : base(property.ComponentType, property.Name, property.PropertyType, attributes)
            {
                _original = property;
            }

            public CustomPropertyDescriptor(Type componentType, string name, Type propertyType, Attribute[] attributes)
                : base(componentType, name, propertyType, attributes)
            {
            }

            private PropertyDescriptor original { get { return _original; } }

            [DebuggerHidden]
            public override object GetValue(object component)
                {
                    object result = null;

                    try
                    {
                        result = original.GetValue(component);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Value getting failed for property: " + Name);
                        Logger.Error(ex);
                        result = ex.Message;
                    }

                    return result;
                }

            [DebuggerHidden]
            internal bool TryGetValue(object component, out object result)
                {
                    result = null;

                    try
                    {
                        result = original.GetValue(component);
                        return true;
                    }
                    catch (TargetInvocationException)
                    {
                        return false;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Value getting failed for property: " + Name);
                        return false;
                    }
                }

            public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
            {
                return TypeDescriptor.GetProperties(instance, filter, true);
            }

            public override void SetValue(object component, object value)
                {
#if !DEBUG
                    if (TimeLimitedLicense.Lic.NeedHostID)
                    {

                        if (!TimeLimitedLicense.Lic.HostID.HasValue || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                            throw new LicenseMismatchException();
                    }

                    LicenseUsageType usageType = TimeLimitedLicense.Lic.UsageType;
                    DateTime creationDate;
                    switch (usageType)
                    {
                        case LicenseUsageType.Perpetual:
                        case LicenseUsageType.Trial:
                            creationDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate == null ? new DateTime(1, 1, 1) : TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value;
                            
                            DateTime minDate = DateTime.MinValue;
                            DateTime maxDate = DateTime.MaxValue;

                            if (minDate < creationDate)
                                minDate = creationDate;
    
                            if (TimeLimitedLicense.Lic.CreationDate != null && minDate < TimeLimitedLicense.Lic.CreationDate.Value)
                                minDate = TimeLimitedLicense.Lic.CreationDate.Value;
                            if (TimeLimitedLicense.Lic.ActivationDate != null && minDate < TimeLimitedLicense.Lic.ActivationDate.Value)
                                minDate = TimeLimitedLicense.Lic.ActivationDate.Value;
                            if (TimeLimitedLicense.Lic.ActivationDate != null && TimeLimitedLicense.Lic.ActivationLimit != null && TimeLimitedLicense.Lic.ActivationLimit > 0 && maxDate > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                                maxDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                            if (TimeLimitedLicense.Lic.ExpirationDate != null && TimeLimitedLicense.Lic.UseExpirationDate && maxDate > TimeLimitedLicense.Lic.ExpirationDate)
                                maxDate = TimeLimitedLicense.Lic.ExpirationDate.Value;
                            if (TimeLimitedLicense.Lic.DayLimit != null && TimeLimitedLicense.Lic.DayLimit > 0 && maxDate > creationDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                                maxDate = creationDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);

                            var oneDay = new TimeSpan(1, 0, 0, 0);
                            var utcNow = DateTime.Now.ToUniversalTime();

                            if (!(minDate <= utcNow + oneDay) || !(utcNow <= maxDate))
                            {
                                throw new LicenseExpiredException2();
                            }

                            if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                            {
                                throw new LicenseUsageException2();
                            }

                            break;

                        case LicenseUsageType.Subscription:
                            if (TimeLimitedLicense.Lic.DaysLeftByUsageType == null)
                                break;

                            var left = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;

                            if (left.TotalSeconds > 0)
                                break;

                            if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null)
                                throw new NotSupportedException();

                            left = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;

                            if (left.TotalSeconds <= 0)
                                throw new NotSupportedException();

                            break; 
                        
                        case LicenseUsageType.None:
                            throw new UnlicensedException();

                        default:
                            throw new InvalidOperationException();
                    }

#endif

                    try
                    {
                        original.SetValue(component, value);

                        var powerPropertyDescriptors = component as IChangeTrackable;

                        if (powerPropertyDescriptors != null)
                        {
                            powerPropertyDescriptors.Cache[Name] = value;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Value setting failed for property: " + Name);
                    }
                }

            public override void AddValueChanged(object component, EventHandler handler)
            {
                original.AddValueChanged(component, handler);
            }

            public override void RemoveValueChanged(object component, EventHandler handler)
            {
                original.RemoveValueChanged(component, handler);
            }
        }
    }
}
