/*
 * Defines the enumerations shared across the assembly: sort modes, filter, selection and geometry
 * flags, status, error, command, state and notification codes. Several types carry [Flags], so
 * their members combine with bitwise OR. Some types give extra names to a value already used by a
 * numbered member; those names compare equal, and ToString on such a value may return any of them.
 */
using System;

namespace IxdaVan
{
    /// <summary>
    /// Default is 0, so an unassigned field of this type reads as Default.
    /// </summary>
    internal enum ContourSortMode
    {
        Default = 0,
        Ascending = 1,
        Descending = 2,
    }

    /// <summary>
    /// Members are distinct powers of two, so Files | Folders is 3 and stays distinguishable; no
    /// member is 0, so default(ObjectFilterFlags) prints as "0".
    /// </summary>
    [Flags]
    public enum ObjectFilterFlags
    {
        Files = 1,
        Folders = 2,
        Datasets = 4,
        Layers = 8,
        Tables = 16,
    }

    public enum SymbolStyle
    {
        Style0 = 0,
        Style1 = 1,
        Style2 = 2,
        Style3 = 3,
        Style4 = 4,
        Style5 = 5,
    }

    public enum ExportFormat
    {
        Format0 = 0,
        Format1 = 1,
        Format2 = 2,
        Format3 = 3,
        Format4 = 4,
        Format5 = 5,
        Format6 = 6,
        Format7 = 7,
        Format8 = 8,
    }

    internal enum TrimMode
    {
        Trim0 = 0,
        Trim1 = 1,
        Trim2 = 2,
    }

    [Flags]
    internal enum ExportOptions2
    {
        Option1 = 1,
        Option2 = 2,
        /// <summary>
        /// Option3 is 3, the same bits as Option1 | Option2, so Main | Additional equals Option3.
        /// </summary>
        Option3 = 3,
        // the names the GPX attribute lists read: the main ones, the additional ones
        Main = Option1,
        Additional = Option2,
    }

    /// <summary>
    /// Nine names share three values: None, ReadWrite and Recording are all 0, so a comparison
    /// cannot tell them apart.
    /// </summary>
    public enum StatusKind
    {
        Status0 = 0,
        Status1 = 1,
        Status2 = 2,
        // the names the statistics properties read: recording, committed, written
        None = Status0,
        ReadWrite = Status0,
        Recording = Status0,
        Commited = Status1,
        ReadOnly = Status1,
        Active = Status1,
        Write = Status2,
        Closed = Status2,
    }

    public enum ReportMode
    {
        Mode0 = 0,
        Mode1 = 1,
    }

    /// <summary>
    /// Numbering starts at 1, so default(ErrorCode) is 0, which has no name.
    /// </summary>
    internal enum ErrorCode
    {
        Error1 = 1,
        Error2 = 2,
        Error3 = 3,
        Error4 = 4,
        Error5 = 5,
        Error6 = 6,
        Error7 = 7,
        Error8 = 8,
        Error9 = 9,
        Error10 = 10,
        Error11 = 11,
        Error12 = 12,
        Error13 = 13,
        Error14 = 14,
        Error15 = 15,
        Error16 = 16,
        Error17 = 17,
        Error18 = 18,
        Error19 = 19,
    }

    /// <summary>
    /// Flag3 is 3, i.e. Flag1 | Flag2, so HasFlag(Flag3) is true only when both bits are set.
    /// </summary>
    [Flags]
    internal enum GeometryFlags
    {
        None = 0,
        Flag1 = 1,
        Flag2 = 2,
        Flag3 = 3,
    }

    /// <summary>
    /// The values are powers of two, but without [Flags], so a combination prints as a number:
    /// Option1 | Option2 gives "3".
    /// </summary>
    internal enum GeometryOptions
    {
        Option1 = 1,
        Option2 = 2,
        Option3 = 4,
        Option4 = 8,
        Option5 = 16,
        Option6 = 32,
        Option7 = 64,
        Option8 = 128,
        Option9 = 256,
    }

    internal enum DataKind
    {
        Kind0 = 0,
        Kind1 = 1,
        Kind2 = 2,
        Kind3 = 3,
        Kind4 = 4,
        Kind5 = 5,
        Kind6 = 6,
        Kind7 = 7,
        Kind8 = 8,
        Kind9 = 9,
        Kind10 = 10,
        Kind11 = 11,
        Kind12 = 12,
        Kind13 = 13,
        Kind14 = 14,
    }

    internal enum FieldKind
    {
        Kind0 = 0,
        Kind1 = 1,
        Kind2 = 2,
        Kind3 = 3,
        Kind4 = 4,
        Kind5 = 5,
        Kind6 = 6,
        Kind7 = 7,
    }

    internal enum SourceKind
    {
        Kind0 = 0,
    }

    internal enum AlignmentMode
    {
        Align0 = 0,
        Align1 = 1,
        Align2 = 2,
        Align3 = 3,
    }

