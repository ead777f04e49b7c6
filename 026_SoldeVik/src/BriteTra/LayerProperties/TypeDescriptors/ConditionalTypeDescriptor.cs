/*
 * Narrows a CacheTypeDescriptor's property list to the descriptors a subclass accepts. It applies
 * AcceptedByCondition after the base filtering and passes it the same attribute filter that was
 * requested.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace BriteTra.LayerProperties.TypeDescriptors
{
    public abstract class ConditionalTypeDescriptor : CacheTypeDescriptor
    {
        protected abstract bool AcceptedByCondition(PropertyDescriptor propertyDescriptor, Attribute[] attributes);

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Each descriptor is tested one at a time, and the filter array passed in is handed to
            // every test.
            return new PropertyDescriptorCollection(base.GetProperties(attributes).OfType<PropertyDescriptor>().Where(propertyDescriptor => AcceptedByCondition(propertyDescriptor, attributes)).ToArray());
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }
}
