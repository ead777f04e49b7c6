/*
 * Keeps the attribute grid's row order and selection as lists of object IDs and indices, and reads
 * and writes the underlying table rows. ApplySort, or a deletion, rebuilds the ordered OID list
 * and its OID-to-index map from a table query, sorted with ITableSort when valid sort options
 * exist. RebuildSelection then maps the model's selection set onto that order. PositionToRowIndex
 * turns grid positions into OIDs, and its meaning changes with ShowSelectedOnly. GetRow caches one
 * fetched row by position. The map is null until ApplySort builds it, so ApplySort has to run
 * before RebuildSelection, RemoveRow or AddRowIfMissing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Presenter.Auxiliary;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.AttributeInfo.Utils;
using SoldeVik.Utils.AL;

namespace AttributeTable
{
	internal class RowSelection
	{
		/// <summary>
		/// OIDs of every row in display order, so position i in the unfiltered grid shows the row
		/// whose OID is rows[i].
		/// </summary>
		private readonly List<int> rows = new List<int>();

		/// <summary>
		/// Indices into rows for the rows in the model's selection set. These indices are the
		/// grid's rows when ShowSelectedOnly is on.
		/// </summary>
		private List<int> filteredRows = new List<int>();

		/// <summary>
		/// Highlighted rows. When ShowSelectedOnly is on they are indices into filteredRows, as the
		/// rows[filteredRows[i]] lookups show.
		/// </summary>
		private List<int> highlightedRows = new List<int>();

		/// <summary>
		/// Single-row cache for GetRow. It holds the row fetched for position rowCacheIndex, and a
		/// rowCacheIndex of -1 marks the cache as stale.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
		private IRow rowCache;

		private int rowCacheIndex = -1;

		/// <summary>
		/// Maps an OID to its index in rows. It stays null until ApplySort or a post-delete reload
		/// fills it, and it is rebuilt or patched whenever rows changes.
		/// </summary>
		private Dictionary<int, int> rowIndicesByOid;

		/// <summary>
		/// Number formats keyed by field index, filled through SetNumberFormat and read by
		/// FormatValue and GetNumericFormat.
		/// </summary>
		private readonly Dictionary<int, INumberFormat> fieldNumberFormats = new Dictionary<int, INumberFormat>();

		/// <summary>
		/// Records whether the last ApplySort used a sort, so the next call remaps indices even
		/// when sorting is now off.
		/// </summary>
		private bool selFeatWasSorted;

		private readonly AttributeGridPresenter view;

		private readonly RelatedTableManager model;

		internal RowSelection(AttributeGridPresenter view, RelatedTableManager model)
		{
			this.model = model;
			this.view = view;
			ShowSelectedOnly = false;
		}

		internal bool ShowSelectedOnly { get; set; }

		/// <summary>
		/// Number of rows the grid shows, which is only the selected ones when ShowSelectedOnly is
		/// on.
		/// </summary>
		internal int VisibleCount
		{
			get { return ShowSelectedOnly ? filteredRows.Count : rows.Count; }
		}

		public int TotalCount
		{
			get { return rows.Count; }
		}

		internal void ClearFormats()
		{
			fieldNumberFormats.Clear();
		}

		/// <summary>
		/// Maps the model's current selection set onto display order. filteredRows takes the order
		/// in which the selection set returns its IDs, and the highlights are cleared. OIDs missing
		/// from rowIndicesByOid are skipped, so the list can be shorter than the selection set.
		/// </summary>
		internal void RebuildSelection()
		{
			ISelectionSet selectionSet = model.SelectionSet;
			if (selectionSet == null)
			{
				throw new ApplicationException(Locale_Messages.GetString("RowItemDataBinding_CacheNoSel"));
			}
			filteredRows = new List<int>(selectionSet.Count);
			highlightedRows = new List<int>();

			int index = -1;
			foreach (int oid in GeoExtensions.ToIdEnumerable(selectionSet.IDs))
			{
				if (rowIndicesByOid.TryGetValue(oid, out index))
				{
					filteredRows.Add(index);
				}
			}
			// Positions may now point at other rows, so the cached row is dropped.
			rowCacheIndex = -1;
		}

		/// <summary>
		/// Reads or replaces the index list one level below the grid's rows: the highlights in
		/// ShowSelectedOnly mode, the selection otherwise. Setting the selection outside that mode
		/// also drops the highlights, because they index the old list.
		/// </summary>
		internal List<int> Selection
		{
			get { return ShowSelectedOnly ? highlightedRows : filteredRows; }
			set
			{
				if (ShowSelectedOnly)
				{
					highlightedRows = value;
				}
				else
				{
					filteredRows = value;
					highlightedRows = new List<int>();
				}
			}
		}

		/// <summary>
		/// Converts the current Selection list into OIDs through PositionToRowIndex.
		/// </summary>
		internal IList<int> SelectedIndices
		{
			get
			{
				return
					(ShowSelectedOnly ? highlightedRows : filteredRows).Select(index => PositionToRowIndex(index)).ToList();
			}
		}

		internal IList<int> DisplayedIndices
		{
			// Outside ShowSelectedOnly this returns the live rows list itself, not a copy.
			get { return ShowSelectedOnly ? filteredRows.Select(index => PositionToRowIndex(index)).ToList() : rows; }
		}

		/// <summary>
		/// Reloads the row order from the table and carries the selection and highlights over by
		/// OID. Example: rows [10,20,30], filteredRows [0,2] and highlightedRows [1] (OID 30).
		/// After a descending sort, rows is [30,20,10], filteredRows becomes [0,2] and
		/// highlightedRows becomes [0], because OID 30 is now filtered row 0.
		/// </summary>
		internal void ApplySort()
		{
			// Options that name a field the data table lacks are dropped, and the view receives
			// the trimmed list.
			List<SortingOption> options = view.SortingOptions2.Where(HasSortField).ToList();
			
			if (options.Count < view.SortingOptions2.Count)
			{
	            view.SortingOptions2 = options;
			}

			HashSet<int> prevhigh = null;
			HashSet<int> prevfilt = null;
			// Indices need remapping only when the order can change, that is when sorting now or
			// when the previous order was sorted. OIDs are captured because the old indices mean
			// nothing once rows is rebuilt.
			if (selFeatWasSorted || options.Any())
			{
				prevhigh = new HashSet<int>(highlightedRows.Select(index => rows[filteredRows[index]]));
				prevfilt = new HashSet<int>(filteredRows.Select(index => rows[index]));
			}

			int rowCount;
			IEnumIDs rowIds;
			if (options.Any())
			{
				ITableSort tableSort = new TableSortClass();
				// Related tables are sorted through their display table, while the unsorted branch
				// always reads model.Table.
				ITable table = model.IsRelated ? model.DisplayTable.DisplayTable : model.Table;

				ISelectionSet selectionSet = table.Select(null, esriSelectionType.esriSelectionTypeIDSet,
												   esriSelectionOption.esriSelectionOptionNormal, null);

				tableSort.SelectionSet = selectionSet;
				tableSort.Fields = ((GridPresenterBase<RowItem>)view).BuildSortExpression();
				foreach (SortingOption sortingOption in options)
				{
					tableSort.set_Ascending(sortingOption.FieldName, sortingOption.IsAscending);
				}
				tableSort.Sort(null);
				rowCount = selectionSet.Count;
				rowIds = tableSort.IDs;
				selFeatWasSorted = true;
			}
			else
			{
				ISelectionSet selectionSet = model.Table.Select(null, esriSelectionType.esriSelectionTypeIDSet,
												   esriSelectionOption.esriSelectionOptionNormal, null);
				rowCount = selectionSet.Count;
				rowIds = selectionSet.IDs;
				selFeatWasSorted = false;
			}

			// Building the map with Add throws if the ID enumeration yields the same OID twice.
			rows.Clear();
			rows.Capacity = rowCount;

			rowIndicesByOid = new Dictionary<int, int>(rowCount);
			foreach (int oid in GeoExtensions.ToIdEnumerable(rowIds))
			{
				rows.Add(oid);
				rowIndicesByOid.Add(oid, rows.Count - 1);
			}
			// Restores filteredRows in the new display order by scanning rows for the captured
			// OIDs.
			if (prevhigh != null)
			{
				filteredRows = new List<int>(prevfilt.Count);
				if (prevfilt.Count > 0)
				{
					for (int row = 0; row < rows.Count; row++)
					{
						if (prevfilt.Contains(rows[row]))
						{
							filteredRows.Add(row);
						}
					}
				}

				highlightedRows = new List<int>(prevhigh.Count);
				if (prevhigh.Count > 0)
				{
					for (int row = 0; row < rows.Count; row++)
					{
						if (prevhigh.Contains(rows[row]))
						{
							// Each restored highlight is stored as its position in the rebuilt
							// filteredRows, found with a linear IndexOf.
							highlightedRows.Add(filteredRows.IndexOf(row));
						}
					}
				}

				if (filteredRows.Any())
				{
					// The view is notified only when the restored selection is not empty.
					view.OnDataSourceSelectionChanged();
				}
			}

			rowCacheIndex = -1;
		}

		/// <summary>
		/// Removes one OID from the order. In ShowSelectedOnly mode its filtered entry is removed
		/// and later entries are decremented to follow the shift in rows. Example: rows [10,20,30]
		/// and filteredRows [0,2]; removing OID 10 gives rows [20,30] and filteredRows [1], which
		/// is still OID 30.
		/// </summary>
		internal void RemoveRow(int oid)
		{
			// Unknown OIDs are ignored.
			int rowIndex = rows.IndexOf(oid);
			if (rowIndex < 0)
			{
				return;
			}

			if (ShowSelectedOnly)
			{
				int fidx = filteredRows.IndexOf(rowIndex);
				if (fidx >= 0)
				{
					filteredRows.RemoveAt(fidx);
					for (int row = fidx; row < filteredRows.Count; row++)
					{
						filteredRows[row]--;
					}
				}
			}

			rows.RemoveAt(rowIndex);
			rowIndicesByOid.Remove(oid);

			// Every OID after the removed one moves up by one, so its map entry is rewritten.
			for (int row = rowIndex; row < rows.Count; row++)
			{
				rowIndicesByOid[rows[row]] = row;
			}
			rowCacheIndex = -1;
		}

		/// <summary>
		/// A new OID goes to the end of rows whatever the sort order. The cache is reset even when
		/// the OID was already present.
		/// </summary>
		internal void AddRowIfMissing(int oid)
		{
			if (!rowIndicesByOid.ContainsKey(oid))
			{
				rows.Add(oid);
				rowIndicesByOid.Add(oid, rows.Count - 1);
			}
			rowCacheIndex = -1;
		}

		/// <summary>
		/// Returns the OIDs of the grid's rows, only the filtered ones in ShowSelectedOnly mode.
		/// Returns null when the table has no OID field.
		/// </summary>
		internal IList<int> GetSelectedOids()
		{
			if (model.Table.HasOID)
			{
				return ShowSelectedOnly ? filteredRows.ConvertAll(row => rows[row]) : rows.ToList();
			}
			return null;
		}

		/// <summary>
		/// Returns OIDs one level down from GetSelectedOids: the highlights in ShowSelectedOnly
		/// mode, the selection otherwise. Returns null when the table has no OID field.
		/// </summary>
		internal IList<int> GetHighlightedOids()
		{
			if (model.Table.HasOID)
			{
				return ShowSelectedOnly
					   ? highlightedRows.ConvertAll(row => rows[filteredRows[row]])
					   : filteredRows.ConvertAll(row => rows[row]);
			}
			return null;
		}

		/// <summary>
		/// Returns the OID shown at a grid position. The bounds check uses the full row count in
		/// both modes.
		/// </summary>
		internal int PositionToRowIndex(int row)
		{
			if (row < 0 || row >= rows.Count)
			{
				throw new ArgumentOutOfRangeException("row", row,
													  String.Format(Resources.StringResource96, 0, rows.Count - 1));
			}
			return ShowSelectedOnly ? rows[filteredRows[row]] : rows[row];
		}

		/// <summary>
		/// Reverse of PositionToRowIndex: takes an OID and returns its grid position. In
		/// ShowSelectedOnly mode it returns -1 when that row is not in the filter. An OID absent
		/// from the map throws KeyNotFoundException.
		/// </summary>
		internal int RowIndexToPosition(int row)
		{
			return ShowSelectedOnly ? filteredRows.IndexOf(rowIndicesByOid[row]) : rowIndicesByOid[row];
		}

		/// <summary>
		/// Fetches the row at a grid position by querying its OID field, and reuses the cached row
		/// when the same position is asked again. The result can be null when the query matches
		/// nothing.
		/// </summary>
		internal IRow GetRow(int row)
		{
			if (row < 0 || row >= rows.Count)
			{
				throw new ArgumentOutOfRangeException("row", row,
													  String.Format(Resources.StringResource96, 0, rows.Count - 1));
			}
			if (rowCacheIndex != row)
			{
				rowCacheIndex = row;
				int oid = PositionToRowIndex(row);

				ICursor cursor = null;
				try
				{
					var query = String.Format("{0} = {1}", model.Table.OIDFieldName, oid);
					// The model's display table is searched when it exists, otherwise the plain
					// table.
					cursor = (model.DisplayTable != null)
							 ? GeoExtensions.SearchDisplayTable(model.DisplayTable, query, null, false)
							 : GeoExtensions.SearchTable(model.Table, query, null, false);
					rowCache = cursor.NextRow();
				}
				finally
				{
					// The cursor's COM reference is released even if the search or NextRow throws.
					if (cursor != null && Marshal.IsComObject(cursor))
					{
						Marshal.ReleaseComObject(cursor);
					}
				}
			}
			return rowCache;
		}

		/// <summary>
		/// Takes an OID, not a position, and converts it with RowIndexToPosition first.
		/// </summary>
		internal IRow GetRowByPosition(int index)
		{
			return GetRow(RowIndexToPosition(index));
		}

		/// <summary>
		/// Returns -1 when the view has no subtypes and null when the subtype field is empty.
		/// Otherwise it returns the code as a short, and int values from the field are narrowed to
		/// short.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
		internal short? GetSubtypeCode(int row)
		{
			if (row < 0 || row >= rows.Count)
			{
				throw new ArgumentOutOfRangeException("row", row,
													  String.Format(Resources.StringResource96, 0, rows.Count - 1));
			}
			if (!view.HasSubtypes)
			{
				return new short?(-1);
			}
			object subtypeValue = GetRow(row).get_Value(view.Subtypes.SubtypeFieldIndex);
			return GeoExtensions.IsNullOrDBNull(subtypeValue)
					   ? (short?)null
					   : ((subtypeValue is int)
							  ? new short?((short)((int)subtypeValue))
							  : (short)subtypeValue);
		}

		/// <summary>
		/// Deletes the selected or highlighted rows from the source table, calls onDelete with each
		/// OID and returns the count. After any deletion the row order is reloaded and the
		/// selection is rebuilt from the model, which throws if the model has no selection set.
		/// </summary>
		internal int DeleteSelectedRows(ItemSelectedState which, Action<int> onDelete)
		{
			switch (which)
			{
				case ItemSelectedState.None:
					return 0;

				default:
					int[] oids = null;
					// Highlighted indices point into filteredRows, hence the double lookup. Any
					// other state leaves oids null, and the method returns 0.
					switch (which)
					{
						case ItemSelectedState.Selected:
							oids = filteredRows.Select(index => rows[index]).ToArray();
							break;

						case ItemSelectedState.Highlighted:
							oids = highlightedRows.Select(index => rows[filteredRows[index]]).ToArray();
							break;
					}

					if (oids == null || oids.Length == 0)
					{
						return 0;
					}

					var deleted = 0;

					ICursor cursor = null;
					try
					{
						cursor = model.SourceTable.GetRows(oids, false);
						IRow row;
						while ((row = cursor.NextRow()) != null)
						{
							// The OID is read before Delete so it can be passed to onDelete
							// afterwards.
							var oid = row.OID;

							row.Delete();
							deleted++;

							if (onDelete != null) onDelete(oid);
						}
					}
					finally
					{
						if (cursor != null)
						{
							Marshal.ReleaseComObject(cursor);
						}
					}
					rowCacheIndex = -1;

					if (deleted > 0)
					{
						sortRows();
						RebuildSelection();
					}
					return deleted;
			}
		}

		/// <summary>
		/// Reloads rows and the OID map the same way ApplySort does, but leaves filteredRows,
		/// highlightedRows and the view's sort options untouched. DeleteSelectedRows rebuilds the
		/// selection right after calling it.
		/// </summary>
		private void sortRows()
		{
			int rowCount;
			IEnumIDs rowIds;
			List<SortingOption> options = view.SortingOptions2.Where(HasSortField).ToList();
			if (options.Any())
			{
				ITableSort tableSort = new TableSortClass();
				ISelectionSet selectionSet = (model.IsRelated
												  ? model.DisplayTable.DisplayTable
												  : model.Table).Select(
													  new QueryFilterClass(),
													  esriSelectionType.
														  esriSelectionTypeIDSet,
													  esriSelectionOption.
														  esriSelectionOptionNormal,
													  null);
				tableSort.SelectionSet = selectionSet;
				tableSort.Fields = ((GridPresenterBase<RowItem>)view).BuildSortExpression();
				foreach (SortingOption sortingOption in options)
				{
					tableSort.set_Ascending(sortingOption.FieldName, sortingOption.IsAscending);
				}
				tableSort.Sort(null);

				rowCount = selectionSet.Count;
				rowIds = tableSort.IDs;
			}
			else
			{
				ISelectionSet selectionSet = model.Table.Select(new QueryFilterClass(),
																	esriSelectionType.esriSelectionTypeIDSet,
																	esriSelectionOption.esriSelectionOptionNormal, null);
				rowCount = selectionSet.Count;
				rowIds = selectionSet.IDs;
			}
			rows.Clear();
			rows.Capacity = rowCount;
			rowIndicesByOid = new Dictionary<int, int>(rowCount);
			foreach (int oid in GeoExtensions.ToIdEnumerable(rowIds))
			{
				rows.Add(oid);
				rowIndicesByOid.Add(oid, rows.Count - 1);
			}
		}

		/// <summary>
		/// Writes one grid row to the source table. It creates a new row when isInsert is true,
		/// otherwise it loads the existing row by the OID at position row. Table field i is paired
		/// with view column i and values[i], so all three must share one field order. Read-only and
		/// subtype columns are skipped, and the row is stored once at the end.
		/// </summary>
		internal void WriteRow(bool isInsert, int row, RowItem values)
		{
			IRow newRow;
			if (isInsert)
			{
				newRow = model.SourceTable.CreateRow();
				if (newRow == null)
				{
					throw new ApplicationException(String.Format(Resources.StringResource13));
				}
			}
			else
			{
				int rowToSave = PositionToRowIndex(row);
				newRow = model.SourceTable.GetRow(rowToSave);
				if (newRow == null)
				{
					throw new ApplicationException(String.Format(Resources.StringResource14, rowToSave));
				}
			}

			for (int i = 0; i < newRow.Fields.FieldCount; i++)
			{
				if (view.Columns[i].IsEditable && view.Columns[i].FieldType != ViewState.Subtype)
				{
					// Non-empty GUID values are parsed and set as a UID object rather than as the
					// raw value.
					if ((model.Table.Fields.get_Field(i).Type == esriFieldType.esriFieldTypeGUID) &&
						values[i] != null && values[i] != DBNull.Value)
					{
						UID uid = new UIDClass();
						uid.Value = new Guid(values[i].ToString()).ToString(@"\{B}");
						newRow.set_Value(i, uid);
					}
					else
					{
						newRow.set_Value(i, values[i]);
					}
				}
			}
			newRow.Store();
		}

		/// <summary>
		/// Writes and stores a single cell right away. A column outside the view's range throws,
		/// while subtype or read-only columns are silently ignored.
		/// </summary>
		internal void SetCellValue(int row, int col, object value)
		{
			if (col >= 0 && col < view.Columns.Count)
			{
				if (view.Columns[col].FieldType == ViewState.Subtype || !view.Columns[col].IsEditable)
				{
					return;
				}

				int actualRow = PositionToRowIndex(row);
				IRow rw = model.SourceTable.GetRow(actualRow);
				if (rw == null)
				{
					throw new ApplicationException(String.Format(Resources.StringResource14, actualRow));
				}

				rw.set_Value(col, value);
				rw.Store();
			}
			else
			{
				throw new ArgumentOutOfRangeException("col", col,
													  String.Format(Resources.StringResource96, 0,
																	view.Columns.Count - 1));
			}
		}

		internal void SetNumberFormat(int idx, INumberFormat nf)
		{
			fieldNumberFormats[idx] = nf;
		}

		internal bool HasNumberFormat(int idx)
		{
			return fieldNumberFormats.ContainsKey(idx);
		}

		/// <summary>
		/// Casts the stored format to INumericFormat, so a stored format lacking that interface
		/// throws InvalidCastException. Returns null when no format is registered.
		/// </summary>
		internal INumericFormat GetNumericFormat(int idx)
		{
			INumberFormat result;
			return fieldNumberFormats.TryGetValue(idx, out result) ? (INumericFormat)result : null;
		}

		/// <summary>
		/// Values whose text parses as a double go through the field's format, so "12.5" is passed
		/// to ValueToString as 12.5 and the result is trimmed. Other values, such as "abc", come
		/// back as their ToString text. The indexer throws when no format is registered for idx,
		/// and a null value throws on ToString.
		/// </summary>
		internal object FormatValue(int idx, object value)
		{
			double dvalue;
			if (double.TryParse(value.ToString(), out dvalue))
			{
				return fieldNumberFormats[idx].ValueToString(dvalue).Trim();
			}
			return value.ToString();
		}


		/// <summary>
		/// Unions the envelopes of all features in the selection into one extent and skips null or
		/// empty shapes. Returns null when no feature has a geometry, and throws when the
		/// selection's cursor is not a feature cursor.
		/// </summary>
		internal static IEnvelope ComputeExtent(ISelectionSet selection)
		{
			IEnvelope result = null;

			ICursor cursor = null;
			try
			{
				ISelectionSet selectionSet = selection;
				IQueryFilter query = null;
				var recyclingCursor = true;
				selectionSet.Search(query, recyclingCursor, out cursor);

				var featureCursor = cursor as IFeatureCursor;
				if (featureCursor == null) throw new ApplicationException(Locale_Messages.GetString("RowBinding_CacheSELNONFeat"));
				IFeature feature;
				while ((feature = featureCursor.NextFeature()) != null)
				{
					IGeometry geometry = feature.Shape;
					if (GeometryUtils.IsNullOrEmpty(geometry)) continue;

					IEnvelope envelope = geometry.Envelope;
					// The first envelope becomes the result object, and later envelopes are
					// unioned into it in place.
					if (result == null)
					{
						result = envelope;
					}
					else
					{
						result.Union(envelope);
					}
				}
			}
			finally
			{
				if (cursor != null)
				{
					Marshal.ReleaseComObject(cursor);
				}
			}

			return result;
		}

		/// <summary>
		/// A sort option is usable only if its field exists in the view's data table.
		/// </summary>
		private bool HasSortField(SortingOption sortingOption)
		{
			return view.DataTable.Fields.FindField(sortingOption.FieldName) >= 0;
		}
	}
}
