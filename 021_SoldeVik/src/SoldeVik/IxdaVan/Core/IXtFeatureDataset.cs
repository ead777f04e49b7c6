namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Feature dataset wrapper: a dataset that holds feature classes.
    /// </summary>
    public interface IXtFeatureDataset : IXtDataset
    {
    }
}
