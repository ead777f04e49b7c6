/*
 * Wraps an existing property descriptor under a new attribute set. Value access, type, read-only
 * state, editor lookup and change subscriptions are all forwarded to the wrapped descriptor. Both
 * the display name and the description show the wrapped descriptor's name, the category is empty,
 * and reset and serialization are switched off.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using System.ComponentModel;

namespace BriteTra.LayerProperties
{
    public class CustomPropertyDescriptor1 : PropertyDescriptor
    {
      private PropertyDescriptor m_basicProperty;
      /// <summary>
      /// The base receives only the name and the new attributes; the wrapped descriptor's own
      /// attributes are not merged in.
      /// </summary>
      public CustomPropertyDescriptor1(PropertyDescriptor propertyDescriptor, Attribute[] attrs)
        : base(propertyDescriptor.Name, attrs)
      {
        m_basicProperty = propertyDescriptor;
      }

      public override bool CanResetValue(object component)
      {
        return false;
      }

      public override Type ComponentType
      {
        get { return m_basicProperty.ComponentType; }
      }

      public override object GetValue(object component)
      {
        return m_basicProperty.GetValue(component);
      }

      public override string Description
      {
        // The description repeats the property name instead of passing on the wrapped descriptor's
        // description.
        get { return m_basicProperty.Name; }
      }

      public override string Category
      {
        // An empty string replaces whatever category the wrapped descriptor or the attributes
        // carry.
        get { return string.Empty; }
      }
      public override string DisplayName
      {
        get { return m_basicProperty.Name; }
      }

      public override bool IsReadOnly
      {
        get { return m_basicProperty.IsReadOnly; }
      }

      public override void ResetValue(object component)
      {
      }

      public override bool ShouldSerializeValue(object component)
      {
        return false;
      }

      public override void SetValue(object component, object value)
      {
        m_basicProperty.SetValue(component, value);
      }

      public override Type PropertyType
      {
          get { return m_basicProperty.PropertyType; }
      }

      public override object GetEditor(Type editorBaseType)
      {
          return m_basicProperty.GetEditor(editorBaseType);
      }

      /// <summary>
      /// Handlers are registered on the wrapped descriptor, so they fire when that descriptor
      /// raises a change for the component.
      /// </summary>
      public override void AddValueChanged(object component, EventHandler handler)
      {
          m_basicProperty.AddValueChanged(component, handler);
      }

      public override void RemoveValueChanged(object component, EventHandler handler)
      {
          m_basicProperty.RemoveValueChanged(component, handler);
      }
    }
}
