/*
 * Builds a lookup over an ESRI geodatabase ISubtypes object: combo-box items of subtype codes and
 * labels, plus a per-subtype cache of field domains. The constructor fills it through Reload only
 * when subtypes are given. Domain requests, by subtype code or by reading a grid row's subtype
 * field, pass through GetDomain, which fills the cache lazily and wraps a found domain in a
 * DomainModel. ApplySubtype sets a row's subtype and resets its defaults.
 */
namespace AttributeTable
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	using Geodatabase = ESRI.ArcGIS.Geodatabase;

	using Entities = SoldeVik.AttributeInfo.Independent.Entities;
	using Auxiliary = SoldeVik.AttributeInfo.Presenter.Auxiliary;

	internal class SubtypeLookup
	{
		private readonly AttributeGridPresenter presenter;
		private readonly List<Entities.ComboBoxItem> items;
		private readonly List<int> subtypeCodes;
		/// <summary>
		/// Per subtype code, domains already fetched, keyed by field name; Reload creates an empty
		/// entry for each known code.
		/// </summary>
		private readonly Dictionary<int, Dictionary<string, Geodatabase.IDomain>> domainCache;
		private Geodatabase.ISubtypes subtypes;

		internal SubtypeLookup(AttributeGridPresenter presenter, Geodatabase.ISubtypes subtypes)
		{
			this.presenter = presenter;
			this.items = new List<Entities.ComboBoxItem>();
			this.subtypeCodes = new List<int>();
			this.domainCache = new Dictionary<int, Dictionary<string, Geodatabase.IDomain>>();
			this.Subtypes = subtypes;

			if(this.Subtypes != null)
			{
				this.Reload();
			}
		}

		internal void Reload()
		{
			// The three collections are cleared together so codes, items and cache stay aligned;
			// with null Subtypes they stay empty.
			this.subtypeCodes.Clear();
			this.items.Clear();
			this.domainCache.Clear();

			if (this.Subtypes == null) return;

			Geodatabase.IEnumSubtype enumSubtype;
			int code;
			enumSubtype = this.Subtypes.Subtypes;

			string name;
			while ((name = enumSubtype.Next(out code)) != null)
			{
				this.subtypeCodes.Add(code);
				// The label is the subtype name when the presenter is annotated, otherwise the
				// code as invariant text, so code 3 shows as "3".
				this.Items.Add(new Entities.ComboBoxItem
				{
					Key = (short)code,
					Value = this.presenter.IsAnnotated? name : code.ToString(CultureInfo.InvariantCulture)
				});

				this.domainCache[code] = new Dictionary<string, Geodatabase.IDomain>();
			}
		}

		internal IList<Entities.ComboBoxItem> Items
		{
			get { return this.items; }
		}

		internal Geodatabase.ISubtypes Subtypes
		{
			get { return this.subtypes; }
			private set { this.subtypes = value; }
		}

		internal bool HasSubtypes { get { return this.Subtypes != null && this.Subtypes.HasSubtype; } }

		internal string SubtypeFieldName { get { return this.Subtypes == null ? null : this.Subtypes.SubtypeFieldName; } }
		internal int SubtypeFieldIndex { get { return this.Subtypes == null ? -1 : this.Subtypes.SubtypeFieldIndex; } }

		internal void ApplyDefaultSubtype(Geodatabase.IRowSubtypes row)
		{
			if(row != null)
			{
				if(this.HasSubtypes)
				{
					this.ApplySubtype(row, this.Subtypes.DefaultSubtypeCode);
				}
			}
		}

		internal void ApplySubtype(Geodatabase.IRowSubtypes row, int subtypeCode)
		{
			if(row == null) return;

			// Defaults are initialised after the code is set so they follow the new subtype; an
			// ArgumentException from either step is ignored.
			try { row.SubtypeCode = subtypeCode; row.InitDefaultValues(); }
			catch(ArgumentException) {}
		}

		internal DomainModel GetDomainPresenter(short? subtypeCode, string fieldName)
		{
			// The loop runs at most once and serves as a guard: without subtypes the result is
			// null.
			while(this.HasSubtypes)
			{
				Geodatabase.IDomain domain = this.GetDomain(subtypeCode, fieldName);
				if(domain != null) return new DomainModel(this.presenter, domain);
				break;
			}

			return null;
		}

		internal DomainModel GetDomainPresenter(Auxiliary.RowItem row, string fieldName)
		{
			while(this.HasSubtypes)
			{
				object value = row[this.Subtypes.SubtypeFieldIndex];
				if(GeoExtensions.IsNullOrDBNull(value)) break;

				return this.GetDomainPresenter((short?) value, fieldName);
			}

			return null;
		}

		private Geodatabase.IDomain GetDomain(short? subtypeCode, string fieldName)
		{
			while(this.HasSubtypes)
			{
				short? requested = subtypeCode;
				if(requested == null) break;

				int code = requested.Value;
				// Unknown codes return null before fieldName is checked, so a null fieldName
				// throws only for a known code.
				if(!this.subtypeCodes.Contains(code)) return null;
				if(fieldName == null) throw new ArgumentNullException(ResourceLoader.LookupString(15267));

				var cache = this.domainCache[code];
				Geodatabase.IDomain domain;

				// A null domain is cached as well, so a repeated request for that field skips
				// get_Domain.
				if(!cache.TryGetValue(fieldName, out domain))
				{
					domain = this.Subtypes.get_Domain(code, fieldName);
					cache[fieldName] = domain;
				}

				return domain;
			}

			return null;
		}
	}
}
