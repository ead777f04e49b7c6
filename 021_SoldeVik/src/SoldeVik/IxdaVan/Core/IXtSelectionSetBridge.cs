/*
 * Bridge-level counterpart of IXtSelectionSet with the same operations, taking and returning
 * bridge types; OriginalObject returns an untyped object in place of the Bridge property.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtSelectionSetBridge
    {
        Object OriginalObject { get; }

        Int32 Count { get; }

        IXtTableBridge Target { get; }

        void Add(Int32 OID);

        void AddList(Int32 count, Int32[] OIDList);

        IXtSelectionSetBridge Combine(IXtSelectionSetBridge otherSet, XtSetOperation setOp);

        void MakePermanent();

        void Refresh();

        /// <summary>
        /// The count parameter is named Count here but count in AddList; positional callers are
        /// unaffected, but named-argument callers must match each spelling.
        /// </summary>
        void RemoveList(Int32 Count, Int32[] OIDList);

        IXtCursorBridge Search(IXtQueryFilterBridge queryFilter, bool recycling);

        IXtSelectionSetBridge Select(IXtQueryFilterBridge queryFilter, XtSelectionType selType, XtSelectionOption selOption, IXtWorkspaceBridge selectionContainer);
    }
}
