/*
 * Extension contract with a read-write Enabled flag and a request to refresh its dockable window.
 */
namespace SoldeVik.MultipleLayouts.Extension
{
    public interface IMultipleLayoutsExtension
    {
        bool Enabled { get; set; }
        void UpdateDockableWindow();
    }
}
