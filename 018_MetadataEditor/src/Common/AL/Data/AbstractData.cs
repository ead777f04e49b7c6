using System;

namespace MetadataEditor.Common.AL.Data {
    /// <summary>
    /// Base of the metadata parts that the panels show and edit (see <see cref="UI.MetadataPanelBase"/>);
    /// serializable, so that <see cref="DataSerializer"/> can keep a panel's default value in a template.
    /// </summary>
    [Serializable()]
    public abstract class AbstractData {
        /// <summary>
        /// Whether the managers write this part's nodes encrypted (their encryption attribute) and found them so when read.
        /// </summary>
        public bool EncryptionNeeded { get; set; }
    }
}
