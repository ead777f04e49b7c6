/*
 * Remembers the last seen value of each registered property of an object, so repeated
 * CommitChanges calls can report whether anything changed. LoadDescriptors sets which properties
 * are tracked. CommitChanges reads each tracked value, compares it with the stored one, stores the
 * new value and returns true if any differed. A stored value that is itself change-trackable is
 * asked for its own changes instead of being compared.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxdaVan;

namespace IxdaVan
{
    internal sealed class PropertyCache
    {
        private bool _wasInitialized;
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        private Dictionary<string, PropertyDescriptor> _propertyDescriptors = new Dictionary<string, PropertyDescriptor>();
        
        public PropertyCache() { }

        public Dictionary<string, PropertyDescriptor> Descriptors
        {
            get
            {
                return _propertyDescriptors;
            }
        }
        public void LoadDescriptors(IEnumerable<PropertyDescriptor> list)
        {
            // Replaces the tracked set, and duplicate names make ToDictionary throw
            // ArgumentException; stored values are kept, so values for names no longer tracked
            // stay in the cache.
            _propertyDescriptors = list.ToDictionary(x => x.Name, x => x);
        }

        public bool HasValue(string name)
        {
            return _properties.ContainsKey(name);
        }

        public object this[string name]
        {
            get
            {
                return _properties[name];
            }
            set
            {
                _properties[name] = value;
            }
        }

        public bool CommitChanges(object o)
        {
            var changed = false;

            foreach (var item in Descriptors)
            {
                var itemChanged = false;
                var r = item.Value.GetValue(o);
                // A name seen for the first time counts as a change only after an earlier commit
                // that had descriptors; the very first commit just records the values.
                if (!HasValue(item.Value.Name))
                {
                    if (_wasInitialized)
                        changed = true;

                    _properties[item.Value.Name] = r;
                    continue;
                }

                var l = _properties[item.Value.Name];
                // A stored change-trackable value is asked about its own changes and refreshed
                // through UpdateInternal instead of being compared with r by equality.
                if (l is IChangeTrackable ld)
                {
                    itemChanged = ld.HasChanges();
                    if (itemChanged)
                        ld.UpdateInternal();
                }
                else
                {
                    // When the current value is null, no change is reported, even if a non-null
                    // value was stored before.
                    if (null != r)
                    {
                        if (!r.Equals(l))
                        {
                            itemChanged = true;
                            _properties[item.Value.Name] = r; 
                        }
                    }
                }
                // The current value always replaces the stored one, so the next commit compares
                // against this read.
                _properties[item.Value.Name] = r;

                changed |= itemChanged;
            }
            // For example, a first commit with two descriptors returns false and sets the flag; if
            // a third descriptor is added later, the next commit returns true for that new name.
            if (Descriptors.Count > 0)
                _wasInitialized = true;
            return changed;
        }

        public void ClearValues()
        {
            // Resetting the flag means the next commit again records values without reporting them
            // as changes.
            _properties.Clear();
            _wasInitialized = false;
        }
    }
}
