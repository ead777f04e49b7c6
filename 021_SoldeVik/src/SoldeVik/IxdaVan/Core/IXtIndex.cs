/*
 * Index description: name, fields, ascending and unique flags, and its bridge.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtIndex {
        IXtIndexBridge Bridge { get; }
        IXtFields Fields { get; }
        bool IsAscending { get; }
        bool IsUnique { get; }
        string Name { get; }
    }
}
