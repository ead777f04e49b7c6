/*
 * Holds one FeatureDatasets entry with ID, HASH, NAME and WORKSPACE_ID members; the last is read
 * through an attached Workspace2 when one is set.
 */
namespace IxdaVan
{
    /// <summary>
    /// Represents a feature dataset.
    /// </summary>
    [ClassName("FeatureDatasets")]
    internal sealed class FeatureDataset : IRevisioned
    {
        private long _id;
        private string _fullNameHash;
        private string _name;
        /// <summary>
        /// WorkspaceId returns -1 until either a workspace object or a stored id has been assigned.
        /// </summary>
        private long _workspaceID = -1;
        private Workspace2 _workspace;

        public FeatureDataset()
        {
            Id = -1;
        }

        [MemberName("ID")]
        public long Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [MemberName("HASH")]
        public string Hash
        {
            get { return _fullNameHash; }
            set { _fullNameHash = value; }
        }

        [MemberName("NAME")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [MemberName("WORKSPACE_ID")]
        public long WorkspaceId
        {
            // Setting WorkspaceId has no visible effect while Workspace is non-null, because the
            // getter then returns Workspace.WorkspaceId.
            get { if (Workspace == null) return _workspaceID; return Workspace.WorkspaceId; }
            set { _workspaceID = value; }
        }

        public Workspace2 Workspace
        {
            get { return _workspace; }
            set { _workspace = value; }
        }
    }
}
