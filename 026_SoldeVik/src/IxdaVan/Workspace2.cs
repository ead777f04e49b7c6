/*
 * Holds one Workspaces entry: its id, hash, factory CLSID string, path and connection properties,
 * each stored as a plain value under the member name given in its attribute. Dataset2 and
 * FeatureDataset take their WORKSPACE_ID from the WorkspaceId of an attached instance.
 */
namespace IxdaVan
{
    /// <summary>
    /// Represents a geodatabase workspace.
    /// </summary>
    [ClassName("Workspaces")]
    internal sealed class Workspace2 : IRevisioned
    {
        private long _id;
        private string _pathHash;
        private string _factoryClsidString;
        private string _path;
        private string _connectionProperties;

        public Workspace2()
        {
            // Starts at -1, which Dataset2 and FeatureDataset then report as their WorkspaceId
            // while this instance is attached.
            WorkspaceId = -1;
        }

        [MemberName("ID")]
        public long WorkspaceId
        {
            get { return _id; }
            set { _id = value; }
        }

        [MemberName("HASH")]
        public string Hash
        {
            get { return _pathHash; }
            set { _pathHash = value; }
        }

        [MemberName("FACTORY_CLSID")]
        public string FactoryClsid
        {
            get { return _factoryClsidString; }
            set { _factoryClsidString = value; }
        }

        [MemberName("PATH")]
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        [MemberName("CONNECTON_PROPERTIES")]
        public string ConnectionProperties
        {
            get { return _connectionProperties; }
            set { _connectionProperties = value; }
        }
    }
}
