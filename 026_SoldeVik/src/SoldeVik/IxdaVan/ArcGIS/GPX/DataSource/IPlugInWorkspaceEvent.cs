/*
 * Callbacks raised when a workspace dataset is renamed or deleted.
 */
namespace SoldeVik.IxdaVan.ArcGIS.GPX.DataSource
{
    public interface IPlugInWorkspaceEvent
    {
        void OnRename(string oldName, string newName);

        void OnDelete(string dataset);
    }
}
