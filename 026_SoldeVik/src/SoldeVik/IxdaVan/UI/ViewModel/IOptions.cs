/*
 * Reports whether options exist and gets or sets InOptions.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public interface IOptions
    {
        bool HasOptions { get; }
        bool InOptions { get; set; }
    }
}
