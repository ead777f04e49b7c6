/*
 * Builds and maintains the grid's column descriptions, one ColumnInfo per field of the related
 * table's field list. It can also add one extra image preview column for feature layers.
 * SaveColumnInformation fills the columns list, the domain lookup keyed by field index and the
 * number formats held in RowSelection. CommitColumnChanges later rebuilds each ColumnInfo from the
 * current field info and compares it with the stored one. It then either asks the presenter for a
 * full refresh or pushes the changes column by column. The presenter's FocusedRowIndex is written
 * here and read by the index-mapping helpers.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Properties;

namespace AttributeTable
{
    internal class ColumnModel
    {
        private readonly AttributeGridPresenter presenter;
        private readonly RowSelection rowSelection;
        private readonly RelatedTableManager tableManager;
        private readonly SubtypeLookup subtypeLookup;

        private readonly Dictionary<int, DomainModel> domains = new Dictionary<int, DomainModel>();
        private readonly List<ColumnInfo> columns = new List<ColumnInfo>();
        /// <summary>
        /// Created lazily. It wraps the live list rather than a snapshot, so later Clear and Add
        /// calls show through it.
        /// </summary>
        private ReadOnlyCollection<ColumnInfo> readOnlyColumns;

        private DrawFeatureImageMode drawImageMode;

        internal ColumnModel(AttributeGridPresenter pPresenter, RowSelection pRowSelection, RelatedTableManager pTableManager, SubtypeLookup pSubtypeLookup)
        {
            presenter = pPresenter;
            rowSelection = pRowSelection;
            tableManager = pTableManager;
            subtypeLookup = pSubtypeLookup;
            InitializeColumns();
        }

        internal DrawFeatureImageMode DrawImageMode
        {
            get
            {
                return drawImageMode;
            }

            set
            {
                drawImageMode = value;
            }
        }
        internal IList<ColumnInfo> Columns
        {
            get
            {
                if (readOnlyColumns == null)
                {
                    readOnlyColumns = new ReadOnlyCollection<ColumnInfo>(columns);
                }
                return readOnlyColumns;
            }
        }

        internal void InitializeColumns()
        {
            // Handlers are detached before the list is cleared, so that discarded ColumnInfo
            // objects stop calling back here. The domains dictionary is cleared because
            // SaveColumnInformation uses Add, which would throw on keys left from an earlier pass.
            UnsubscribeColumnInfoEvents();
            columns.Clear();
            domains.Clear();
            DrawImageMode = OpenTableSettings.FeatureImagePreviewMode;
            SaveColumnInformation();
        }
        /// <summary>
        /// Shifts a column index past the extra image column, whose position is held in
        /// presenter.FocusedRowIndex (-1 when there is none). Example: with FocusedRowIndex 5,
        /// customColumnIndex 2 and columnIndex 4 this gives 5, while customColumnIndex 6 gives 4. A
        /// customColumnIndex of -1 always adds 1.
        /// </summary>
        private int FixIndexToGpkgCaseIndex(int columnIndex, int customColumnIndex)
        {
            if (presenter.FocusedRowIndex == -1)
                return columnIndex;
            if (customColumnIndex == -1)
                return columnIndex + 1;

            var toAdd = 0;
            if (customColumnIndex < columnIndex)
                toAdd = 1;
            return columnIndex + toAdd;
        }

        /// <summary>
        /// Reverse of the shift above. Indices before FocusedRowIndex are kept, and later ones drop
        /// by one, so with FocusedRowIndex 3 a source index of 5 gives 4 and 3 gives 2. The throw
        /// is reached only when FocusedRowIndex is below -1.
        /// </summary>
        private int FixIndexToGPKGEditCaseIndex(int sourceRowIndex)
        {
            if (presenter.FocusedRowIndex == -1)
                return sourceRowIndex;
            if (presenter.FocusedRowIndex > sourceRowIndex)
                return sourceRowIndex;
            if (sourceRowIndex == 0 && sourceRowIndex != presenter.FocusedRowIndex)
                throw new ApplicationException(ResourceLoader.LookupString(12725));
            return sourceRowIndex - 1;
        }

        private void SaveColumnInformation()
        {
            int geometryIndex = -1;
            // Fields are visited in table order, so columns[i] corresponds to field i.
            // CommitColumnChanges depends on this order.
            for (int i = 0; i < tableManager.Table.Fields.FieldCount; i++)
            {
                IField field;
                IFieldInfo2 fieldInfo;
                var fieldColumnInfo = CreateColumnInfoByOIField(i, out field, out fieldInfo);

                if (field.Type == esriFieldType.esriFieldTypeGeometry)
                    geometryIndex = fieldColumnInfo.IndexDisplayed;

                if (field.Domain != null)
                    domains.Add(i, new DomainModel(presenter, field.Domain));

                // A number format is registered only for numeric fields without a domain. The
                // domain's own values govern display for the rest.
                if (fieldColumnInfo.IsNumeric && field.Domain == null && fieldInfo.NumberFormat != null)
                    rowSelection.SetNumberFormat(i, fieldInfo.NumberFormat);

                columns.Add(fieldColumnInfo);
            }

            // The image column is added only for a feature layer whose table is an
            // IGeoFeatureLayer and only while preview is enabled. Toggling NoPreview therefore
            // changes the column count, which is why OnDrawImageModeChanged restarts the refresh
            // in that case.
            if (tableManager.FeatureLayer != null && tableManager.Table is IGeoFeatureLayer && DrawImageMode != DrawFeatureImageMode.NoPreview)
            {
                var ci = new ColumnInfo(DisplayDefaults.DefaultLabel, columns.Count, (int)esriFieldType.esriFieldTypeRaster, typeof(System.Drawing.Image), false, true, false, false, "", -1);

                ci.FieldAlias = DisplayDefaults.DefaultLabel;
                ci.IsEditable = false;
                ci.IsNullable = true;
                ci.IsVisible = true;
                ci.FieldType = ViewState.None;
                ci.IndexDisplayed = columns.Count;
                ci.IsReadOnly = false;
                ci.IsHighlighted = false;
                presenter.FocusedRowIndex = columns.Count;

                // Registers a null format under the image column's index before it is appended, so
                // the format slots stay aligned with columns.
                rowSelection.SetNumberFormat(columns.Count, null);

                columns.Add(ci);

                // The image column is displayed at the geometry field's position, and the
                // presenter's FocusedRowIndex is left equal to that position.
                columns.Last().IndexDisplayed = geometryIndex;
                presenter.FocusedRowIndex = geometryIndex;
            }

            // Subscribing happens only after the list is complete. Setting properties during the
            // build therefore never reaches OnColumnInfoPropertyChanged.
            SubscribeColumnInfoEvents();
        }
        private void SubscribeColumnInfoEvents()
        {
            foreach (var columnInfo in columns)
                columnInfo.PropertyChanged += OnColumnInfoPropertyChanged;
        }
        private void UnsubscribeColumnInfoEvents()
        {
            foreach (var columnInfo in columns)
                columnInfo.PropertyChanged -= OnColumnInfoPropertyChanged;
        }
        /// <summary>
        /// Throws when the field info is not an IFieldInfo2. FieldType is set in three passes, and
        /// later passes override earlier ones: first by field type, then the subtype field gets
        /// Images, then a coded-value domain gets ComboBox.
        /// </summary>
        private ColumnInfo CreateColumnInfoByOIField(int fieldIndex, out IField field, out IFieldInfo2 fieldInfo)
        {
            field = tableManager.Table.Fields.get_Field(fieldIndex);
            fieldInfo = tableManager.GetFieldInfo(fieldIndex) as IFieldInfo2;
            if (fieldInfo == null)
                throw new ApplicationException(ResourceLoader.LookupString(12798));

            bool isReadOnly = false;
            bool isHighlighted = false;
            string description = string.Empty;
            switch (field.Type)
            {
                case esriFieldType.esriFieldTypeGeometry:
                    description = GeoExtensions.GeometryDefDescription(field.GeometryDef);
                    break;
                case esriFieldType.esriFieldTypeBlob:
                    description = Resources.StringResource31;
                    break;
                case esriFieldType.esriFieldTypeRaster:
                    description = Resources.StringResource32;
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

            int fieldLength = -1;
            // Only fields that map to string with a positive length carry a length. Every other
            // field gets -1.
            if (field.Length > 0 && GeoExtensions.FieldTypeToClrType(field.Type) == typeof(string))
            {
                fieldLength = field.Length;
            }

            var customFieldIndex = fieldIndex;
            var columnInfo = new ColumnInfo(field.Name, fieldIndex, (int)field.Type, GeoExtensions.FieldTypeToClrType(field.Type), isNumeric, false, tableManager.Table.OIDFieldName.Equals(field.Name), field.Required, description, fieldLength)
            {
                FieldAlias = field.AliasName,
                IsEditable = field.Editable && fieldIndex < tableManager.SourceTable.Fields.FieldCount,
                IsReadOnly = isReadOnly,
                IsHighlighted = isHighlighted,
                IsNullable = field.IsNullable,
                IsVisible = fieldInfo.Visible,
                IndexDisplayed = customFieldIndex
            };
            // Overrides the field's AliasName from the initializer, so the layer's alias is the
            // one displayed.
            columnInfo.FieldAlias = fieldInfo.Alias;

            switch (field.Type)
            {
                case esriFieldType.esriFieldTypeGeometry:
                    columnInfo.IsEditable = false;
                    columnInfo.FieldType = ViewState.InputLikePopupImage;
                    break;
                case esriFieldType.esriFieldTypeBlob:
                    columnInfo.IsEditable = false;
                    columnInfo.FieldType = ViewState.InputLikePopupReadOnly;
                    break;
                case esriFieldType.esriFieldTypeRaster:
                    columnInfo.FieldType = ViewState.InputLikePopup;
                    break;
                default:
                    columnInfo.FieldType = ViewState.Custom;
                    break;
            }

            if (subtypeLookup.HasSubtypes && subtypeLookup.SubtypeFieldIndex == fieldIndex)
            {
                columnInfo.FieldType = ViewState.Images;
                columnInfo.ComboBoxItems = subtypeLookup.Items;
            }

            if (field.Domain != null)
            {
                var domainModel = new DomainModel(presenter, field.Domain);
                if (domainModel.IsCodedValue)
                {
                    columnInfo.FieldType = ViewState.ComboBox;
                    columnInfo.ComboBoxItems = domainModel.GetComboItems(columnInfo.IsNullable);
                }
            }

            return columnInfo;
        }

        private void OnColumnInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Enum.Parse throws for a name that is not a ColumnInfoPropertyNames member. The
            // listed names are accepted without action, and any other member raises
            // ArgumentOutOfRangeException.
            var propertyName = (ColumnInfoPropertyNames)Enum.Parse(typeof(ColumnInfoPropertyNames), e.PropertyName);
            switch (propertyName)
            {
                case ColumnInfoPropertyNames.FieldAlias:
                case ColumnInfoPropertyNames.IndexDisplayed:
                case ColumnInfoPropertyNames.IsEditable:
                case ColumnInfoPropertyNames.IsNullable:
                case ColumnInfoPropertyNames.Visible:
                case ColumnInfoPropertyNames.ComboBoxItemList:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns true only when the value is outside a range domain, and errorMessage is set only
        /// then. It returns false when auto-validation is off, when the value is blank or matches
        /// the lookup string, when the column has no domain or no range, or when the value is
        /// valid.
        /// </summary>
        internal bool TryValidateValue(int columnIndex, int rowIndex, object value, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (!tableManager.CharacteristicsCopier.AutoValidate)
                return false;

            if (value.Equals(ResourceLoader.LookupString(12976)))
                return false;

            if (GeoExtensions.IsBlankValue(value) || !domains.ContainsKey(columnIndex))
                return false;

            if (!DomainModel.HasRange(domains[columnIndex]))
                return false;

            if (domains[columnIndex].IsValidValue((string) value))
                return false;

            // Column and row are reported 1-based, so columnIndex 2 and rowIndex 4 appear as 3 and
            // 5.
            errorMessage = string.Format(Resources.StringResource167, (columnIndex + 1), (rowIndex + 1),
                domains[columnIndex].MinValue, domains[columnIndex].MaxValue);
            return true;
        }

        /// <summary>
        /// Returns true when a full refresh was requested. In that case every change collected so
        /// far is discarded, and no column is updated. It returns false after applying any
        /// per-column changes.
        /// </summary>
        internal bool CommitColumnChanges()
        {
            var changes = new Dictionary<ColumnInfo, ColumnChanges>(tableManager.Table.Fields.FieldCount);

            for (int columnIndex = 0; columnIndex < tableManager.Table.Fields.FieldCount; columnIndex++)
            {
                IFieldInfo2 newFieldInfo;
                IField field;
                var columnInfo = CreateColumnInfoByOIField(columnIndex, out field, out newFieldInfo);

                // Compares the freshly built description against the stored one at the same index.
                // This relies on columns having been filled in field order.
                var columnChange = columnInfo.CompareWith(columns[columnIndex]);
                if ((columnChange & ColumnChanges.NeedFullRefresh) > 0)
                {
                    presenter.RestartRefresh();
                    return true;
                }

                // A differing number format is stored at once and added as a flag, even for
                // columns whose other properties are unchanged.
                if (GeoExtensions.IsNumericFormatDifferent((INumericFormat)newFieldInfo.NumberFormat, rowSelection.GetNumericFormat(columnIndex)))
                {
                    rowSelection.SetNumberFormat(columnIndex, newFieldInfo.NumberFormat);
                    columnChange |= ColumnChanges.NumericFormatChanged;
                }

                changes.Add(columnInfo, columnChange);
            }

            foreach (var item in changes.Where(CheckIfDidChange))
            {
                int index = item.Key.Index;
                columns[index] = item.Key;

                // A changed combo list means the field's domain changed, so the cached DomainModel
                // used by TryValidateValue is rebuilt.
                if ((item.Value & ColumnChanges.ComboListChanged) > 0)
                    domains[index] = new DomainModel(presenter, tableManager.Table.Fields.get_Field(index).Domain);

                presenter.OnColumnInfoChanged(index, item.Value);
            }

            return false;
        }

        internal void OnDrawImageModeChanged(object sender, DrawFeatureImageModeEventArgs e)
        {
            var currentMode = DrawImageMode;
            var requestedMode = e.FeatureImageMode;

            // Moving into or out of NoPreview adds or removes the image column, so the whole grid
            // is rebuilt. A change between two preview modes only needs a redraw with the new
            // mode.
            if ((currentMode == DrawFeatureImageMode.NoPreview) != (requestedMode == DrawFeatureImageMode.NoPreview))
            {
                presenter.RestartRefresh();
                return;
            }

            DrawImageMode = requestedMode;
            presenter.OnChangedDataInDatasource();
        }

        private static bool CheckIfDidChange(KeyValuePair<ColumnInfo, ColumnChanges> item)
        {
            return item.Value != ColumnChanges.NothingImportant;
        }
    }
}
