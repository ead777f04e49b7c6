using System;

namespace MetadataEditor.Common.AL.Data {
    /// <summary>
    /// Base of the metadata parts that the panels show and edit (see <see cref="UI.MetadataPanelBase"/>);
    /// serializable, so that <see cref="DataSerializer"/> can keep a panel's default value in a template.
    /// </summary>
    [Serializable()]
    public abstract class AbstractData {
        public bool EncryptionNeeded { get; set; }
    }
}
