/*
 * Describes a marker that draws a picture from a URL. It adds color substitutions, a tint, a
 * texture filter, an X scale and 3D depth and orientation settings to the CIMMarker base.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMPictureMarker")]
    internal sealed class CIMPictureMarker : CIMMarker {
        [DataMember(Name = "colorSubstitutions")]
        internal CIMColorSubstitution[] ColorSubstitutions { get; set; }
        [DataMember(Name = "depth3D")]
        internal double Depth3D { get; set; }
        [DataMember(Name = "invertBackfaceTexture")]
        internal bool InvertBackfaceTexture { get; set; }
        [DataMember(Name = "scaleX")]
        internal double ScaleX { get; set; }
        [DataMember(Name = "textureFilter")]
        internal TextureFilter TextureFilter { get; set; }
        [DataMember(Name = "tintColor")]
        internal CIMColor TintColor { get; set; }
        /// <summary>
        /// Held as a plain string that nothing here parses or checks. An absent key leaves null.
        /// </summary>
        [DataMember(Name = "url")]
        internal string URL { get; set; }
        [DataMember(Name = "verticalOrientation3D")]
        internal bool VerticalOrientation3D { get; set; }
    }
}
