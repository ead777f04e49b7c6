/*
 * Describes a table: its schema of fields, indexes, class ids and extension; row creation and
 * lookup by object id; cursors for search, insert and update; bulk delete and update by query
 * filter; selection sets; and its workspace. TableBridge and OriginalObject give the lower-level
 * forms.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtTable
    {
        IXtUID CLSID { get; }

        IXtUID EXTCLSID { get; }

        Object Extension { get; }

        IXtPropertySet ExtensionProperties { get; }

        IXtFields Fields { get; }

        Boolean HasOID { get; }

        IXtIndexes Indexes { get; }

        String OIDFieldName { get; }

        Object OriginalObject { get; }

        IXtTableBridge TableBridge { get; }

        void AddField(IXtField Field);

        void AddIndex(IXtIndex index);

        IXtRow CreateRow();

        IXtRowBuffer CreateRowBuffer();

        void DeleteField(IXtField Field);

        void DeleteIndex(IXtIndex index);

        void DeleteSearchedRows(IXtQueryFilter queryFilter);

        Int32 FindField(String name);

        IXtRow GetRow(Int32 OID);

        /// <summary>
        /// The object ids are taken as an untyped Object, so the interface itself does not fix
        /// which collection type callers pass.
        /// </summary>
        IXtCursor GetRows(Object oids, Boolean recycling);

        IXtCursor Insert(Boolean useBuffering);

        Int32 RowCount(IXtQueryFilter queryFilter);

        IXtCursor Search(IXtQueryFilter queryFilter, Boolean recycling);

        IXtSelectionSet Select(IXtQueryFilter queryFilter, XtSelectionType selType, XtSelectionOption selOption, IXtWorkspace selectionContainer);

        IXtCursor Update(IXtQueryFilter queryFilter, Boolean recycling);

        void UpdateSearchedRows(IXtQueryFilter queryFilter, IXtRowBuffer buffer);

        IXtWorkspace Workspace { get; }
    }
}
