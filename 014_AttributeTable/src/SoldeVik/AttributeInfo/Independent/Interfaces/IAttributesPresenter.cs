/*
 * Contract between the attribute grid and the object that supplies its data. Through it the grid
 * reads and writes cells, columns, selection, sorting, filters, highlights and context menus, and
 * it hears about changes through the events. Implementers also raise PropertyChanged and must be
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AttributeTable;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;

namespace SoldeVik.AttributeInfo.Independent.Interfaces
{
    internal interface IAttributesPresenter :
        INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Connects the grid when attach is true and disconnects it when false.
        /// </summary>
        void AttachGrid(bool attach, AttributeGrid grid);
        IList<ColumnInfo> ColumnInfos { get; }
        IList<SortingOption> SortingOptions { get; set; }
        string GetColumnTitle(ColumnInfo colInfo, bool editMode);
        bool IsReadOnly { get; set; }
        AttributeFlags DataSource { get; }
        SourceType CurrentSourceType { get; }
        bool HasSelection { get; set; }
        int Count { get; }
        int FirstRow { get; }
        IList<int> SelectedRows { get; set; }
        /// <summary>
        /// calculatedColumn defaults to -1 when the caller does not supply it.
        /// </summary>
        object GetCellValue(int columnInDataSource, int rowInDataSource, int calculatedColumn = -1);
        /// <summary>
        /// Returns an EditAction and passes the list to show back through the out parameter.
        /// </summary>
        EditAction GetComboBoxItems(int columnInDataSource, int rowInDataSource, IList<ComboBoxItem> comboboxListDerivedFromColumn, out IList<ComboBoxItem> iList);
        Image GetFeatureImage(int columnInDataSource, int rowInDataSource, int picsize);
        void OnCellMouseDown(int columnInDataSource, int rowInDataSource, Point pnt);
        /// <summary>
        /// Returns a ScaleLevel and passes a table reference back through the out parameter.
        /// </summary>
        ScaleLevel GetCellDisplay(int columnInDataSource, int rowInDataSource, object data, out string tableReference);
        void DeleteRows(ItemSelectedState state);
        ContextMenuStrip GetContextMenu(int columnInDataSource, int rowInDataSource, DataGridViewTextBoxEditingControl dgvEditingControl = null);
        IList<int> VisibleRows { get; }
        IStyleScheme ActiveQuery { get; }
        bool TryApplyFilter(TokenKind kind);
        InitiatorMap CurrentSorting { get; }
        int ColumnCount { get; }
        IList<int> HiddenColumns { get; }
        IList<int> ReadOnlyColumns { get; }
        bool AutoRefresh { get; set; }
        void SetColumnFormat(int columnInDataSource, ItemKind kind, bool apply);
        int CurrentRowIndex { get; set; }
        IList<string> ColumnAliases { get; }
        IList<NamedFlag> Highlights { get; }
        void SelectColumnAliases(int rowInDataSource);
        void AddHighlight(NamedFlag highlight);
        void RemoveHighlight(NamedFlag highlight);
        int SortColumnIndex { get; set; }
        void RefreshAll();
        void ScrollToRow(int rowInDataSource, int columnInDataSource = -1);
        void SetCellValue(int rowInDataSource, object value);
        void SetLoadingState(bool loading);
        /// <summary>
        /// Returns a ScaleLevel and passes the display string back through valueAfterUpdate.
        /// </summary>
        ScaleLevel GetCellDisplayValue(int columnInDataSource, int rowInDataSource, object value, out string valueAfterUpdate);
        void SelectRange(int first, int last);

        /// <summary>
        /// Events for changes to columns, selection, filter, sorting, loading, editing, highlights,
        /// context menu and display.
        /// </summary>
        event EventHandler ColumnsChanged;
        event EventHandler SelectionChanged;
        event ValidationEventHandler FilterApplied;
        event ItemEventHandler SortChanged;
        event EventHandler DataLoaded;
        event EventHandler DataRefreshed;
        event EventHandler EditingStarted;
        event ChangeEventHandler CellEdited;
        event ActionEventHandler HighlightChanged;
        event SelectionEventHandler ContextMenuRequested;
        event EventHandler ShowingModeChanged;
        event EventHandler ColumnOrderChanged;
    }
}
