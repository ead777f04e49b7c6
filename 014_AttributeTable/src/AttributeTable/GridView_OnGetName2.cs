using System;
using System.ComponentModel;
using System.Drawing;

namespace AttributeTable
{
    internal delegate void ItemEventHandler(object sender, ChangedFlagEventArgs e);
    internal delegate void ChangeEventHandler(object sender, StateChangedEventArgs e);
    internal delegate void SelectionEventHandler(object sender, LocationEventArgs eventArgs);
    internal delegate void ValidationEventHandler(object sender, ItemEventArgs eventArgs);
    internal delegate void ActionEventHandler(object sender, ColumnChangedEventArgs eventArgs);

    internal interface ISourceProvider
    {
        TableState Source { get; }
    }

    internal enum LoadState
    {
        Idle = 0,
        Busy = 1,
        Done = 2,
    }

    internal interface IDescriptionProvider
    {
        AttributeTableManager Description { get; }
    }

    /// <summary>
    /// Invalid is -1, so every bit is set and HasFlag(Read) or any other flag test is true for it.
    /// Check for Invalid before testing single flags. Read | Write gives 3.
    /// </summary>
    [Flags]
    internal enum AttributeFlags
    {
        Invalid = -1,
        None = 0,
        Read = 1,
        Write = 2,
        Execute = 4,
        Hidden = 8,
    }

    internal enum TokenKind
    {
        Phase0 = 0,
        Phase1 = 1,
        Phase2 = 2,
        Phase3 = 3,
        Phase4 = 4,
        Phase5 = 5,
        Phase6 = 6,
        Phase7 = 7,
        Phase8 = 8,
        Phase9 = 9,
        Phase10 = 10,
        Phase11 = 11,
        Phase12 = 12,
        Phase13 = 13,
        Phase14 = 14,
        Phase15 = 15,
        Phase16 = 16,
        Phase17 = 17,
        Phase18 = 18,
        Phase19 = 19,
    }

    internal interface IStyleScheme
    {
        Color BackColor { get; }
        Color ForeColor { get; }
        Color SelectionColor { get; }
        Color HoverColor { get; }

        Font HeaderFont { get; }
        Font ContentFont { get; }
    }

    /// <summary>
    /// Unset is -1 with all bits set, so flag tests pass on it; compare to Unset first.
    /// </summary>
    [Flags]
    internal enum PropertyFlags
    {
        Unset = -1,
        Clear = 0,
        Visible = 1,
        Enabled = 2,
        Selected = 4,
        Focused = 8,
    }

    internal enum SortDirection
    {
        Ascending = 0,
        Descending = 1,
        Unsorted = 2,
    }

    internal enum EditAction
    {
        Insert = 0,
        Update = 1,
        Delete = 2,
        Move = 3,
        Refresh = 4,
    }

    /// <summary>
    /// default(MessageKind) is Code0, not Unknown, because the zero value is the default.
    /// </summary>
    internal enum MessageKind
    {
        Unknown = -1,
        Code0 = 0,
        Code1 = 1,
        Code2 = 2,
        Code3 = 3,
        Code4 = 4,
        Code5 = 5,
        Code6 = 6,
        Code7 = 7,
        Code8 = 8,
        Code9 = 9,
        Code10 = 10,
        Code11 = 11,
        Code12 = 12,
        Code13 = 13,
        Code14 = 14,
        Code15 = 15,
        Code16 = 16,
        Code17 = 17,
        Code18 = 18,
        Code19 = 19,
        Code20 = 20,
        Code21 = 21,
        Code22 = 22,
        Code23 = 23,
        Code24 = 24,
        Code25 = 25,
        Code26 = 26,
        Code27 = 27,
        Code28 = 28,
        Code29 = 29,
        Code30 = 30,
    }

    internal delegate void RowChangedEventHandler(object sender, RasterCompressionArgs e);

    internal enum ViewState
    {
        Stage0 = 0,
        Stage1 = 1,
        Stage2 = 2,
        Stage3 = 3,
        Stage4 = 4,
        Stage5 = 5,
        Stage6 = 6,
        Stage7 = 7,
    }

    internal enum ItemKind
    {
        Kind0 = 0,
        Kind1 = 1,
        Kind2 = 2,
    }

    /// <summary>
    /// Column index comes before row index, the reverse of CellPosition's field order.
    /// </summary>
    internal delegate void ComboBoxUpdateHandler(System.Collections.Generic.IList<SoldeVik.AttributeInfo.Independent.Entities.ComboBoxItem> comboBoxItems, int columnIndex, int rowIndex, EditAction action);

    /// <summary>
    /// Values skip 2, 4 and 6 to 9; an int cast from those stays unnamed, so check it with
    /// Enum.IsDefined.
    /// </summary>
    internal enum ScaleLevel
    {
        Level0 = 0,
        Level1 = 1,
        Level3 = 3,
        Level5 = 5,
        Level10 = 10,
    }

    internal enum PageAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    internal enum StatusCode
    {
        Slot0 = 0,
        Slot1 = 1,
        Slot2 = 2,
        Slot3 = 3,
        Slot4 = 4,
        Slot5 = 5,
        Slot6 = 6,
        Slot7 = 7,
        Slot8 = 8,
        Slot9 = 9,
    }

    /// <summary>
    /// Value type: a default instance is row 0, column 0, not an empty position, and assigning it
    /// copies both fields.
    /// </summary>
    internal struct CellPosition
    {
        public int Row;
        public int Column;
    }
}
