/*
 * Serves as the base for objects that describe their own properties to a property grid and take
 * part in change tracking through a PropertyCache. Property lists come from the instance's
 * reflected descriptors, filtered through the overridable GetPropertiesInternal, and every
 * property reports this object as its owner. HasChanges combines a subclass's own check with the
 * cache's comparison of current values against the values it stored last time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriteTra.LayerProperties.TypeDescriptors
{
    public abstract class CacheTypeDescriptor : CustomTypeDescriptor,IxdaVan.IChangeTrackable
    {
        private IxdaVan.PropertyCache _propertyCache;
        /// <summary>
        /// One converter instance serves every GetConverter call on this object; subclasses can
        /// replace it.
        /// </summary>
        protected TypeConverters.PowerFilterTypeConverter _converter = new TypeConverters.PowerFilterTypeConverter();

        public CacheTypeDescriptor()
        {
            _propertyCache = new IxdaVan.PropertyCache();
        }

        protected virtual IEnumerable<PropertyDescriptor> GetPropertiesInternal(System.Attribute[] attributes)
        {
            // Passing true for noCustomTypeDesc reads the reflected properties without calling
            // back into this class's GetProperties, which would otherwise recurse.
            return TypeDescriptor.GetProperties(this, attributes, true).OfType<PropertyDescriptor>();
        }

        public override PropertyDescriptorCollection GetProperties(System.Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(GetPropertiesInternal(attributes).ToArray());
        }

        public IEnumerable<PropertyDescriptor> GetSpecialProperties()
        {
            // Lists the properties of the runtime type that match a default PropertyFlagAttribute;
            // these bypass the filtering done in GetPropertiesInternal.
            return TypeDescriptor.GetProperties(GetType(), new System.Attribute[] { new IxdaVan.PropertyFlagAttribute() }, true).OfType<PropertyDescriptor>().ToArray();
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public virtual void UpdateInternal() {}

        protected virtual bool HasInternalChanges() { return false; }

        IxdaVan.PropertyCache IxdaVan.IChangeTrackable.Cache
        {
            get { return _propertyCache; }
        }

        bool IxdaVan.IChangeTrackable.HasChanges()
        {
            var internalChanges = HasInternalChanges();
            var cache = ((IxdaVan.IChangeTrackable)this).Cache;

            // Because || stops at true, the cache's CommitChanges runs only when the internal
            // check finds no change, so in that case the stored values are not refreshed.
            return internalChanges || cache.CommitChanges(this);
        }

        void IxdaVan.IChangeTrackable.UpdateInternal()
        {
            UpdateInternal();
        }

        public override TypeConverter GetConverter()
        {
            return _converter;
        }

        public override string ToString()
        {
            // Returns an empty string, so any text built from ToString for this object is blank.
            return String.Empty;
        }
    }
}
