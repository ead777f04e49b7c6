/*
 * Describes a marker taken from one character of a font. It is serialized as the
 * CIMCharacterMarker contract and adds to the members CIMMarker already carries, such as size,
 * rotation and offsets.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMCharacterMarker")]
    internal sealed class CIMCharacterMarker : CIMMarker {
        /// <summary>
        /// Stored as a plain int with no range check here. An absent key leaves 0.
        /// </summary>
        [DataMember(Name = "characterIndex")]
        internal int CharacterIndex { get; set; }
        [DataMember(Name = "depth3D")]
        internal double Depth3D { get; set; }
        [DataMember(Name = "fontFamilyName")]
        internal string FontFamilyName { get; set; }
        [DataMember(Name = "fontStyleName")]
        internal string FontStyleName { get; set; }
        [DataMember(Name = "fontType")]
        internal FontType FontType { get; set; }
        [DataMember(Name = "scaleX")]
        internal double ScaleX { get; set; }
        /// <summary>
        /// A nested polygon symbol serialized inline under the symbol key. It is null when the key
        /// is absent.
        /// </summary>
        [DataMember(Name = "symbol")]
        internal CIMPolygonSymbol Symbol { get; set; }
        [DataMember(Name = "verticalOrientation3D")]
        internal bool VerticalOrientation3D { get; set; }
        [DataMember(Name = "scaleSymbolsProportionally")]
        internal bool ScaleSymbolsProportionally { get; set; }
        [DataMember(Name = "respectFrame")]
        internal bool RespectFrame { get; set; }

    }
}
