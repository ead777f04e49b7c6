/*
 * Builds a subtype picker list and cached per-subtype field domains for an attribute table whose
 * underlying table implements ISubtypes. LoadSubtypeItems walks the subtypes and records each
 * code. For each code it also creates an empty domain cache and one combo item. GetDomain answers
 * only for those recorded codes and fills the cache lazily, one field at a time. Subtypes is
 * re-read from the attribute table on every access, and calling LoadSubtypeItems again clears and
 * rebuilds the codes, items and cache together.
 */
using System.Linq;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Presenter.Auxiliary;
using System.Collections.Generic;
using System;
using System.Globalization;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
namespace IxdaVan
{
	internal class AttributeDomainLoader
	{
		private readonly AttributeGridPresenter presenter;

		private readonly IAttributeTable attributeTable;

		private readonly List<ComboBoxItem> comboItems = new List<ComboBoxItem>();

		private readonly List<int> subtypeCodes = new List<int>();

		/// <summary>
		/// Maps subtype code to field name to domain. The inner dictionaries exist only for codes
		/// added by LoadSubtypeItems, so lookups must check subtypeCodes before indexing.
		/// </summary>
		private readonly Dictionary<int, Dictionary<string, IDomain>> domainCache = new Dictionary<int, Dictionary<string, IDomain>>();

		internal AttributeDomainLoader(AttributeGridPresenter presenter, IAttributeTable attributeTable)
		{
			this.attributeTable = attributeTable;
			this.presenter = presenter;

			if (Subtypes != null)
				this.LoadSubtypeItems();
		}

		internal void LoadSubtypeItems()
		{
			this.subtypeCodes.Clear();
			this.comboItems.Clear();
			this.domainCache.Clear();

			if (!(this.Subtypes != null))
				return;

			// The key type follows the subtype field's type. A long integer field gets int keys,
			// and any other type gets short keys, so code 3 becomes (short)3. A missing class or
			// an out-of-range index also keeps the short default.
			esriFieldType fieldType = esriFieldType.esriFieldTypeSmallInteger;

			IClass @class = this.Subtypes as IClass;
			if (!(@class == null))
			{
				int index = this.Subtypes.SubtypeFieldIndex;

				if (index >= 0 && index < @class.Fields.FieldCount)
					fieldType = @class.Fields.get_Field(index).Type;
			}

			IEnumSubtype enumSubtype = this.Subtypes.Subtypes;
			string text;
			int subtypeCode;

			// Next returns null once the enumeration ends and passes each code back through the
			// out parameter.
			while ((text = enumSubtype.Next(out subtypeCode)) != null)
			{
				this.subtypeCodes.Add(subtypeCode);
				this.domainCache[subtypeCode] = new Dictionary<string, IDomain>();
				ComboBoxItem comboBoxItem = new ComboBoxItem();
				// Filtered views show the subtype description. Other views show the code as
				// invariant text, such as "3".
				comboBoxItem.Value = (this.presenter.IsFilteredView ? text : subtypeCode.ToString(CultureInfo.InvariantCulture));

				if (fieldType == esriFieldType.esriFieldTypeInteger)
					comboBoxItem.Key = subtypeCode;
				else
					comboBoxItem.Key = (short)subtypeCode;

				this.ComboItems.Add(comboBoxItem);
			}
		}

		internal IList<ComboBoxItem> ComboItems
		{
			get
			{
				return this.comboItems;
			}
		}

		internal ISubtypes Subtypes
		{
			get
			{
				IAttributeTable attributeTable = this.attributeTable;
				ITable table;
				if (attributeTable == null)
				{
					table = null;
				}
				else
				{
					table = attributeTable.AttributeTable;
				}
				return table as ISubtypes;
			}
		}

		internal bool HasSubtypes
		{
			get
			{
				return this.Subtypes != null && this.Subtypes.HasSubtype;
			}
		}

		internal string SubtypeFieldName
		{
			get
			{
				if (!(this.Subtypes != null))
					return null;
				return this.Subtypes.SubtypeFieldName;
			}
		}

		internal int SubtypeFieldIndex
		{
			get
			{
				if (!(this.Subtypes != null))
					return -1;
				return this.Subtypes.SubtypeFieldIndex;
			}
		}

		internal void InitRowDefaults(IRowSubtypes row)
		{
			if (row != null)
			{
				if (this.HasSubtypes)
					this.InitRowSubtype(row, this.Subtypes.DefaultSubtypeCode);
			}
		}

		/// <summary>
		/// The code is set before InitDefaultValues so the defaults come from that subtype. An
		/// ArgumentException from either call is swallowed, and the row keeps whatever was already
		/// applied.
		/// </summary>
		internal void InitRowSubtype(IRowSubtypes row, int subtypeCode)
		{
			if (!(row != null))
				return;
			try
			{
				row.SubtypeCode = subtypeCode;
				row.InitDefaultValues();
			}
			catch (ArgumentException)
			{
			}
		}

		internal DomainWrapper GetDomainEntry(object subtypeValue, string fieldName)
		{
			if (!this.HasSubtypes)
				return null;

			IDomain iDomain = this.GetDomain(subtypeValue, fieldName);

			if (iDomain != null)
				return(new DomainWrapper(this.presenter, iDomain)); 
			return null;
		}

		internal DomainWrapper GetRowDomainEntry(RowItem row, string fieldName)
		{
			if (!this.HasSubtypes)
				return null;

			// The subtype value is read through the subtype field index. A null-like value yields
			// no domain.
			object value = row[this.Subtypes.SubtypeFieldIndex];

			if (!FieldTypeFormatter.IsNullValue(value))
				return this.GetDomainEntry(value, fieldName);
			return null;
		}

		private IDomain GetDomain(object subtypeValue, string fieldName)
		{
			if(this.HasSubtypes)
			{
				object obj = subtypeValue;

				if (obj != null)
				{
					// Convert.ToInt32 accepts the boxed short or int keys built for the combo
					// items. A code that was never loaded returns null without querying.
					var num = Convert.ToInt32(subtypeValue);


					if (this.subtypeCodes.Contains(num))
					{
						if(fieldName == null)
							throw new ArgumentNullException("fieldName");

						Dictionary<string, IDomain> dictionary = this.domainCache[num];
						IDomain result;

						if (dictionary.TryGetValue(fieldName, out result))
							return result;

						// A null domain is cached as well, because TryGetValue then finds the
						// entry, so later lookups skip the query.
						result = this.Subtypes.get_Domain(num, fieldName);
						dictionary[fieldName] = result;
						return result;
					}
				}
			}
			return null;
		}
	}
}
