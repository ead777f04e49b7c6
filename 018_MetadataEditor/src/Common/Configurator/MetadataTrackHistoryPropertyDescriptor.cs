/*
 * Presents the track-history settings object as an expandable property whose own value is its
 * EnableHistory flag, and makes every child property's editability follow that flag. The
 * constructors that receive a wrapped value, and each change that SetValue applies, call
 * SetReadOnly with the negated flag, so the children are locked while history is off. ResetValue
 * and ShouldSerializeValue both compare against the declared default of EnableHistory, and values
 * are presented through TrackHistoryConverter.
 */
using System;
using System.ComponentModel;

using SoldeVik.Utils;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.PropertyDescriptors;
using System.Reflection;
using System.Linq.Expressions;

namespace MetadataEditor.Common.Configurator
{
    public class MetadataTrackHistoryPropertyDescriptor : InnerClassPropertyDescriptor<MetadataEditorConfig.TrackHistoryConfig>
    {
        public MetadataTrackHistoryPropertyDescriptor(string name, Attribute[] attrs) : base(name, attrs) { }

        public MetadataTrackHistoryPropertyDescriptor(string name, DynamicObject<MetadataEditorConfig.TrackHistoryConfig> value, Attribute[] attrs) : base(name, value, attrs)
        {
            // The children start in step with the wrapped flag: EnableHistory false gives
            // SetReadOnly(true).
            SetReadOnly(!Value.WrappedTypedObject.EnableHistory);
        }

        public MetadataTrackHistoryPropertyDescriptor(PropertyDescriptor propertyDescriptor) : base(propertyDescriptor) { }

        public MetadataTrackHistoryPropertyDescriptor(PropertyDescriptor propertyDescriptor, DynamicObject<MetadataEditorConfig.TrackHistoryConfig> value) : base(propertyDescriptor, value)
        {
            SetReadOnly(!Value.WrappedTypedObject.EnableHistory);
        }

        public override Type ComponentType
        {
            get { return typeof(MetadataTrackHistoryPropertyDescriptor); }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        /// <summary>
        /// Finds the EnableHistory property descriptor by the name taken from the lambda, then
        /// reads its declared default value; ShouldSerializeValue casts the result to bool.
        /// </summary>
        private object DefValue
        {
            get
            {
                return
                    ReflectionUtils.GetDefaultValue(
                        TypeDescriptor.GetProperties(typeof(MetadataEditorConfig.TrackHistoryConfig))[
                            ReflectionUtils.GetName<object>(() => Value.WrappedTypedObject.EnableHistory)]);
            }
        }

        public override void ResetValue(object component)
        {
            SetValue(component, DefValue);
        }

        /// <summary>
        /// Serializes only when the flag differs from its default, e.g. a default of false and a
        /// current value of true returns true.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            var currValue = Value.WrappedTypedObject.EnableHistory;
            var defValue = (bool)DefValue;

            return !currValue.Equals(defValue);
        }

        /// <summary>
        /// Accepts either a bare bool, which sets the flag directly, or a whole wrapped config,
        /// whose flag is copied in; for both, the read-only state and the change event follow only
        /// when something differs.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            if (!(value is DynamicObject<MetadataEditorConfig.TrackHistoryConfig>))
            {
                if (value is bool)
                {
                    var enableHistory = (bool)value;

                    // Equal values return without raising a change event.
                    if (Value.WrappedTypedObject.EnableHistory != enableHistory)
                    {
                        Value.WrappedTypedObject.EnableHistory = enableHistory;

                        SetReadOnly(!Value.WrappedTypedObject.EnableHistory);

                        OnValueChanged(component, new PropertyChangedEventArgs(Name));
                    }
                }

                // A value that is neither a bool nor a wrapped config is ignored.
                return;
            }

            DynamicObject<MetadataEditorConfig.TrackHistoryConfig> historyConfig = value as DynamicObject<MetadataEditorConfig.TrackHistoryConfig>;

            if (value != null)
            {
                // A config equal to the current one changes nothing.
                if (!Value.Equals(historyConfig))
                {
                    Value.WrappedTypedObject.EnableHistory = historyConfig.WrappedTypedObject.EnableHistory;

                    SetReadOnly(!historyConfig.WrappedTypedObject.EnableHistory);

                    OnValueChanged(component, new PropertyChangedEventArgs(Name));
                }
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                return new TrackHistoryConverter();
            }
        }

        /// <summary>
        /// ReadOnlyAttribute exposes no setter, so this writes its non-public isReadOnly field by
        /// reflection on each child's existing attribute. Children without the attribute, or an
        /// attribute type lacking that field, are skipped.
        /// </summary>
        private void SetReadOnly(bool ro)
        {
            foreach (var childProperty in ChildProperties)
            {
                ReadOnlyAttribute roa =
                    (ReadOnlyAttribute)((PropertyDescriptor)childProperty).Attributes[typeof(ReadOnlyAttribute)];

                if (roa != null)
                {
                    FieldInfo fieldInfo =
                        roa.GetType().GetField("isReadOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                    if (fieldInfo != null)
                    {
                        fieldInfo.SetValue(roa, ro);
                    }
                }
            }
        }
    }
}
