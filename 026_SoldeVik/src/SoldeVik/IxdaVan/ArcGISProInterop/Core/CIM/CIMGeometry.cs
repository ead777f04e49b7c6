/*
 * Data-contract classes that mirror CIM symbol, marker-placement and time definitions, so that a
 * DataContract serializer can read and write them by the member names given in each DataMember
 * attribute. Marker placements form one hierarchy: a base with fill and stroke branches, and a
 * further along-line branch under stroke. Strokes hang off CIMSymbolLayer. KnownType lists on each
 * non-sealed base let the serializer accept a derived instance wherever the base type is declared.
 * Beyond plain properties, only two members compute anything: the extremity position list and the
 * PropertySet dictionary view.
 */
using System;
using System.Runtime.Serialization;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    /// <summary>
    /// Root of the marker-placement hierarchy; its KnownType list names every placement class in
    /// this file so that a member declared as CIMMarkerPlacement can be read back as any of them.
    /// It has no explicit contract name, so the class name is used.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CIMMarkerPlacementInsidePolygon))]
    [KnownType(typeof(CIMMarkerPlacementAtRatioPositions))]
    [KnownType(typeof(CIMMarkerPlacementAtExtremities))]
    [KnownType(typeof(CIMMarkerPlacementOnLine))]
    [KnownType(typeof(CIMMarkerStrokePlacement))]
    [KnownType(typeof(CIMMarkerPlacementPolygonCenter))]
    [KnownType(typeof(CIMMarkerPlacementAlongLineVariableSize))]
    [KnownType(typeof(CIMMarkerPlacementAlongLine))]
    [KnownType(typeof(CIMMarkerPlacementOnVertices))]
    [KnownType(typeof(CIMMarkerPlacementAtMeasuredUnits))]
    [KnownType(typeof(CIMMarkerPlacementAlongLineRandomSize))]
    [KnownType(typeof(CIMMarkerFillPlacement))]
    [KnownType(typeof(CIMMarkerPlacementAlongLineSameSize))]
    [DataContract]
    internal class CIMMarkerPlacement
    {
        #region Internal Properties

        /// <summary>
        /// Carried on every placement subtype because it is declared on the root.
        /// </summary>
        [DataMember(Name = "primitiveName")]
        internal string PrimitiveName { get; set; }

        #endregion
    }

    /// <summary>
    /// Adds no members and only groups the two polygon-fill placements; its KnownType list covers
    /// just those two, while the stroke placements are registered on CIMMarkerStrokePlacement.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CIMMarkerPlacementPolygonCenter))]
    [KnownType(typeof(CIMMarkerPlacementInsidePolygon))]
    [DataContract]
    internal class CIMMarkerFillPlacement : CIMMarkerPlacement
    {

    }

    /// <summary>
    /// Grid-style fill placement; step, offset, angle, randomness and seed are stored as given,
    /// with no validation or defaults applied here.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMarkerPlacementInsidePolygon")]
    internal class CIMMarkerPlacementInsidePolygon : CIMMarkerFillPlacement
    {
        #region Internal Properties

        [DataMember(Name = "gridType")]
        internal PlacementGridType GridType { get; set; }

        [DataMember(Name = "gridAngle")]
        internal double GridAngle { get; set; }

        [DataMember(Name = "offsetX")]
        internal double OffsetX { get; set; }

        [DataMember(Name = "offsetY")]
        internal double OffsetY { get; set; }

        [DataMember(Name = "stepX")]
        internal double StepX { get; set; }

        [DataMember(Name = "stepY")]
        internal double StepY { get; set; }

        [DataMember(Name = "randomness")]
        internal double Randomness { get; set; }

        /// <summary>
        /// Stored as a plain int; a value of zero is serialized like any other.
        /// </summary>
        [DataMember(Name = "seed")]
        internal int Seed { get; set; }

        [DataMember(Name = "shiftOddRows")]
        internal bool ShiftOddRows { get; set; }

        [DataMember(Name = "clipping")]
        internal PlacementClip Clipping { get; set; }
        #endregion
    }

    /// <summary>
    /// Fill placement that positions one marker by the chosen TrimMode, with an optional offset and
    /// boundary clipping flag.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMarkerPlacementPolygonCenter")]
    internal class CIMMarkerPlacementPolygonCenter : CIMMarkerFillPlacement
    {
        #region Internal Properties

        [DataMember(Name = "method")]
        internal TrimMode Method { get; set; }

        [DataMember(Name = "offsetX")]
        internal double OffsetX { get; set; }

        [DataMember(Name = "offsetY")]
        internal double OffsetY { get; set; }

        [DataMember(Name = "clipAtBoundary")]
        internal bool ClipAtBoundary { get; set; }
        #endregion
    }

    /// <summary>
    /// Shared base for the three along-line size variants. It lists them as known types so that a
    /// member typed as CIMMarkerPlacementAlongLine can hold any variant.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CIMMarkerPlacementAlongLineVariableSize))]
    [KnownType(typeof(CIMMarkerPlacementAlongLineSameSize))]
    [KnownType(typeof(CIMMarkerPlacementAlongLineRandomSize))]
    [DataContract]
    internal class CIMMarkerPlacementAlongLine : CIMMarkerStrokePlacement
    {
        #region Internal Properties

        /// <summary>
        /// Uses the same PlacementEndings enum as Endings, but it is a separate member in the
        /// serialized form.
        /// </summary>
        [DataMember(Name = "controlPointPlacement")]
        internal PlacementEndings ControlPointPlacement { get; set; }

        [DataMember(Name = "customEndingOffset")]
        internal double CustomEndingOffset { get; set; }

        [DataMember(Name = "endings")]
        internal PlacementEndings Endings { get; set; }

        [DataMember(Name = "offsetAlongLine")]
        internal double OffsetAlongLine { get; set; }

        /// <summary>
        /// Serialized as an array of doubles; null stays null and is not replaced with an empty
        /// template.
        /// </summary>
        [DataMember(Name = "placementTemplate")]
        internal double[] PlacementTemplate { get; set; }
        #endregion
    }

    /// <summary>
    /// Along-line variant that adds a randomization mode and its own seed on top of the inherited
    /// template and endings.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMarkerPlacementAlongLineRandomSize")]
    internal sealed class CIMMarkerPlacementAlongLineRandomSize : CIMMarkerPlacementAlongLine
    {
        #region Internal Properties

        [DataMember(Name = "randomization")]
        internal PlacementRandomlyAlongLineRandomization Randomization { get; set; }

        [DataMember(Name = "seed")]
        internal int Seed { get; set; }

        #endregion
    }

    /// <summary>
    /// Adds nothing to the along-line base, but its distinct contract name keeps the variant
    /// identifiable when serialized.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMarkerPlacementAlongLineSameSize")]
    internal sealed class CIMMarkerPlacementAlongLineSameSize : CIMMarkerPlacementAlongLine
    {

    }

    /// <summary>
    /// Along-line variant whose size settings add a zoom range, a size count, a random offset and a
    /// seed to the inherited members.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMarkerPlacementAlongLineVariableSize")]
    internal sealed class CIMMarkerPlacementAlongLineVariableSize : CIMMarkerPlacementAlongLine
    {
        #region Internal Properties

        [DataMember(Name = "maxRandomOffset")]
        internal double MaxRandomOffset { get; set; }

        [DataMember(Name = "maxZoom")]
        internal double MaxZoom { get; set; }

        [DataMember(Name = "minZoom")]
        internal double MinZoom { get; set; }

        [DataMember(Name = "numberOfSizes")]
        internal int NumberOfSizes { get; set; }

        [DataMember(Name = "seed")]
        internal int Seed { get; set; }

        [DataMember(Name = "variationMethod")]
        internal SizeVariationMethod VariationMethod { get; set; }

        #endregion
    }

    [Serializable]
    [DataContract(Name = "CIMMarkerPlacementAtExtremities")]
    internal sealed class CIMMarkerPlacementAtExtremities : CIMMarkerStrokePlacement
    {
        #region Internal Properties

        [DataMember(Name = "extremityPlacement")]
        internal ExtremityPlacement ExtremityPlacement { get; set; }

        [DataMember(Name = "offsetAlongLine")]
        internal double OffsetAlongLine { get; set; }

        /// <summary>
        /// Computed on each read and excluded from serialization, so only ExtremityPlacement is
        /// stored. For example, Both gives the two entries 0.0 and 1.0, and JustEnd gives 1.0
        /// alone.
        /// </summary>
        [IgnoreDataMember]
        internal double[] PositionArray
        {
            get
            {
                // Each case builds a new array, so a caller may change the returned array without
                // affecting later reads.
                switch (this.ExtremityPlacement)
                {
                    case ExtremityPlacement.Both:
                        return new[] { 0.0, 1.0 };
                    case ExtremityPlacement.None:
                        return new double[0];
                    case ExtremityPlacement.JustBegin:
                        return new[] { 0.0 };
                    case ExtremityPlacement.JustEnd:
                        return new[] { 1.0 };
                }
                // Any enum value that none of the cases match gives an empty array, the same
                // result as None.
                return new double[0];
            }
        }
        #endregion
    }

    /// <summary>
    /// Stroke placement by measured interval; SkipMarkerRate is an int and PlaceAtExtremities a
    /// separate flag, with no checks on either here.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMarkerPlacementAtMeasuredUnits")]
    internal sealed class CIMMarkerPlacementAtMeasuredUnits : CIMMarkerStrokePlacement
    {
        #region Internal Properties

        [DataMember(Name = "interval")]
        internal double Interval { get; set; }

        [DataMember(Name = "skipMarkerRate")]
        internal int SkipMarkerRate { get; set; }

        [DataMember(Name = "placeAtExtremities")]
        internal bool PlaceAtExtremities { get; set; }

        #endregion
    }

    /// <summary>
    /// Unlike the extremity placement, PositionArray here is a serialized member and is taken as
    /// stored rather than derived.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMarkerPlacementAtRatioPositions")]
    internal sealed class CIMMarkerPlacementAtRatioPositions : CIMMarkerStrokePlacement
    {
        #region Internal Properties

        [DataMember(Name = "beginPosition")]
        internal double BeginPosition { get; set; }

        [DataMember(Name = "endPosition")]
        internal double EndPosition { get; set; }

        [DataMember(Name = "flipFirst")]
        internal bool FlipFirst { get; set; }

        [DataMember(Name = "positionArray")]
        internal double[] PositionArray { get; set; }
        #endregion
    }

    [Serializable]
    [DataContract(Name = "CIMMarkerPlacementOnLine")]
    internal sealed class CIMMarkerPlacementOnLine : CIMMarkerStrokePlacement
    {
        #region Internal Properties

        [DataMember(Name = "relativeTo")]
        internal PlacementOnLineRelativeTo RelativeTo { get; set; }

        [DataMember(Name = "startPointOffset")]
        internal double StartPointOffset { get; set; }
        #endregion
    }

    [Serializable]
    [DataContract(Name = "CIMMarkerPlacementOnVertices")]
    internal sealed class CIMMarkerPlacementOnVertices : CIMMarkerStrokePlacement
    {
        #region Internal Properties

        [DataMember(Name = "placeOnControlPoints")]
        internal bool PlaceOnControlPoints { get; set; }

        [DataMember(Name = "placeOnEndPoints")]
        internal bool PlaceOnEndPoints { get; set; }

        [DataMember(Name = "placeOnRegularVertices")]
        internal bool PlaceOnRegularVertices { get; set; }
        #endregion
    }

    /// <summary>
    /// Intermediate base for every line-based placement; its KnownType list names all stroke and
    /// along-line placement classes so any of them can be read back through this declared type.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CIMMarkerPlacementOnVertices))]
    [KnownType(typeof(CIMMarkerPlacementAlongLineSameSize))]
    [KnownType(typeof(CIMMarkerPlacementAlongLineRandomSize))]
    [KnownType(typeof(CIMMarkerPlacementAtExtremities))]
    [KnownType(typeof(CIMMarkerPlacementAlongLineVariableSize))]
    [KnownType(typeof(CIMMarkerPlacementAtRatioPositions))]
    [KnownType(typeof(CIMMarkerPlacementAlongLine))]
    [KnownType(typeof(CIMMarkerPlacementAtMeasuredUnits))]
    [KnownType(typeof(CIMMarkerPlacementOnLine))]
    [DataContract]
    internal class CIMMarkerStrokePlacement : CIMMarkerPlacement
    {
        #region Internal Properties

        /// <summary>
        /// These two members are inherited by every stroke placement, including the along-line
        /// variants.
        /// </summary>
        [DataMember(Name = "angleToLine")]
        internal bool AngleToLine { get; set; }

        [DataMember(Name = "offset")]
        internal double Offset { get; set; }
        #endregion
    }

    /// <summary>
    /// Stroke whose paint comes from a color ramp; GradientSize is paired with GradientSizeUnits,
    /// and Interval is an int, unlike most numeric members here.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMGradientStroke")]
    internal sealed class CIMGradientStroke : CIMStroke
    {
        #region Internal Properties

        [DataMember(Name = "colorRamp")]
        internal CIMColorRamp ColorRamp { get; set; }

        [DataMember(Name = "gradientMethod")]
        internal GradientStrokeMethod GradientMethod { get; set; }

        [DataMember(Name = "gradientSize")]
        internal double GradientSize { get; set; }

        [DataMember(Name = "gradientSizeUnits")]
        internal SymbolUnits GradientSizeUnits { get; set; }

        [DataMember(Name = "gradientType")]
        internal GradientStrokeType GradientType { get; set; }

        [DataMember(Name = "interval")]
        internal int Interval { get; set; }
        #endregion
    }

    /// <summary>
    /// Picture-based stroke; ColorSubstitutions and TintColor are stored alongside the texture
    /// filter and URL.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMPictureStroke")]
    internal sealed class CIMPictureStroke : CIMStroke
    {
        #region Internal Properties

        [DataMember(Name = "colorSubstitutions")]
        internal CIMColorSubstitution[] ColorSubstitutions { get; set; }

        [DataMember(Name = "textureFilter")]
        internal TextureFilter TextureFilter { get; set; }

        [DataMember(Name = "url")]
        internal string URL { get; set; }

        [DataMember(Name = "tintColor")]
        internal CIMColor TintColor { get; set; }

        #endregion
    }

    [Serializable]
    [DataContract(Name = "CIMSolidStroke")]
    internal sealed class CIMSolidStroke : CIMStroke
    {
        #region Internal Properties

        [DataMember(Name = "color")]
        internal CIMColor Color { get; set; }

        #endregion
    }

    /// <summary>
    /// Base for the three stroke kinds, which its KnownType list registers. Cap, join, miter, width
    /// and 3D settings defined here apply to all of them.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CIMSolidStroke))]
    [KnownType(typeof(CIMPictureStroke))]
    [KnownType(typeof(CIMGradientStroke))]
    [DataContract]
    internal class CIMStroke : CIMSymbolLayer
    {
        #region Internal Properties

        [DataMember(Name = "capStyle")]
        internal LineCapStyle CapStyle { get; set; }

        [DataMember(Name = "joinStyle")]
        internal LineJoinStyle JoinStyle { get; set; }

        [DataMember(Name = "miterLimit")]
        internal double MiterLimit { get; set; }

        [DataMember(Name = "width")]
        internal double Width { get; set; }

        [DataMember(Name = "closeCaps3D")]
        internal bool CloseCaps3D { get; set; }

        [DataMember(Name = "lineStyle3D")]
        internal Simple3DLineStyle LineStyle3D { get; set; }

        #endregion
    }

    /// <summary>
    /// Groups the time flags with a reference and an optional custom extent; each is a separate
    /// serialized member.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMTimeDataDefinition")]
    internal sealed class CIMTimeDataDefinition
    {
        #region Internal Properties

        [DataMember(Name = "useTime")]
        internal bool UseTime { get; set; }

        [DataMember(Name = "timeReference")]
        internal CIMTimeReference TimeReference { get; set; }

        [DataMember(Name = "customTimeExtent")]
        internal CIMTimeExtent CustomTimeExtent { get; set; }

        [DataMember(Name = "hasLiveData")]
        internal bool HasLiveData { get; set; }

        [DataMember(Name = "timeExtentCanChange")]
        internal bool TimeExtentCanChange { get; set; }

        #endregion
    }

    [Serializable]
    [DataContract(Name = "CIMTimeDimensionDefinition")]
    internal sealed class CIMTimeDimensionDefinition
    {
        #region Internal Properties

        [DataMember(Name = "timeDimensionName")]
        internal string TimeDimensionName { get; set; }

        [DataMember(Name = "timeDimensionFormat")]
        internal string TimeDimensionFormat { get; set; }

        #endregion
    }

    [Serializable]
    [DataContract(Name = "CIMTimeDisplayDefinition")]
    internal sealed class CIMTimeDisplayDefinition
    {
        #region Internal Properties

        [DataMember(Name = "cumulative")]
        internal bool Cumulative { get; set; }

        [DataMember(Name = "timeInterval")]
        internal double TimeInterval { get; set; }

        [DataMember(Name = "timeIntervalUnits")]
        internal TimeUnits TimeIntervalUnits { get; set; }

        [DataMember(Name = "timeOffset")]
        internal double TimeOffset { get; set; }

        [DataMember(Name = "timeOffsetUnits")]
        internal TimeUnits TimeOffsetUnits { get; set; }

        #endregion
    }

    /// <summary>
    /// Serialized under the contract name TimeExtent rather than the class name. It inherits
    /// TimeReference from TimeValue.
    /// </summary>
    [Serializable]
    [DataContract(Name = "TimeExtent")]
    internal class CIMTimeExtent : TimeValue
    {
        #region Internal Properties

        /// <summary>
        /// Nullable so that a missing start or end stays null rather than becoming zero.
        /// </summary>
        [DataMember(Name = "start")]
        internal long? StartTime { get; set; }

        [DataMember(Name = "end")]
        internal long? EndTime { get; set; }

        [DataMember(Name = "empty")]
        internal bool Empty { get; set; }
        #endregion
    }

    /// <summary>
    /// No explicit contract name, so the class name is used. It inherits TimeReference from
    /// TimeValue.
    /// </summary>
    [Serializable]
    [DataContract]
    internal class CIMTimeInstant : TimeValue
    {
        #region Internal Properties

        [DataMember(Name = "type")]
        internal string Type { get; set; }

        /// <summary>
        /// Reads and writes the member named start, the same member name CIMTimeExtent uses, but
        /// typed as double here.
        /// </summary>
        [DataMember(Name = "start")]
        internal double Time { get; set; }
        #endregion
    }

    /// <summary>
    /// Serialized under the contract name TimeReference; the zone is kept as a string identifier,
    /// with no conversion.
    /// </summary>
    [Serializable]
    [DataContract(Name = "TimeReference")]
    internal class CIMTimeReference
    {
        #region Internal Properties

        [DataMember(Name = "timeZone")]
        internal string TimeZoneNameID { get; set; }

        [DataMember(Name = "respectsDaylightSaving")]
        internal bool RespectsDaylightSavingTime { get; set; }

        [DataMember(Name = "respectsDynamicAdjustmentRules")]
        internal bool RespectsDynamicAdjustmentRules { get; set; }

        #endregion
    }

    /// <summary>
    /// Holds field names and a format string as plain strings; nothing here checks that the fields
    /// exist.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMTimeTableDefinition")]
    internal sealed class CIMTimeTableDefinition
    {
        #region Internal Properties

        [DataMember(Name = "startTimeField")]
        internal string StartTimeField { get; set; }

        [DataMember(Name = "endTimeField")]
        internal string EndTimeField { get; set; }

        [DataMember(Name = "timeValueFormat")]
        internal string TimeValueFormat { get; set; }

        [DataMember(Name = "trackIDField")]
        internal string TrackIDField { get; set; }

        #endregion
    }

    /// <summary>
    /// Base for the extent and instant classes; it supplies their shared TimeReference member.
    /// </summary>
    [Serializable]
    [DataContract(Name = "TimeValue")]
    internal class TimeValue
    {
        [DataMember(Name = "timeReference")]
        internal CIMTimeReference TimeReference { get; set; }
    }

    /// <summary>
    /// Stores name/value pairs as one flat array in which keys and values alternate.
    /// </summary>
    [Serializable]
    [DataContract(Name = "PropertySet")]
    internal sealed class PropertySet
    {
        [DataMember(Name = "propertySetItems")]
        internal object[] PropertySetItems { get; set; }

        /// <summary>
        /// Read-only view built fresh on every access and excluded from serialization; changes to
        /// the returned dictionary are not written back to PropertySetItems.
        /// </summary>
        [IgnoreDataMember]
        internal System.Collections.Generic.IDictionary<string, object> Items
        {
            get
            {
                // A missing item array gives null, not an empty dictionary.
                if (!(this.PropertySetItems != null)) return null;
                var ar = this.PropertySetItems;
                var propertySetSize = ar.Length;
                // A trailing unpaired element is dropped. For example, a length of 5 becomes 4,
                // giving pairs from indices 0/1 and 2/3, and index 4 is ignored.
                if (propertySetSize % 2 == 1)
                    propertySetSize--;
                var dic = new System.Collections.Generic.Dictionary<string, object>();
                for (var index = 0; index < propertySetSize; index += 2)
                {
                    if (index >= propertySetSize) break;
                    // Keys are converted to strings; a repeated key makes Dictionary.Add throw
                    // ArgumentException, so the whole property fails rather than keeping either
                    // value.
                    dic.Add(Convert.ToString(ar[index]), ar[index + 1]);
                }
                return dic;
            }
        }
    }
}
