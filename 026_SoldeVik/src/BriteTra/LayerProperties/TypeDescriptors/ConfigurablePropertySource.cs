/*
 * Filters properties by category through AcceptedByConfig, which accepts every category unless a
 * subclass overrides it, and provides an empty CleanEventSubscriptions hook for subclasses to
 * fill.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxdaVan;

namespace BriteTra.LayerProperties.TypeDescriptors
{
    public class ConfigurablePropertySource : CacheTypeDescriptor, ISubscriptionCleaner
    {
        protected virtual bool AcceptedByConfig(String category)
        {
            return true;
        }

        protected override IEnumerable<PropertyDescriptor> GetPropertiesInternal(Attribute[] attributes)
        {
            // The category filter sits inside GetPropertiesInternal, so it runs before any
            // filtering that a subclass applies in GetProperties.
            return base.GetPropertiesInternal(attributes).Where(x => AcceptedByConfig(x.Category));
        }

        public virtual void CleanEventSubscriptions()
        {
        }
    }
}
