/*
 * Describes a set of selected object ids on a target table, with its lower-level form reachable
 * through Bridge. Ids are added or removed, sets are combined or narrowed into new sets, and
 * Search reads the matching rows.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtSelectionSet
    {
        IXtSelectionSetBridge Bridge { get; }

        Int32 Count { get; }

        IXtTable Target { get; }

        void Add(Int32 OID);

        void AddList(Int32 count, Int32[] OIDList);

        IXtSelectionSet Combine(IXtSelectionSet otherSet, XtSetOperation setOp);

        void MakePermanent();

        void Refresh();

        void RemoveList(Int32 count, Int32[] OIDList);

        IXtCursor Search(IXtQueryFilter queryFilter, bool recycling);

        IXtSelectionSet Select(IXtQueryFilter queryFilter, XtSelectionType selType, XtSelectionOption selOption, IXtWorkspace selectionContainer);
    }
}
