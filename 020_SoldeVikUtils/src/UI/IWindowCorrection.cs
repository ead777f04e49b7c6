/*
 * Contract exposing a read-only double value, WidthCorrection.
 */
namespace SoldeVik.Utils.UI {
    public interface IWindowCorrection {
        double WidthCorrection {
            get;
        }
    }
}
