/*
 * Marker attribute with no data, allowed on classes only.
 */
using System;

namespace MetadataEditor.Common {
    [Serializable()]
    [AttributeUsage(AttributeTargets.Class)]
    public class MetadataManagerAttribute : Attribute {
        public MetadataManagerAttribute() {
        }
    }
}
