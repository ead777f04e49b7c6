/*
 * Bridge form of IXtRasterDataset with the same two members.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtRasterDatasetBridge {
        string Path { get; }
        object OriginalObject { get; }
    }
}
