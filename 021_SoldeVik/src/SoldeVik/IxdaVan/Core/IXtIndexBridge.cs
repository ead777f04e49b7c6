/*
 * Same index description as IXtIndex, with the underlying index returned untyped.
 */
using System;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtIndexBridge {
        object Index { get; }
        IXtFields Fields { get; }
        bool IsAscending { get; }
        bool IsUnique { get; }
        string Name { get; }
    }
}
