/*
 * Exposes an enabled flag, a layout count and a dockable-window update.
 */
namespace SoldeVik.MultipleLayouts.Extension
{
    public interface IMultipleLayoutsExtension
    {
        bool Enabled { get; set; }

        void UpdateDockableWindow();

        int LayoutsCount { get; }
    }
}
