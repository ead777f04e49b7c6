/*
 * Bridge counterpart of IXtTable with the same table operations, using bridge types for its
 * schema, row, cursor, filter, selection and workspace members. It has no TableBridge member;
 * OriginalObject returns the underlying untyped object instead.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtTableBridge
    {
        IXtUIDBridge CLSID { get; }

        IXtUIDBridge EXTCLSID { get; }

        Object Extension { get; }

        IXtPropertySetBridge ExtensionProperties { get; }

        IXtFieldsBridge Fields { get; }

        Boolean HasOID { get; }

        IXtIndexesBridge Indexes { get; }

        String OIDFieldName { get; }

        void AddField(IXtFieldBridge Field);

        void AddIndex(IXtIndexBridge index);

        IXtRowBridge CreateRow();

        IXtRowBufferBridge CreateRowBuffer();

        void DeleteField(IXtFieldBridge Field);

        void DeleteIndex(IXtIndexBridge index);

        void DeleteSearchedRows(IXtQueryFilterBridge queryFilter);

        /// <summary>
        /// FindField and RowCount are declared with lowercase int here and Int32 on IXtTable; the
        /// two are the same type in C#, so implementations and callers line up.
        /// </summary>
        int FindField(String Name);

        IXtRowBridge GetRow(Int32 OID);

        /// <summary>
        /// recycling is declared as bool here and Boolean on IXtTable; these are the same type, so
        /// the signatures match.
        /// </summary>
        IXtCursorBridge GetRows(Object oids, bool recycling);

        IXtCursorBridge Insert(Boolean useBuffering);

        int RowCount(IXtQueryFilterBridge queryFilter);

        IXtCursorBridge Search(IXtQueryFilterBridge queryFilter, bool recycling);

        IXtSelectionSetBridge Select(IXtQueryFilterBridge queryFilter, XtSelectionType selType, XtSelectionOption selOption, IXtWorkspaceBridge selectionContainer);

        IXtCursorBridge Update(IXtQueryFilterBridge queryFilter, bool recycling);

        void UpdateSearchedRows(IXtQueryFilterBridge queryFilter, IXtRowBufferBridge buffer);

        Object OriginalObject { get; }

        IXtWorkspaceBridge Workspace { get; }
    }
}
