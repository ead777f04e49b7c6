/*
 * Contract whose GetMinWidth method returns a minimum width as a double.
 */
namespace SoldeVik.Utils.UI
{
    public interface IWindowMinSize
    {
        double GetMinWidth();
    }
}
