using System;

namespace MetadataEditor.Common {
    /// <summary>
    /// Thrown when the assembly of a metadata standard cannot be loaded; the message is its file name.
    /// </summary>
    [Serializable()]
    public class InvalidAssemblyException : Exception {
        public InvalidAssemblyException(string assemblyFile)
            : base(assemblyFile) {
        }
    }
}
