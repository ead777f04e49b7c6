/*
 * Declares serializable enumerations for numeric alignment, marker and label placement, polar
 * direction, polygon color targets, relationship cardinality, rounding, symbol substitution,
 * symbol units, texture filtering and time units. Every member takes its zero-based position as
 * its value because none is assigned explicitly, and the first member of each is its default.
 * Members with the esri prefix keep that prefix in the text ToString or XML serialization
 * produces.
 */
namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Media;
    using System.Xml.Serialization;
    using SoldeVik.IxdaVan.Geoprocessing.Base;

    [Serializable]
    internal enum NumericAlignment
    {
        esriAlignRight,
        esriAlignLeft
    }
    [Serializable]
    internal enum PlacementClip
    {
        ClipAtBoundary,
        RemoveIfCenterOutsideBoundary,
        DoNotTouchBoundary,
        DoNotClip
    }

    /// <summary>
    /// Custom is 4 here, one lower than Custom in LineDashEnding.
    /// </summary>
    [Serializable]
    internal enum PlacementEndings
    {
        NoConstraint,
        WithMarkers,
        WithFullGap,
        WithHalfGap,
        Custom
    }

    [Serializable]
    internal enum PlacementGridType
    {
        Fixed,
        Random,
        RandomFixedQuantity
    }

    [Serializable]
    internal enum PlacementOnLineRelativeTo
    {
        LineMiddle,
        LineBeginning,
        LineEnd,
        SegmentMidpoint
    }

    [Serializable]
    internal enum PlacementRandomlyAlongLineRandomization
    {
        Low,
        Medium,
        High
    }
    [Serializable]
    internal enum PointSymbolCalloutScale
    {
        None,
        PropUniform,
        PropNonuniform,
        DifUniform,
        DifNonuniform
    }

    [Serializable]
    internal enum PolarDirection
    {
        Auto,
        Clockwise,
        Counterclockwise
    }

    [Serializable]
    internal enum PolygonSymbolColorTarget
    {
        Fill,
        Outline,
        FillOutline
    }

    [Serializable]
    internal enum RelCardinality
    {
        esriRelCardinalityOneToOne,
        esriRelCardinalityOneToMany,
        esriRelCardinalityManyToMany
    }

    [Serializable]
    internal enum RoundingOption
    {
        esriRoundNumberOfDecimals,
        esriRoundNumberOfSignificantDigits
    }

    [Serializable]
    internal enum SymbolSubstitutionType
    {
        None,
        Color,
        IndividualSubordinate,
        IndividualDominant
    }

    [Serializable]
    internal enum SymbolUnits
    {
        Relative,
        Absolute
    }

    [Serializable]
    internal enum TextureFilter
    {
        Draft,
        Picture,
        Text
    }

    [Serializable]
    internal enum TimeUnits
    {
        /// <summary>
        /// esriTimeUnitsUnknown is 0, so an unset value names no unit. The rest rise by length from
        /// Milliseconds = 1 to Centuries = 10, so comparing values orders units by length only
        /// while this order is kept.
        /// </summary>
        esriTimeUnitsUnknown,
        esriTimeUnitsMilliseconds,
        esriTimeUnitsSeconds,
        esriTimeUnitsMinutes,
        esriTimeUnitsHours,
        esriTimeUnitsDays,
        esriTimeUnitsWeeks,
        esriTimeUnitsMonths,
        esriTimeUnitsYears,
        esriTimeUnitsDecades,
        esriTimeUnitsCenturies
    }
}
