/*
 * Holds one dataset entry whose class and properties carry ClassName and MemberName attributes,
 * naming them Datasets and ID, HASH, TYPE, NAME, FEATURE_DATASET_ID and WORKSPACE_ID. The two
 * foreign ids are read through the linked FeatureDataset or Workspace2 object when one is
 * attached, and fall back to the raw stored value otherwise.
 */
using System;

namespace IxdaVan
{
    /// <summary>
    /// Represents a dataset.
    /// </summary>
    [ClassName("Datasets")]
    internal sealed class Dataset2 : IRevisioned
    {
        private long _id;
        private string _fullNameHash;
        private string _name;
        private long? _featureDatasetID;
        private long _workspaceID = -1;
        private int _type;
        private FeatureDataset _featureDataset;
        private Workspace2 _workspace;

        public Dataset2()
        {
            // Starts at -1, the same default the related entry types use for their ids.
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

        [MemberName("TYPE")]
        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [MemberName("NAME")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [MemberName("FEATURE_DATASET_ID")]
        public long? FeatureDatasetId
        {
            // Example: with FeatureDataset set to an entry whose Id is 5, this returns 5 even
            // after the setter stored 9. The setter only changes the fallback used when
            // FeatureDataset is null.
            get { if (FeatureDataset == null) return _featureDatasetID; return FeatureDataset.Id; }
            set { _featureDatasetID = value; }
        }

        public FeatureDataset FeatureDataset
        {
            get { return _featureDataset; }
            set { _featureDataset = value; }
        }

        [MemberName("WORKSPACE_ID")]
        public long WorkspaceId
        {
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
