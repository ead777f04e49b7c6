/*
 * Gives callers read access to the IXtFields of an attribute table parameter.
 */
namespace SoldeVik.IxdaVan.Core
{
    public interface IXtAttributeTableParameter
    {
        IXtFields Fields { get; }

    }
}
