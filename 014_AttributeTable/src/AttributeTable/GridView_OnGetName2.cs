/*
 * Declares the shared vocabulary of the attribute table: event handler delegates, two interfaces
 * that each expose one read-only property, a style interface of colors and fonts, numbered enums
 * for commands, states and status codes, and a row and column pair. The file holds no logic and no
 * state. Its types only tie together the code that raises, handles and stores these values, so the
 * numeric values set here are what that code compares and passes around.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace AttributeTable
{
    /// <summary>
    /// Each delegate fixes the exact event-args type its handlers receive, so a handler written for
    /// one of these delegates cannot be attached to another.
    /// </summary>
    internal delegate void ItemEventHandler(object sender, ChangedFlagEventArgs e);
    internal delegate void ChangeEventHandler(object sender, StateChangedEventArgs e);
    internal delegate void SelectionEventHandler(object sender, LocationEventArgs eventArgs);
    internal delegate void ValidationEventHandler(object sender, ItemEventArgs eventArgs);
    internal delegate void ActionEventHandler(object sender, ColumnChangedEventArgs eventArgs);

    /// <summary>
    /// Only a getter is declared, so consumers can read Source through this interface but never
    /// replace it.
    /// </summary>
    internal interface ISourceProvider
    {
        TableState Source { get; }
    }

    /// <summary>
    /// The explicit values keep each member's number fixed if members are reordered or added, which
    /// matters wherever these values are cast to or from int.
    /// </summary>
    internal enum LoadState
    {
        Find = 0,
        ReplaceAll = 1,
        Replace = 2,
    }

    internal interface IDescriptionProvider
    {
        AttributeTableManager Description { get; }
    }

    /// <summary>
    /// Undefined is -1, so every bit is set and every deny flag test is true for it.
    /// Check for Undefined before testing single flags.
    /// </summary>
    [Flags]
    internal enum AttributeFlags
    {
        Undefined = -1,
        None = 0,
        /// <summary>
        /// The deny and hidden members are single bits and can be combined. For example,
        /// DenyAddRows | Hidden is 1 + 8 = 9, and 9 &amp; DenyDeleteRows is 0.
        /// </summary>
        DenyAddRows = 1,
        DenyDeleteRows = 2,
        DenyResizeColumns = 4,
        Hidden = 8,
    }

    internal enum TokenKind
    {
        /// <summary>
        /// The values run from 0 to 36 with no gaps, so a new member placed in the middle would
        /// shift nothing only if it is given a fresh number at the end.
        /// </summary>
        FindReplace = 0,
        QueryAttributes = 1,
        SortColumns = 2,
        SwitchSelection = 3,
        SelectAll = 4,
        ZoomToSelected = 5,
        ZoomToAll = 6,
        UnselectHighlighted = 7,
        ToggleHighlighted = 8,
        AddField = 9,
        Join = 10,
        Relate = 11,
        CreateGraph = 12,
        AddTableToLayout = 13,
        TableOptions = 14,
        Reports = 15,
        Print = 16,
        Appearance = 17,
        Export = 18,
        CalculateNulls = 19,
        ZoomTo = 20,
        PanTo = 21,
        Flash = 22,
        SyncSelection = 23,
        FieldProperties = 24,
        EditAliases = 25,
        EditHighlights = 26,
        LoadSettings = 27,
        SaveSettings = 28,
        Statistics = 29,
        ExportText = 30,
        ExportExcel = 31,
        ExportDbf = 32,
        Options = 33,
        Calculate = 34,
        InvertSelection = 35,
        Identify = 36,
    }

    /// <summary>
    /// All members are getters, so the scheme's colors and fonts are read from an implementer and
    /// cannot be swapped through this interface.
    /// </summary>
    internal interface IStyleScheme
    {
        Color BackColor { get; }
        Color ForeColor { get; }
        Color SelectionColor { get; }
        Color HoverColor { get; }

        Font HeaderFont { get; }
        Font ContentFont { get; }
    }

    [Flags]
    internal enum PropertyFlags
    {
        /// <summary>
        /// Like Undefined in AttributeFlags, Unset is -1 with every bit set. Unset &amp; Visible is
        /// therefore nonzero, so compare against Unset before testing single flags.
        /// </summary>
        Unset = -1,
        Clear = 0,
        Visible = 1,
        Enabled = 2,
        Selected = 4,
        Focused = 8,
    }

    internal enum SortDirection
    {
        Removed = 0,
        Added = 1,
        Changed = 2,
        Modified = 3,
    }

    internal enum EditAction
    {
        None = 0,
        Keep = 1,
        Assign = 2,
        Clear = 3,
        Replace = 4,
        Ready = 5,
        Failed = 6,
        Create = 7,
        Update = 8,
    }

    internal enum MessageKind
    {
        CellCut = 0,
        CellCopy = 1,
        CellPaste = 2,
        CellDelete = 3,
        CellEdit = 4,
        SortAscending = 5,
        SortDescending = 6,
        AdvancedSorting = 7,
        ResetSorting = 8,
        Summarize = 9,
        Statistics = 10,
        CalculateField = 11,
        HideColumn = 12,
        FreezeColumn = 13,
        DeleteField = 14,
        DeleteFields = 15,
        FieldProperties = 16,
        ZoomToRow = 17,
        PanToRow = 18,
        FlashRow = 19,
        IdentifyRow = 20,
        ToggleShowSelected = 21,
        RowInfo = 22,
        ZoomToSelectedRows = 23,
        ClearSelection = 24,
        CopySelectedRows = 25,
        DeleteSelectedRows = 26,
        ZoomToHighlighted = 27,
        SelectHighlighted = 28,
        UnselectHighlighted = 29,
        DeleteHighlighted = 30,
    }

    internal delegate void RowChangedEventHandler(object sender, RasterCompressionArgs e);

    internal enum ViewState
    {
        Text = 0,
        /// <summary>
        /// Several names share one value here: Custom equals Text (0), and PushButton equals
        /// InputLikePopup and Raster (6). A switch cannot list two names with the same value as
        /// separate cases, and ToString gives only one name for a shared value.
        /// </summary>
        Custom = Text,
        Image = 1,
        None = Image,
        Domain = 2,
        ComboBox = Domain,
        Subtype = 3,
        DynamicComboBox = Subtype,
        Images = Subtype,
        Button = 4,
        InputLikePopupImage = 5,
        Formatted = InputLikePopupImage,
        Raster = 6,
        InputLikePopup = Raster,
        PushButton = Raster,
        InputLikePopupReadOnly = 7,
        FormattedNumber = InputLikePopupReadOnly,
    }

    internal enum ItemKind
    {
        ReadOnly = 0,
        Visible = 1,
        Kind2 = 2,
    }

    /// <summary>
    /// The column index comes before the row index, the reverse of the field order in CellPosition,
    /// so positional arguments must follow this order.
    /// </summary>
    internal delegate void ComboBoxUpdateHandler(System.Collections.Generic.IList<SoldeVik.AttributeInfo.Independent.Entities.ComboBoxItem> comboBoxItems, int columnIndex, int rowIndex, EditAction action);

    internal enum ScaleLevel
    {
        Default = 0,
        FormatError = 1,
        Invalid = 2,
        Valid = 3,
        Error = 4,
        Warning = 5,
    }

    internal enum PageAlignment
    {
        None = 0,
        Joined = 1,
        Related = 2,
        Changed = 3,
        Empty = 4,
    }

    internal enum StatusCode
    {
        None = 0,
        NotFound = 1,
        SearchCompleted = 2,
        Found = 3,
        WrappedToBottom = 4,
        WrappedToTop = 5,
        Replaced = 6,
        ReplaceCompleted = 7,
        NotEditing = 8,
        ReplaceFailed = 9,
        Error = 10,
        Success = 11,
        Unchanged = 12,
        Warning = 13,
        ReadOnly = 14,
        Locked = 15,
        Invalid = 16,
        Truncated = 17,
    }

    /// <summary>
    /// A mutable struct is copied on assignment. Changing the fields of a copy, such as one read
    /// from a property, leaves the stored value unchanged, and a default instance is row 0, column
    /// 0.
    /// </summary>
    internal struct CellPosition
    {
        public int Row;
        public int Column;
    }
}
