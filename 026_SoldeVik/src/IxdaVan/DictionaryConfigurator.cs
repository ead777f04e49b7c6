/*
 * Describes a property that maps string keys to lists of strings, with a built-in default set.
 * SetValue raises a change only when the new dictionary differs, using FilterKeyValueComparer.
 * ResetValue restores the defaults, the value is serialized only when it differs from them, and
 * FilterDictionaryEditor edits it in a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SoldeVik.Utils.Configurator.PropertyDescriptors;

namespace IxdaVan
{
	/// <summary>
	/// Describes custom property values
	/// </summary>
	internal class DictionaryPropertyDescriptor : CustomPropertyDescriptor<Dictionary<string, IList<string>>>
	{
		/// <summary>
		/// Single shared instance: ResetValue passes it to SetValue, which stores it as Value
		/// without copying, and SmartAddDataConfig assigns it when its Filters are null or empty.
		/// </summary>
		public static readonly Dictionary<string, IList<string>> DefaultFilters = new()
		{
			{"tp", new List<string> {"FDO_PGDB"}},
			{"te", new List<string> {"SDE.ArcSDE", "SDE.Database Connection file"}},
			{"js", new List<string> {"SDE"}},
			{"sh", new List<string> {"FDO_Shapefile"}},
			{"xl", new List<string> {"FDO_XLSFile"}},
			{"td", new List<string> {"FDO_Folder"}},
			{"fc", new List<string> {"FDO_PGDB_Feature_Class"}},
			{"fd", new List<string> {"FDO_Feature_Dataset"}}
		};

		public DictionaryPropertyDescriptor(string name, System.Attribute[] attributes) : base(name, attributes) { }

		public DictionaryPropertyDescriptor(string name, Dictionary<string, IList<string>> value, System.Attribute[] attributes): 
      base(name, value, attributes) { }

		public DictionaryPropertyDescriptor(PropertyDescriptor descriptor) : base(descriptor) { }

		public DictionaryPropertyDescriptor(PropertyDescriptor descriptor, Dictionary<string, IList<string>> value) : 
      base(descriptor, value) { }

    public override System.Type ComponentType => typeof (DictionaryPropertyDescriptor);

    public override bool CanResetValue(object component) => true;

    public override void ResetValue(object component) => SetValue(component, DefaultFilters);

    public override void SetValue(
      object component,
      object value)
    {
      // SequenceEqual walks both dictionaries in enumeration order, so the same entries added in a
      // different order count as a change; an equal dictionary returns early without raising
      // OnValueChanged.
      if (Value.SequenceEqual((IEnumerable<KeyValuePair<string, IList<string>>>) (Dictionary<string, IList<string>>) value, (IEqualityComparer<KeyValuePair<string, IList<string>>>) new FilterKeyValueComparer()))
        return;
      Value = (Dictionary<string, IList<string>>) value;
      OnValueChanged(component, new PropertyChangedEventArgs(Name));
    }

    /// <summary>
    /// Serialized only when the value differs from DefaultFilters by the same ordered, per-entry
    /// comparison.
    /// </summary>
    public override bool ShouldSerializeValue(object component) => !Value.SequenceEqual((IEnumerable<KeyValuePair<string, IList<string>>>) DefaultFilters, (IEqualityComparer<KeyValuePair<string, IList<string>>>) new FilterKeyValueComparer());

    public override object GetEditor(System.Type editorBaseType) => new FilterDictionaryEditor();
  }

  internal class FilterKeyValueComparer : 
    IEqualityComparer<KeyValuePair<string, IList<string>>>
  {
    public bool Equals(
      KeyValuePair<string, IList<string>> f1,
      KeyValuePair<string, IList<string>> f2)
    {
      // List order matters: ["SDE", "X"] and ["X", "SDE"] are unequal.
      return string.Equals(f1.Key, f2.Key) && f1.Value.SequenceEqual<string>((IEnumerable<string>) f2.Value);
    }

    /// <summary>
    /// XOR-folds the item hashes, starting at 1, into the key's hash, so entries that Equals treats
    /// as equal hash alike; a null or empty list contributes 0.
    /// </summary>
    public int GetHashCode(KeyValuePair<string, IList<string>> filter) => filter.Key.GetHashCode() ^ (filter.Value != null ? filter.Value.Count != 0 ? filter.Value.Aggregate<string, int>(1, (Func<int, string, int>) ((current, flt) => current ^ flt.GetHashCode())) : 0 : 0);
  }
}
