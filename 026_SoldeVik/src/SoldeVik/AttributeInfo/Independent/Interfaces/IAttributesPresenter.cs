/*
 * Contract between the attribute grid and its presenter. A grid is bound through SetGrid, then
 * reads columns, counts, cell values, images and formatting by row and column index. It writes
 * back through ValidateCell, ParseCell and SetCellValue. Selection, highlighting, filtering and
 * visible rows are exposed as lists of row indices next to the current row and column. The events
 * tell the view when data, counts, columns, selection, the current row, busy state or relates
 * change. The presenter is disposable and raises PropertyChanged, so property-bound views can
 * follow IsReadOnly, ShowSelectedOnly and similar settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;

namespace SoldeVik.AttributeInfo.Independent.Interfaces
{
    internal interface IAttributesPresenter : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// The attach flag chooses between binding and unbinding the given grid.
        /// </summary>
        void SetGrid(bool attach, AttributeGrid grid);

        global::IxdaVan.RelationshipTableManager RelationshipManager { get; }

        IList<ColumnInfo> Columns { get; }

        IList<SortingOption> SortingOptions { get; set; }

        string GetColumnHeader(ColumnInfo column, bool useAlias);

        bool IsReadOnly { get; set; }

        global::IxdaVan.SelectMode SelectionMode { get; }

        SourceType SourceType { get; }

        bool ShowSelectedOnly { get; set; }

        int Count { get; }

        int SelectedCount { get; }

        IList<int> SelectedRows { get; set; }

        /// <summary>
        /// relateIndex defaults to -1 when omitted, a value that no list index can take.
        /// </summary>
        object GetCellValue(int row, int column, int relateIndex = -1);

        /// <summary>
        /// Returns a RowAction and hands back a list through resultItems, which the out modifier
        /// forces every implementation to assign before returning.
        /// </summary>
        global::IxdaVan.RowAction GetComboItems(int row, int column, IList<ComboBoxItem> items, out IList<ComboBoxItem> resultItems);

        Image GetCellImage(int row, int column, int size);

        void HandleMouseDown(int row, int column, Point location);

        /// <summary>
        /// Reports its outcome as a NotificationLevel, and message is always assigned because it is
        /// an out parameter.
        /// </summary>
        global::IxdaVan.NotificationLevel ValidateCell(int row, int column, object value, out string message);

        void SetItemSelection(ItemSelectedState state);

        /// <summary>
        /// editingControl defaults to null, so callers outside cell editing can request a menu
        /// without a text box control.
        /// </summary>
        ContextMenuStrip GetContextMenu(int row, int column, DataGridViewTextBoxEditingControl editingControl = null);

        IList<int> HighlightedRows { get; }

        global::IxdaVan.IThemeSettings ThemeSettings { get; }

        bool CanEditRow(global::IxdaVan.CommandId command);

        global::IxdaVan.InitiatorMap Initiators { get; }

        int CurrentRow { get; }

        IList<int> VisibleRows { get; }

        IList<int> FilteredRows { get; }

        bool IsEditing { get; set; }

        void FormatCell(int row, global::IxdaVan.CellInfo cell, bool selected);

        int CurrentColumn { get; set; }

        IList<string> RelateNames { get; }

        IList<global::IxdaVan.NamedFlag> Relates { get; }

        void OnRowChanged(int row);

        void AddRelation(global::IxdaVan.NamedFlag relate);

        void RemoveRelation(global::IxdaVan.NamedFlag relate);

        int ActiveRelateIndex { get; set; }

        void CreateModel();

        /// <summary>
        /// column defaults to -1 when only the row is given.
        /// </summary>
        void MoveToRow(int row, int column = -1);

        /// <summary>
        /// No row is passed, so the implementation decides which row receives the value.
        /// </summary>
        void SetCellValue(int column, object value);

        void SetBusy(bool busy);

        /// <summary>
        /// Same shape as ValidateCell: a NotificationLevel result plus a message that must be
        /// assigned on every return path.
        /// </summary>
        global::IxdaVan.NotificationLevel ParseCell(int row, int column, object value, out string message);

        void SelectCell(int row, int column);

        event EventHandler DataChanged;

        event EventHandler CountChanged;

        event global::IxdaVan.SelectionHandler SelectionChanged;

        event global::IxdaVan.ValueChangedHandler ValueChanged;

        event EventHandler RefreshRequested;

        event EventHandler ColumnsChanged;

        event EventHandler CurrentRowChanged;

        event global::IxdaVan.ValidationHandler Validating;

        event global::IxdaVan.ItemCommandHandler ItemCommand;

        event global::IxdaVan.RowActionHandler RowActionRequested;

        event EventHandler BusyChanged;

        event EventHandler RelatesChanged;
    }
}
