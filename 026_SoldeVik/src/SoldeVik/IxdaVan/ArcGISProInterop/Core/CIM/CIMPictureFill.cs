/*
 * Describes a fill layer that draws a picture from a URL, with offsets, rotation, X scale, height,
 * texture filtering, color substitutions and a tint. It is serialized as the CIMPictureFill
 * contract.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMPictureFill")]
    internal sealed class CIMPictureFill : CIMFill {
        [DataMember(Name = "url")]
        internal string URL { get; set; }
        [DataMember(Name = "offsetX")]
        internal double OffsetX { get; set; }
        [DataMember(Name = "offsetY")]
        internal double OffsetY { get; set; }
        [DataMember(Name = "rotation")]
        internal double Rotation { get; set; }
        [DataMember(Name = "scaleX")]
        internal double ScaleX { get; set; }

        [DataMember(Name = "height")]
        internal double Height { get; set; }

        [DataMember(Name = "textureFilter")]
        internal TextureFilter TextureFilter { get; set; }
        /// <summary>
        /// An array of substitution entries kept in stored order. It is null when the key is
        /// absent.
        /// </summary>
        [DataMember(Name = "colorSubstitutions")]
        internal CIMColorSubstitution[] ColorSubstitutions { get; set; }
        /// <summary>
        /// A nested color object that is null when tintColor is absent.
        /// </summary>
        [DataMember(Name = "tintColor")]
        internal CIMColor TintColor { get; set; }
    }
}
