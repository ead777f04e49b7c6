/*
 * Describes a domain by name, description, type, id, owner, field type, merge and split policies
 * and value type. MemberOf takes an untyped value and returns a bool for it.
 */
using System;
using Enums = SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtDomainBridge {
        string Description { get; }
        string Name { get; }
        XtDomainType Type { get; }

        int Id { get; }
        string Owner { get; }
        XtFieldType FieldType { get; }
        XtDomainMergePolicy MergePolicy { get; }
        XtDomainSplitPolicy SplitPolicy { get; }
        XtDomainValueType ValueType { get; }

        bool MemberOf(object value);

        object OriginalObject { get; }
    }
}
