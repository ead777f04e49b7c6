/*
 * Extends IXtParameter with a boolean Value that can be read and set.
 */
namespace SoldeVik.IxdaVan.Core
{
    public interface IXtBooleanParameter : IXtParameter
    {
        bool Value { get; set; }
    }
}
