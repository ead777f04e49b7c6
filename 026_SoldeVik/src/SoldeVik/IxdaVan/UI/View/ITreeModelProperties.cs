/*
 * Exposes a single ExpandByDefault flag for a tree model.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    public interface ITreeModelProperties
    {
        bool ExpandByDefault { get; }
    }
}
