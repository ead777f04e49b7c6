/*
 * Provides a property descriptor that keeps its own value of type T instead of reading one from a
 * component. The constructors first take a starting value from a DefaultValueAttribute, if one is
 * present, and then from an explicit value. GetValue and SetValue ignore the component argument.
 * The default attribute also decides whether the value can be reset and whether it is serialized.
 */
using System;
using System.ComponentModel;
using System.Linq;
namespace BriteTra.LayerProperties
{
    public class CustomPropertyDescriptor<T> : PropertyDescriptor 
    {
        protected T Value { get; set; }

        public CustomPropertyDescriptor(string name, Attribute[] attrs)
            : base(name, attrs)
        {
            // Only the first DefaultValueAttribute counts, and its value is cast to T, so a
            // default of a different type throws InvalidCastException here.
            var defaultValueAttribute = attrs.OfType<DefaultValueAttribute>().FirstOrDefault();
            if (defaultValueAttribute != null)
                this.Value = (T) defaultValueAttribute.Value;
        }

        public CustomPropertyDescriptor(string name, T value, Attribute[] attrs)
            : this(name, attrs)
        {
            // This runs after the chained constructor, so an explicit value overrides any default
            // taken from the attributes.
            Value = value;
        }

        public CustomPropertyDescriptor(PropertyDescriptor propertyDescriptor)
            : this(propertyDescriptor.Name, propertyDescriptor.Attributes.OfType<Attribute>().ToArray()) { }

        /// <summary>
        /// Only the name is taken from the source descriptor; its attributes are replaced by attrs
        /// and its value is not read.
        /// </summary>
        public CustomPropertyDescriptor(PropertyDescriptor propertyDescriptor, Attribute[] attrs)
            : this(propertyDescriptor.Name, attrs) { }

        public CustomPropertyDescriptor(PropertyDescriptor propertyDescriptor, T value)
            : this(propertyDescriptor.Name, value, propertyDescriptor.Attributes.OfType<Attribute>().ToArray()) { }

        public override bool CanResetValue(object component)
        {
            return this.AttributeArray.OfType<DefaultValueAttribute>().Any();
        }

        public override Type ComponentType
        {
            // Reports this descriptor type itself rather than a component type, because the value
            // lives in the descriptor.
            get { return typeof(CustomPropertyDescriptor<T>); }
        }

        public override object GetValue(object component)
        {
            return Value;
        }

        public override bool IsReadOnly
        {
            get
            {
                var readOnlyAttribute = this.AttributeArray.OfType<ReadOnlyAttribute>().FirstOrDefault();
                return readOnlyAttribute != null && readOnlyAttribute.IsReadOnly;
            }
        }

        public override Type PropertyType
        {
            get { return typeof(T); }
        }

        public override void ResetValue(object component)
        {
            var defaultAttribute = this.AttributeArray.OfType<DefaultValueAttribute>().FirstOrDefault();
            if (defaultAttribute != null)
                this.SetValue(component, defaultAttribute.Value);
        }
        public override void SetValue(object component, object value)
        {
            // An equal value returns early, so no ValueChanged notification fires; the cast throws
            // if value is not a T, or if it is null and T is a value type.
            if (object.Equals(this.Value, (T)value))
                return;
            Value = (T) value;
            this.OnValueChanged(component, new System.ComponentModel.PropertyChangedEventArgs(Name));
        }
        // In no file for this copy; as 020's CustomPropertyDescriptor<T> has it: serialize a value other than the default.
        public override bool ShouldSerializeValue(object component)
        {
            var attribute = this.AttributeArray.OfType<DefaultValueAttribute>().FirstOrDefault();
            // Without a DefaultValueAttribute the value is never serialized; with one, only a
            // value that differs from the default is, so a default of 5 with Value 7 gives true.
            return attribute != null && !Equals(Value, attribute.Value);
        }
    }
}
