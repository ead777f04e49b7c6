/*
 * Models a text symbol as a flat data contract under the CIMSymbol base. It covers font identity
 * and effects, glyph and line layout, alignment, offsets, a halo, a shadow, a fill symbol, a
 * callout and 3D settings. It holds no logic: every value round-trips through the serializer under
 * its DataMember key. Members absent from the input keep their type's default, which is 0, false,
 * null or the enum's zero value.
 */
using System;
using System.Runtime.Serialization;
// ReSharper disable InconsistentNaming

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM {
    [Serializable]
    [DataContract(Name = "CIMTextSymbol")]
    internal sealed class CIMTextSymbol : CIMSymbol {

        [DataMember(Name = "angle")]
        internal double Angle { get; set; }
        [DataMember(Name = "angleX")]
        internal double AngleX { get; set; }
        [DataMember(Name = "angleY")]
        internal double AngleY { get; set; }
        [DataMember(Name = "blockProgression")]
        internal BlockProgression BlockProgression { get; set; }
        /// <summary>
        /// A nested object serialized inline. It is null when the key is absent.
        /// </summary>
        [DataMember(Name = "callout")]
        internal CIMCallout Callout { get; set; }
        [DataMember(Name = "compatibilityMode")]
        internal bool CompatibilityMode { get; set; }
        /// <summary>
        /// Stored as a plain string; nothing here checks its format.
        /// </summary>
        [DataMember(Name = "countryISO")]
        internal string CountryISO { get; set; }
        [DataMember(Name = "depth3D")]
        internal double Depth3D { get; set; }
        [DataMember(Name = "drawGlyphsAsGeometry")]
        internal bool DrawGlyphsAsGeometry { get; set; }
        [DataMember(Name = "drawSoftHyphen")]
        internal bool DrawSoftHyphen { get; set; }
        [DataMember(Name = "extrapolateBaselines")]
        internal bool ExtrapolateBaselines { get; set; }
        [DataMember(Name = "flipAngle")]
        internal double FlipAngle { get; set; }
        [DataMember(Name = "fontEffects")]
        internal FontEffects FontEffects { get; set; }
        [DataMember(Name = "fontEncoding")]
        internal FontEncoding FontEncoding { get; set; }
        /// <summary>
        /// Font identity is split over three members: family name, style name and the FontType
        /// enum. All three are separate keys and none is validated here.
        /// </summary>
        [DataMember(Name = "fontFamilyName")]
        internal string FontFamilyName { get; set; }
        [DataMember(Name = "fontStyleName")]
        internal string FontStyleName { get; set; }
        [DataMember(Name = "fontType")]
        internal FontType FontType { get; set; }
        [DataMember(Name = "glyphRotation")]
        internal double GlyphRotation { get; set; }
        /// <summary>
        /// haloSize is a plain double and haloSymbol is a nested polygon symbol. Each key is read
        /// on its own, so one may be present without the other.
        /// </summary>
        [DataMember(Name = "haloSize")]
        internal double HaloSize { get; set; }
        [DataMember(Name = "haloSymbol")]
        internal CIMPolygonSymbol HaloSymbol { get; set; }
        [DataMember(Name = "height")]
        internal double Height { get; set; }
        [DataMember(Name = "hinting")]
        internal GlyphHinting Hinting { get; set; }
        [DataMember(Name = "horizontalAlignment")]
        internal HorizontalAlignment HorizontalAlignment { get; set; }
        /// <summary>
        /// The three indent values are independent doubles. An absent key leaves 0.
        /// </summary>
        [DataMember(Name = "indentAfter")]
        internal double IndentAfter { get; set; }
        [DataMember(Name = "indentBefore")]
        internal double IndentBefore { get; set; }
        [DataMember(Name = "indentFirstLine")]
        internal double IndentFirstLine { get; set; }
        [DataMember(Name = "kerning")]
        internal bool Kerning { get; set; }
        [DataMember(Name = "languageISO")]
        internal string LanguageISO { get; set; }
        [DataMember(Name = "letterSpacing")]
        internal double LetterSpacing { get; set; }
        [DataMember(Name = "letterWidth")]
        internal double LetterWidth { get; set; }
        [DataMember(Name = "ligatures")]
        internal bool Ligatures { get; set; }
        /// <summary>
        /// lineGap and lineGapType are separate keys, so either can arrive without the other.
        /// </summary>
        [DataMember(Name = "lineGap")]
        internal double LineGap { get; set; }
        [DataMember(Name = "lineGapType")]
        internal LineGapType LineGapType { get; set; }
        /// <summary>
        /// offsetX, offsetY and offsetZ repeat the names used on CIMMarker but belong to this class
        /// alone, since CIMTextSymbol derives from CIMSymbol rather than CIMMarker.
        /// </summary>
        [DataMember(Name = "offsetX")]
        internal double OffsetX { get; set; }
        [DataMember(Name = "offsetY")]
        internal double OffsetY { get; set; }
        [DataMember(Name = "offsetZ")]
        internal double OffsetZ { get; set; }
        /// <summary>
        /// The shadow color is a nested color object, while its two offsets are plain doubles. An
        /// absent shadowColor leaves null.
        /// </summary>
        [DataMember(Name = "shadowColor")]
        internal CIMColor ShadowColor { get; set; }
        [DataMember(Name = "shadowOffsetX")]
        internal double ShadowOffsetX { get; set; }
        [DataMember(Name = "shadowOffsetY")]
        internal double ShadowOffsetY { get; set; }
        [DataMember(Name = "smallCaps")]
        internal bool SmallCaps { get; set; }
        [DataMember(Name = "strikethrough")]
        internal bool Strikethrough { get; set; }
        /// <summary>
        /// A nested polygon symbol like haloSymbol, stored under its own key, symbol. It is null
        /// when the key is absent.
        /// </summary>
        [DataMember(Name = "symbol")]
        internal CIMPolygonSymbol Symbol { get; set; }
        /// <summary>
        /// A nested 3D properties object that is null when the key is absent.
        /// </summary>
        [DataMember(Name = "symbol3DProperties")]
        internal CIM3DSymbolProperties Symbol3DProperties { get; set; }
        [DataMember(Name = "textCase")]
        internal TextCase TextCase { get; set; }
        [DataMember(Name = "textDirection")]
        internal TextReadingDirection TextDirection { get; set; }
        [DataMember(Name = "underline")]
        internal bool Underline { get; set; }
        [DataMember(Name = "verticalAlignment")]
        internal VerticalAlignment VerticalAlignment { get; set; }
        [DataMember(Name = "verticalGlyphOrientation")]
        internal VerticalGlyphOrientation VerticalGlyphOrientation { get; set; }
        [DataMember(Name = "wordSpacing")]
        internal double WordSpacing { get; set; }
        /// <summary>
        /// Uses the same BillboardMode enum and key name as CIMMarker, but is declared separately
        /// here.
        /// </summary>
        [DataMember(Name = "billboardMode3D")]
        internal BillboardMode BillboardMode3D { get; set; }
        [DataMember(Name = "overprint")]
        internal bool Overprint { get; set; }

    }
}
