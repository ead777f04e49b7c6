/*
 * String constants naming the Workspaces table and its id, hash, factory class id, path and
 * connection properties columns.
 */
namespace IxdaVan
{
    internal static class WorkspaceColumns
    {
        internal const string WorkspacesTable = "Workspaces";
        internal const string IdColumn = "ID";
        internal const string HashColumn = "HASH";
        internal const string FactoryClsidColumn = "FACTORY_CLSID";
        internal const string PathColumn = "PATH";
        internal const string ConnectionPropertiesColumn = "CONNECTON_PROPERTIES";
    }
}
