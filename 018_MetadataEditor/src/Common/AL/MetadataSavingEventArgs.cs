using System;

namespace MetadataEditor.Common.AL {
    /// <summary>
    /// Carries the metadata XML of a <see cref="MetadataManagerBase"/> that is being saved.
    /// </summary>
    public class MetadataSavingEventArgs : EventArgs {
        private readonly string _metadata;


        public MetadataSavingEventArgs(string metadata) {
            _metadata = metadata;
        }


        public string Metadata {
            get {
                return _metadata;
            }
        }
    }
}
