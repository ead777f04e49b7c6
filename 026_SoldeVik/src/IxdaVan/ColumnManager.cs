/*
 * Builds and maintains the grid's column descriptions from the table fields held by the
 * RelationshipTableManager, and can add one extra image column. ReloadColumns clears the state and
 * calls BuildColumns, which creates one ColumnInfo per field through BuildColumn, records each
 * field's domain and number format, then adds the optional image column and subscribes to every
 * column's PropertyChanged. When a column's display position changes, ProcessColumnInfoPropChange
 * moves the matching field. ApplyColumnChanges later rebuilds the columns, compares them with the
 * stored ones and pushes differences to the presenter. CalculateIndexInGrid and
 * CalculateIndexInField convert between field and grid positions, using model.PageIndex as the
 * image column's slot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Interfaces;

namespace IxdaVan
{
	internal class ColumnManager
	{
		/// <summary>
		/// The presenter also stores model.PageIndex, which this class sets to the image column's
		/// display position, or -1 when no image column was added.
		/// </summary>
		private readonly AttributeGridPresenter model;
		private readonly SelectionCache uiModel;
		private readonly RelationshipTableManager operatedLayerController;
		private readonly AttributeDomainLoader subtypeController;

		/// <summary>
		/// Keyed by field index, and only for fields that have a domain; ValidateValue looks up its
		/// range here.
		/// </summary>
		private readonly Dictionary<int, DomainWrapper> columnIndicesToDomain = new Dictionary<int, DomainWrapper>();
		private readonly List<ColumnInfo> columns = new List<ColumnInfo>();
		/// <summary>
		/// Created lazily. It wraps the same list, so it stays current after ReloadColumns clears
		/// and refills that list.
		/// </summary>
		private ReadOnlyCollection<ColumnInfo> columnsReadOnly;

		internal ColumnManager(AttributeGridPresenter model, SelectionCache uiModel, RelationshipTableManager operatedLayerController, AttributeDomainLoader subtypeController)
		{
			this.model = model;
			this.uiModel = uiModel;
			this.operatedLayerController = operatedLayerController;
			this.subtypeController = subtypeController;
			this.ReloadColumns();
		}

		internal DrawFeatureImageMode DrawMode { get; set; }

		internal IList<ColumnInfo> Columns
		{
			get
			{
				if (this.columnsReadOnly == null)
				{
					this.columnsReadOnly = new ReadOnlyCollection<ColumnInfo>(this.columns);
				}
				return this.columnsReadOnly;
			}
		}

		internal void ReloadColumns()
		{
			// Handlers must be detached before Clear, or the discarded ColumnInfo objects would
			// still call ProcessColumnInfoPropChange.
			this.UnsubscribeFromColumns();
			// DrawMode is read before BuildColumns because BuildDefaultColumns checks it to decide
			// whether to add the image column.
			this.DrawMode = Configs.Instance.OpenAttributeTable.DrawFeatureImageMode;
			this.columns.Clear();
			this.columnIndicesToDomain.Clear();
			this.BuildColumns();
		}

		/// <summary>
		/// Shifts a field position by one when the image column sits before it. With PageIndex -1
		/// the value is unchanged. With no preceding column the shift is always applied. Example:
		/// previousColumnIndex 2 gives field 3 → 4 and field 2 → 2.
		/// </summary>
		private int CalculateIndexInGrid(int indexInField, int previousColumnIndex)
		{
			if (this.model.PageIndex == -1)
			{
				return indexInField;
			}
			if (previousColumnIndex == -1)
			{
				return indexInField + 1;
			}
			int imageAddition = 0;
			if (previousColumnIndex < indexInField)
			{
				imageAddition = 1;
			}
			return indexInField + imageAddition;
		}

		/// <summary>
		/// Inverse mapping: grid positions before PageIndex are unchanged, and later ones drop by
		/// one to skip the image column. Example: PageIndex 3, grid 5 → field 4 and grid 2 → 2.
		/// </summary>
		private int CalculateIndexInField(int indexInGrid)
		{
			int imageIndex = this.model.PageIndex;
			if (imageIndex == -1)
			{
				return indexInGrid;
			}
			if (imageIndex > indexInGrid)
			{
				return indexInGrid;
			}
			if (indexInGrid == 0 && indexInGrid != imageIndex)
			{
				throw new ApplicationException(StringLookup.Decrypt("", 63084));
			}
			return indexInGrid - 1;
		}

		private void BuildColumns()
		{
			// Holds the DisplayIndex of the last geometry field seen, and stays -1 when the table
			// has none.
			int geometryIndex = -1;
			for (int i = 0; i < this.operatedLayerController.Table.Fields.FieldCount; i++)
			{
				IField field;
				IFieldInfo2 fieldInfo;
				ColumnInfo column = this.BuildColumn(i, out field, out fieldInfo);
				if (field.Type == esriFieldType.esriFieldTypeGeometry)
				{
					geometryIndex = column.DisplayIndex;
				}
				if (field.Domain != null)
				{
					this.columnIndicesToDomain.Add(i, new DomainWrapper(this.model, field.Domain));
				}
				// Number formats are stored only for numeric fields without a domain. Domain
				// fields show domain values instead.
				if (column.IsNumeric && field.Domain == null && fieldInfo.NumberFormat != null)
				{
					this.uiModel.SetNumberFormat(i, fieldInfo.NumberFormat);
				}
				this.columns.Add(column);
			}
			this.BuildDefaultColumns(geometryIndex);
			this.SubscribeToColumns();
		}

		private void BuildDefaultColumns(int geometryIndex)
		{
			if (this.operatedLayerController.FeatureLayer != null && this.operatedLayerController.Table is IGeoFeatureLayer && this.DrawMode != DrawFeatureImageMode.None)
			{
				// The image column gets Index equal to the field count, so it always comes after
				// every field in the list.
				ColumnInfo _NewColumnInfo = new ColumnInfo(TableConstants.ImageColumnName, this.columns.Count, (int)esriFieldType.esriFieldTypeRaster, typeof(Image), false, true, false, false, string.Empty, -1)
				{
					Alias = TableConstants.ImageColumnName,
					IsEditable = false,
					IsNullable = true,
					Visible = true,
					ControlType = FieldType2.Image,
					DisplayIndex = this.columns.Count,
					Readonly = false,
					IsHighlighted = false
				};
				this.model.PageIndex = this.columns.Count;
				// Clears any number format kept for the slot the image column now takes.
				this.uiModel.SetNumberFormat(this.columns.Count, null);
				this.columns.Add(_NewColumnInfo);
				// The image column is shown at the geometry field's display position. If there is
				// no geometry field, both this and PageIndex become -1.
				this.columns.Last().DisplayIndex = geometryIndex;
				this.model.PageIndex = geometryIndex;
			}
		}

		private void SubscribeToColumns()
		{
			foreach (ColumnInfo column in this.columns)
			{
				column.PropertyChanged += this.ProcessColumnInfoPropChange;
			}
		}

		private void UnsubscribeFromColumns()
		{
			foreach (ColumnInfo column in this.columns)
			{
				column.PropertyChanged -= this.ProcessColumnInfoPropChange;
			}
		}

		private ColumnInfo BuildColumn(int fieldIndex, out IField field, out IFieldInfo2 fieldInfo2)
		{
			field = this.operatedLayerController.Table.Fields.get_Field(fieldIndex);
			// The field info must support IFieldInfo2, or column building fails. IFieldInfo3 is
			// optional and only supplies Readonly and Highlight.
			fieldInfo2 = this.operatedLayerController.GetFieldInfo(fieldIndex) as IFieldInfo2;
			if (fieldInfo2 == null)
			{
				throw new ApplicationException(StringLookup.Decrypt("", 57802));
			}
			bool readOnly = false;
			bool highlight = false;
			IFieldInfo3 fieldInfo3 = fieldInfo2 as IFieldInfo3;
			if (fieldInfo3 != null)
			{
				readOnly = fieldInfo3.Readonly;
				highlight = fieldInfo3.Highlight;
			}
			// A type caption is set only for geometry, blob and raster fields. Every other field
			// keeps an empty caption.
			string TYPENAME = string.Empty;
			switch (field.Type)
			{
				case esriFieldType.esriFieldTypeGeometry:
					TYPENAME = FieldTypeFormatter.TransformGeometryFeatureTypeName(field.GeometryDef);
					break;
				case esriFieldType.esriFieldTypeBlob:
					TYPENAME = SoldeVik.AttributeInfo.Properties.Resources.ColumnName_Blob;
					break;
				case esriFieldType.esriFieldTypeRaster:
					TYPENAME = SoldeVik.AttributeInfo.Properties.Resources.ColumnName_Raster;
					break;
			}
			bool isNumeric = false;
			switch (field.Type)
			{
				case esriFieldType.esriFieldTypeSmallInteger:
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeSingle:
				case esriFieldType.esriFieldTypeDouble:
				case esriFieldType.esriFieldTypeOID:
					isNumeric = true;
					break;
			}
			// The length is passed on only for fields whose value type is string and whose length
			// is positive. Otherwise it is -1.
			int fieldLenth = -1;
			if (field.Length > 0)
			{
				if (FieldTypeFormatter.TransformToNetTypeOfValue(field.Type) == typeof(string))
				{
					fieldLenth = field.Length;
				}
			}
			int displayIndex = fieldIndex;
			// The display position follows the field's position found by name, and falls back to
			// its raw field index when the lookup returns a negative value.
			int indexInModel = this.operatedLayerController.FindFieldIndex(field.Name);
			if (indexInModel >= 0)
			{
				displayIndex = indexInModel;
			}
			ColumnInfo column = new ColumnInfo(field.Name, fieldIndex, (int)field.Type, FieldTypeFormatter.TransformToNetTypeOfValue(field.Type), isNumeric, false, this.operatedLayerController.Table.OIDFieldName.Equals(field.Name), field.Required, TYPENAME, fieldLenth)
			{
				Alias = field.AliasName
			};
			// Fields at or past ActiveTable's field count are never editable, even when the field
			// reports Editable.
			column.IsEditable = field.Editable && fieldIndex < this.operatedLayerController.ActiveTable.Fields.FieldCount;
			column.Readonly = readOnly;
			column.IsHighlighted = highlight;
			column.IsNullable = field.IsNullable;
			column.Visible = fieldInfo2.Visible;
			column.DisplayIndex = displayIndex;
			// The alias from the field info replaces the field's own alias set in the initializer.
			column.Alias = fieldInfo2.Alias;
			switch (field.Type)
			{
				case esriFieldType.esriFieldTypeGeometry:
					column.IsEditable = false;
					column.ControlType = FieldType2.Geometry;
					break;
				case esriFieldType.esriFieldTypeBlob:
					column.IsEditable = false;
					column.ControlType = FieldType2.Blob;
					break;
				case esriFieldType.esriFieldTypeRaster:
					column.ControlType = FieldType2.Raster;
					break;
				default:
					column.ControlType = FieldType2.Text;
					break;
			}
			// The subtype and coded-value checks come after the type switch, so they override the
			// control type it chose. A coded-value domain wins over a subtype.
			if (this.subtypeController.HasSubtypes == true && this.subtypeController.SubtypeFieldIndex == fieldIndex)
			{
				column.ControlType = FieldType2.Subtype;
				column.ComboBoxItems = this.subtypeController.ComboItems;
			}
			if (field.Domain != null)
			{
				DomainWrapper domain = new DomainWrapper(this.model, field.Domain);
				if (domain.IsCodedValueDomain)
				{
					column.ControlType = FieldType2.ComboBox;
					column.ComboBoxItems = domain.GetComboBoxItems(column.IsNullable);
				}
			}
			return column;
		}

		private void ProcessColumnInfoPropChange(object sender, PropertyChangedEventArgs e)
		{
			ColumnInfo _Column = (ColumnInfo)sender;
			// Enum.Parse throws for any property name that is not in ColumnInfoPropertyNames.
			// Listed names without a case throw ArgumentOutOfRangeException.
			var pNameColInfo = (ColumnInfoPropertyNames)Enum.Parse(typeof(ColumnInfoPropertyNames), e.PropertyName);
			switch (pNameColInfo)
			{
				case ColumnInfoPropertyNames.FieldAlias:
				case ColumnInfoPropertyNames.IsEditable:
				case ColumnInfoPropertyNames.IsNullable:
				case ColumnInfoPropertyNames.Visible:
				case ColumnInfoPropertyNames.ComboBoxItemList:
					break;
				case ColumnInfoPropertyNames.IndexDisplayed:
				{
					int indexInField = this.CalculateIndexInField(_Column.DisplayIndex);
					// The field is not moved when it is already at that position, when the order
					// change is marked as started by ArcMap (which ApplyColumnChanges sets while
					// syncing), or for custom columns such as the image column.
					if (indexInField != this.operatedLayerController.FindFieldIndex(_Column.Name)
						&& this.model.Options[ActionType.ChangeColumnOrder] != Initiator.ArcMap
						&& !_Column.IsCustom)
					{
						this.operatedLayerController.MoveField(_Column.Name, indexInField);
					}
					break;
				}
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Returns true with a formatted warning only when interval checking is enabled and the
		/// value is a non-null string outside its field's range domain. Row and column numbers in
		/// the message are 1-based. Otherwise it returns false with an empty message.
		/// </summary>
		internal bool ValidateValue(int indexInGrid, int indexInRow, object value, out string message)
		{
			string _Message = string.Empty;
			if (this.operatedLayerController.Characteristics.WarnIfValueOutsideIntervalDomain
				&& !value.Equals(StringLookup.Decrypt("", 61773))
				&& !FieldTypeFormatter.IsNullOrDbNull(value)
				&& this.columnIndicesToDomain.ContainsKey(indexInGrid)
				&& DomainWrapper.HasRangeDomain(this.columnIndicesToDomain[indexInGrid])
				&& !this.columnIndicesToDomain[indexInGrid].IsValueInRange((string)value))
			{
				message = string.Format(SoldeVik.AttributeInfo.Properties.Resources.ValidateValue_Warning_BreakRangeDomain,
					indexInGrid + 1,
					indexInRow + 1,
					this.columnIndicesToDomain[indexInGrid].MinimumValue,
					this.columnIndicesToDomain[indexInGrid].MaximumValue);
				return true;
			}
			message = _Message;
			return false;
		}

		internal bool ApplyColumnChanges()
		{
			bool needRecalculateFieldIndices = false;
			Dictionary<ColumnInfo, ColumnChanges> changedProps = new Dictionary<ColumnInfo, ColumnChanges>(this.operatedLayerController.Table.Fields.FieldCount);
			int indexInGrid = -1;
			// When the image column has a grid slot after the first, indexInGrid takes the field
			// position of the column displayed just before it. That value anchors
			// CalculateIndexInGrid and the image column's new slot below.
			int targetIndex = this.model.PageIndex;
			if (targetIndex > 0)
			{
				ColumnInfo previousColumn = this.columns.FirstOrDefault(item => item.DisplayIndex == targetIndex - 1);
				if (previousColumn != null)
				{
					indexInGrid = this.operatedLayerController.FindFieldIndex(previousColumn.Index);
				}
			}
			for (int indexInField = 0; indexInField < this.operatedLayerController.Table.Fields.FieldCount; indexInField++)
			{
				IField field;
				IFieldInfo2 fieldInfo;
				ColumnInfo column = this.BuildColumn(indexInField, out field, out fieldInfo);
				ColumnChanges changes = column.GetChanges(this.columns[indexInField]);
				// A newly added column cannot be merged, so the grid is fully refreshed and true
				// tells the caller it was rebuilt.
				if ((changes & ColumnChanges.ColumnAdded) > 0)
				{
					this.model.RefreshAfterFieldChange();
					return true;
				}
				if (FieldTypeFormatter.IsNumericFormatChanged((INumericFormat)fieldInfo.NumberFormat, this.uiModel.GetNumericFormat(indexInField)))
				{
					this.uiModel.SetNumberFormat(indexInField, fieldInfo.NumberFormat);
					changes |= ColumnChanges.NumericFormatChanged;
				}
				// Display positions are synced from the table unless the grid itself started the
				// order change.
				if (this.model.Options[ActionType.ChangeColumnOrder] != Initiator.AttributeGrid)
				{
					int indexInModel = this.CalculateIndexInGrid(this.operatedLayerController.FindFieldIndex(field.Name), indexInGrid);
					if (this.columns[indexInField].DisplayIndex != indexInModel)
					{
						// Suppressing with Initiator.ArcMap makes ProcessColumnInfoPropChange skip
						// MoveField, so syncing a position does not move the field back.
						IDisposable changesSuppressor = this.model.Options.SuppressChanges(ActionType.ChangeColumnOrder, Initiator.ArcMap);
						try
						{
							this.columns[indexInField].DisplayIndex = indexInModel;
						}
						finally
						{
							if (changesSuppressor != null)
							{
								changesSuppressor.Dispose();
							}
						}
						needRecalculateFieldIndices = true;
					}
				}
				changedProps.Add(column, changes);
			}
			if (needRecalculateFieldIndices && indexInGrid >= 0)
			{
				IDisposable changesSuppressor = this.model.Options.SuppressChanges(ActionType.ChangeColumnOrder, Initiator.ArcMap);
				try
				{
					// After reordering, the image column, which is last in the list, is placed
					// right after the column that preceded it.
					this.columns[this.columns.Count - 1].DisplayIndex = indexInGrid + 1;
				}
				finally
				{
					if (changesSuppressor != null)
					{
						changesSuppressor.Dispose();
					}
				}
			}
			// Only columns with changes replace their stored entries and are reported to the
			// presenter. Their domain wrapper is rebuilt if the domain changed.
			foreach (KeyValuePair<ColumnInfo, ColumnChanges> pair in changedProps.Where(change => change.Value > ColumnChanges.None))
			{
				int index = pair.Key.Index;
				this.columns[index] = pair.Key;
				if ((pair.Value & ColumnChanges.DomainChanged) > 0)
				{
					this.columnIndicesToDomain[index] = new DomainWrapper(this.model, this.operatedLayerController.Table.Fields.get_Field(index).Domain);
				}
				this.model.OnColumnModified(index, pair.Value);
			}
			if (needRecalculateFieldIndices)
			{
				this.model.OnRefreshed();
			}
			return false;
		}

		internal void OnDrawModeChanged(object sender, FeatureImageModeEventArgs e)
		{
			DrawFeatureImageMode currentMode = this.DrawMode;
			DrawFeatureImageMode newMode = e.Mode;
			bool imageWasShown = currentMode != DrawFeatureImageMode.None;
			bool imageIsShown = newMode != DrawFeatureImageMode.None;
			// Switching between showing and hiding the image column changes the column set, so a
			// full refresh is requested and DrawMode is left as it is. Changing between two
			// visible modes only redraws.
			if (imageWasShown != imageIsShown)
			{
				this.model.RefreshAfterFieldChange();
				return;
			}
			this.DrawMode = newMode;
			this.model.OnSelectionChanged();
		}
	}
}
