/*
 * Exposes a single method that reports availability as a bool.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public interface IAvailabilityChecker
    {
        bool CheckAvailability();
    }
}
