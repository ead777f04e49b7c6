/*
 * Wraps a geodatabase domain for the attribute grid. For a coded-value domain, every code and name
 * pair is copied into combo items at construction. For a range domain, the minimum and maximum are
 * kept, and IsValidValue checks text against them. GetComboItems shows either the names or the raw
 * codes depending on the presenter's IsAnnotated flag, and can put a DBNull entry first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Properties;

namespace AttributeTable {
	internal class DomainModel {
		private readonly IList<ComboBoxItem> _items;
		private readonly AttributeGridPresenter _manager;

		internal DomainModel(AttributeGridPresenter presenter, IDomain domain) {
			if (domain == null) {
				throw new ArgumentNullException("domain");
			}

			this.Domain = domain;
			// The coded-value and range checks are independent, so a domain of neither kind leaves
			// both flags false and their typed properties null.
			this.IsCodedValue = domain is ICodedValueDomain;
			if (this.IsCodedValue) {
				this.CodedValueDomain = (ICodedValueDomain)domain;
				// CodeCount reads through CodedValueDomain, so CodeCount and GetComboItems may
				// only be used when IsCodedValue is true.
				this._items = new List<ComboBoxItem>(this.CodeCount);
				for (int i = 0; i < this.CodeCount; i++) {
					this._items.Add(new ComboBoxItem {
						Key = this.CodedValueDomain.get_Value(i),
						Value = this.CodedValueDomain.get_Name(i)
					});
				}
			}

			this.IsRangeDomain = domain is IRangeDomain;
			if (this.IsRangeDomain) {
				this.RangeDomain = (IRangeDomain)domain;

				this.MaxValue = this.RangeDomain.MaxValue;
				this.MinValue = this.RangeDomain.MinValue;
			}

			this._manager = presenter;
		}

		internal IDomain Domain { get; private set; }

		internal bool IsCodedValue { get; private set; }

		internal static bool HasCodedValues(DomainModel that) {
			return that != null && that.IsCodedValue;
		}

		internal ICodedValueDomain CodedValueDomain { get; private set; }

		internal IList<ComboBoxItem> GetComboItems(bool addNullItem) {
			// The null entry is added first, so it is always at index 0 with DBNull.Value as its
			// key, and capacity is one more than the code count.
			List<ComboBoxItem> result = addNullItem ?
					new List<ComboBoxItem>(this.CodeCount + 1) {
						new ComboBoxItem() {
							Key = DBNull.Value,
							Value = "<NULL>"
						}
					} : new List<ComboBoxItem>(this.CodeCount);

			// When annotated, the domain names are displayed. Otherwise new items show each key's
			// own text, so a code 3 named "Paved" is displayed as "3" while keeping key 3.
			if (this._manager.IsAnnotated) {
				result.AddRange(this._items);
			} else {
				result.AddRange(this._items.Select(item => new ComboBoxItem {
					Key = item.Key,
					Value = item.Key.ToString()
				}));
			}
			return result;
		}

		internal int CodeCount {
			get {
				return this.CodedValueDomain.CodeCount;
			}
		}

		internal bool IsRangeDomain { get; private set; }

		internal static bool HasRange(DomainModel that) {
			return that != null && that.IsRangeDomain;
		}

		internal IRangeDomain RangeDomain { get; private set; }

		internal object MaxValue { get; private set; }

		internal object MinValue { get; private set; }

		/// <summary>
		/// This may only be called on a range domain with a value that is not null. Text that fails
		/// to parse throws InvalidCastException instead of returning false.
		/// </summary>
		internal bool IsValidValue(string value) {
			if (!this.IsRangeDomain) {
				throw new ApplicationException(ResourceLoader.LookupString(13153));
			}
			if (GeoExtensions.IsNullOrDBNull(value)) {
				throw new ArgumentNullException("value");
			}

			// The domain's field type chooses the parser. All four numeric types are compared as
			// doubles: for example "12.5" against a range of 0 to 10 gives false. Any other field
			// type also returns false.
			switch (((IDomain)this.RangeDomain).FieldType) {
				case esriFieldType.esriFieldTypeDate:
					DateTime dateValue;
					if (!DateTime.TryParse(value, out dateValue)) {
						throw new InvalidCastException(Resources.StringResource45);
					}
					return dateValue >= (DateTime)this.MinValue &&
					       dateValue <= (DateTime)this.MaxValue;

				case esriFieldType.esriFieldTypeDouble:
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeSingle:
				case esriFieldType.esriFieldTypeSmallInteger:
					double doubleValue;
					if (!double.TryParse(value, out doubleValue)) {
						throw new InvalidCastException(Resources.StringResource46);
					}
					return doubleValue >= Convert.ToDouble(this.MinValue) &&
					       doubleValue <= Convert.ToDouble(this.MaxValue);
			}
			return false;
		}
	}
}
