namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// cursor (from a table) to iterate rows (read/write)
    /// </summary>
    public interface IXtCursor
    {
        /// <summary>
        /// the underlying platform-specific cursor bridge this cursor represents
        /// </summary>
        IXtCursorBridge Bridge { get; }
        /// <summary>
        /// a set of fields associated with this cursor
        /// </summary>
        IXtFields Fields { get; }

        /// <summary>
        /// delete the current row of this cursor from the table that it bridges
        /// </summary>
        void DeleteRow();
        /// <summary>
        /// given a field's name, find its index within this cursor's table
        /// </summary>
        int FindField(string name);
        /// <summary>
        /// flush any pending cursor updates/edits to the underlying table
        /// </summary>
        void Flush();
        /// <summary>
        /// using a prepared row buffer, insert a row into the table that this cursor bridges
        /// </summary>
        object InsertRow(IXtRowBuffer buffer);
        /// <summary>
        /// advance this cursor to the next row of the cursor's underlying table
        /// </summary>
        IXtRow NextRow();
        /// <summary>
        /// update the given cursor row
        /// </summary>
        void UpdateRow(IXtRow row);
    }

    /// <summary>
    /// Bridge for a platform-neutral cursor
    /// </summary>
    public interface IXtCursorBridge
    {

        /// <summary>
        /// The native platform cursor object, typed as object so this contract stays
        /// platform-neutral.
        /// </summary>
        object Cursor { get; }
        IXtFields Fields { get; }

        /// <summary>
        /// Members mirror IXtCursor so that the cursor can forward each call to its bridge.
        /// </summary>
        void DeleteRow();
        int FindField(string name);
        void Flush();
        object InsertRow(IXtRowBuffer buffer);
        IXtRow NextRow();
        void UpdateRow(IXtRow row);
    }
}
