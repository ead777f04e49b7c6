/*
 * Holds one saved sort key and converts it to and from the grid's SortingOption. The key is made
 * of an alias, a position among the sort keys, a direction and a field name. It writes itself to
 * an IVariantStream behind a version number of 2, and ReadFrom skips any other version, leaving
 * the properties unset. ToSortingOption finds the column by field name among the presenter's
 * columns and returns null when no column has that name.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Presenter.Auxiliary;

namespace AttributeTable
{
	internal class SortSpec : ICloneable
	{
		internal string Alias { get; set; }
		internal int OrderIndex { get; set; }
		internal bool IsAscending { get; set; }
		internal string FieldName { get; set; }
		internal SortSpec()
		{
		}
		internal SortSpec(string alias, int orderIndex, bool isAscending, string fieldName)
		{
			Alias = alias;
			OrderIndex = orderIndex;
			IsAscending = isAscending;
			FieldName = fieldName;
		}

		internal static SortSpec Create(SortingOption option, string alias) => new SortSpec(alias, option.SortingOrderIndex, option.IsAscending, option.FieldName);

		internal static SortingOption ToSortingOption(SortSpec spec, AttributeGridPresenter presenter)
		{
			// string.Equals here is ordinal and case-sensitive, so a name that differs only in
			// case finds no column.
			var column = ((GridPresenterBase<RowItem>)presenter).Columns.FirstOrDefault(c => c.Name.Equals(spec.FieldName));
			if (column != null)
				return new SortingOption(spec.OrderIndex, spec.IsAscending, column);
			return null;
		}

		internal SortingOption FindSortingOption(AttributeGridPresenter presenter) => ToSortingOption(this, presenter);

		internal void ReadFrom(IVariantStream stream)
		{
			// Values must be read in the same order WriteTo writes them. For a version other than
			// 2, only the version value is consumed.
			int version = Convert.ToInt32(stream.Read());
			if (version != 2)
				return;
			Alias = (string)stream.Read();
			OrderIndex = Convert.ToInt32(stream.Read());
			IsAscending = Convert.ToBoolean(stream.Read());
			FieldName = (string)stream.Read();
		}

		internal void WriteTo(IVariantStream stream)
		{
			stream.Write(2);
			stream.Write(Alias);
			stream.Write(OrderIndex);
			stream.Write(IsAscending);
			stream.Write(FieldName);
		}

		internal static SortSpec Read(IVariantStream stream)
		{
			var entry = new SortSpec();
			entry.ReadFrom(stream);
			return entry;
		}

		public object Clone() => new SortSpec(Alias, OrderIndex, IsAscending, FieldName);
	}
}