    public enum ViewMode
    {
        View0 = 0,
        View1 = 1,
        View2 = 2,
    }

    /// <summary>
    /// Same bit layout as GeometryOptions and likewise without [Flags], so ToString of a combined
    /// value yields its number, not member names.
    /// </summary>
    internal enum ColumnOptions
    {
        Option1 = 1,
        Option2 = 2,
        Option3 = 4,
        Option4 = 8,
        Option5 = 16,
        Option6 = 32,
        Option7 = 64,
        Option8 = 128,
        Option9 = 256,
    }

    /// <summary>
    /// ReadOnly and Visible are separate bits, but ReadOnly | Visible, which is 3, has no name.
    /// </summary>
    internal enum CellInfo
    {
        None = 0,
        ReadOnly = 1,
        Visible = 2,
    }

    /// <summary>
    /// Invalid is -1, which sets every bit, so Invalid.HasFlag(Select) is true; check for Invalid
    /// by equality before testing individual bits.
    /// </summary>
    [Flags]
    internal enum SelectMode
    {
        Invalid = -1,
        None = 0,
        Select = 1,
        Add = 2,
        Remove = 4,
        Toggle = 8,
    }

    internal enum FieldType2
    {
        Text = 0,
        Image = 1,
        Domain = 2,
        Subtype = 3,
        Button = 4,
        Geometry = 5,
        Raster = 6,
        Blob = 7,
    }

    /// <summary>
    /// Unknown is -1 and sits below State0, so a test such as state &gt;= State0 excludes it.
    /// </summary>
    internal enum ItemState2
    {
        Unknown = -1,
        State0 = 0,
        State1 = 1,
        State2 = 2,
        State3 = 3,
        State4 = 4,
        State5 = 5,
        State6 = 6,
        State7 = 7,
        State8 = 8,
        State9 = 9,
        State10 = 10,
        State11 = 11,
        State12 = 12,
        State13 = 13,
        State14 = 14,
        State15 = 15,
        State16 = 16,
        State17 = 17,
        State18 = 18,
        State19 = 19,
        State20 = 20,
        State21 = 21,
        State22 = 22,
        State23 = 23,
        State24 = 24,
        State25 = 25,
        State26 = 26,
        State27 = 27,
        State28 = 28,
        State29 = 29,
        State30 = 30,
    }

    /// <summary>
    /// All is -1, so every bit is set: (All &amp; Remove) == Remove, and any bit added later is
    /// covered as well.
    /// </summary>
    [Flags]
    internal enum ItemFlags
    {
        All = -1,
        None = 0,
        Select = 1,
        Add = 2,
        Remove = 4,
        Toggle = 8,
    }

    internal enum ViewState
    {
        State0 = 0,
        State1 = 1,
        State2 = 2,
    }

    internal enum ItemKind
    {
        Kind0 = 0,
        Kind1 = 1,
        Kind2 = 2,
        Kind3 = 3,
        Kind4 = 4,
        Kind5 = 5,
        Kind6 = 6,
        Kind7 = 7,
        Kind8 = 8,
        Kind9 = 9,
    }

    internal enum CommandId
    {
        Command0 = 0,
        Command1 = 1,
        Command2 = 2,
        Command3 = 3,
        SelectAll = 4,
        Command5 = 5,
        Command6 = 6,
        Command7 = 7,
        Command8 = 8,
        Command9 = 9,
        Command10 = 10,
        Command11 = 11,
        Command12 = 12,
        Command13 = 13,
        Command14 = 14,
        Command15 = 15,
        Command16 = 16,
        Command17 = 17,
        Command18 = 18,
        Command19 = 19,
        Command20 = 20,
        Command21 = 21,
        Command22 = 22,
        Command23 = 23,
        Command24 = 24,
        Command25 = 25,
        Command26 = 26,
        Command27 = 27,
        Command28 = 28,
        Command29 = 29,
        Command30 = 30,
    }

    internal enum ResultKind
    {
        Result0 = 0,
        Result1 = 1,
        Result2 = 2,
    }

    internal enum RequestKind
    {
        Request0 = 0,
        Request1 = 1,
        Request2 = 2,
    }

    internal enum ResponseKind
    {
        Response0 = 0,
        Response1 = 1,
        Response2 = 2,
    }

    /// <summary>
    /// Action0 is 0 and None is 1, so a default-initialized RowAction is Action0, not None.
    /// </summary>
    internal enum RowAction
    {
        Action0 = 0,
        None = 1,
        Add = 2,
        Action3 = 3,
        Action4 = 4,
    }

    /// <summary>
    /// The values have gaps (1, 3, 5, 10), so Level0 is the default, and an ordering test such as
    /// level &gt;= Warning matches Warning and Error.
    /// </summary>
    internal enum NotificationLevel
    {
        Level0 = 0,
        None = 1,
        Info = 3,
        Warning = 5,
        Error = 10,
    }
}
