/*
 * Enumerations shared by the attribute table code for grid actions, column change flags, column
 * property names, selection states, search directions and source kinds. Two mode enums carry fixed
 * GUIDs and are COM-visible, so they can cross into COM configuration interfaces.
 */
using System;
using System.Runtime.InteropServices;

namespace SoldeVik.AttributeInfo.Independent.Enums
{
    internal enum ActionType
    {
        UpdatingFull = 0,
        ChangeSelectedRows = 1,
        ChangeShowingMode = 2,
        DeleteRows = 3,
        ChangeColumnOrder = 4,
        ContextMenuPaste = 5,
    }

    /// <summary>
    /// Bit flags, so changes combine with |; for example, VisibleChanged | AliasChanged is 12.
    /// NothingImportant is 0 and sets no bit, so test it with equality, because
    /// HasFlag(NothingImportant) is true for every value.
    /// </summary>
    [Flags]
    internal enum ColumnChanges
    {
        NothingImportant = 0,
        NeedFullRefresh = 1,
        DataTypeChanged = 2,
        VisibleChanged = 4,
        AliasChanged = 8,
        NumericFormatChanged = 16,
        MaxLengthChanged = 32,
        EsriTypeOnlyChanged = 64,
        ComboListChanged = 128,
        ReadOnlyChanged = 256,
        StaticShowedValueChanged = 512,
        HighlightedChanged = 1024,
    }

    public enum ColumnInfoPropertyNames
    {
        FieldAlias = 0,
        IndexDisplayed = 1,
        IsEditable = 2,
        IsNullable = 3,
        Visible = 4,
        Highlighted = 5,
        ComboBoxItemList = 6,
        Readonly = 7,
    }

    [ComVisible(true)]
    [Guid("C4B4BDF5-B32A-44A0-9F15-88E46C7A5093")]
    public enum DrawFeatureImageModeStub
    {
        NoPreview = 0,
        ColoredSymbol = 1,
        ShapePicture = 2,
    }

    internal enum Initiator
    {
        None = 0,
        AttributeGrid = 1,
        ArcMap = 2,
    }

    internal enum ItemSelectedState
    {
        None = 0,
        Selected = 1,
        Highlighted = 2,
    }

    [Guid("9AA8F94C-0E0F-4872-8AA5-AB573FCEB2D5")]
    [ComVisible(true)]
    public enum OpenAttributeTableModeStub
    {
        /// <summary>
        /// Unknown is -1, outside the 0 to 4 range that the named modes use.
        /// </summary>
        Unknown = -1,
        ArcMapAttributeTable = 0,
        StandaloneWindow = 1,
        StandaloneDockableWindow = 2,
        LastUsedWindow = 3,
        LastUsedDockableWindow = 4,
    }

    public enum SearchDirection
    {
        Down = 0,
        Up = 1,
        All = 2,
    }

    /// <summary>
    /// Flags, so one source can carry several kinds at once; for example, Layer | FeatureLayer is
    /// 5. Unknown is the empty set.
    /// </summary>
    [Flags]
    public enum SourceType
    {
        Unknown = 0,
        Layer = 1,
        StandaloneTable = 2,
        FeatureLayer = 4,
        GeoFeatureLayer = 8,
    }
}
