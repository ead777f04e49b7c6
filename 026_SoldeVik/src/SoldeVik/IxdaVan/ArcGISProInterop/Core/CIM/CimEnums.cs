/*
 * Internal serializable enumerations for the CIM model used in Pro interop, covering labels,
 * symbols, renderers, classification, clipping, colours, datasets, directions, caching and fonts.
 * Every enum numbers from zero except ColorSpaceType. Binary serialization stores the numbers, so
 * values matter as much as names.
 */
using System;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    [Serializable]
    internal enum AngleAlignment
    {
        Display = 0,
        Map = 1,
    }

    [Serializable]
    internal enum BalloonCalloutStyle
    {
        Rectangle = 0,
        RoundedRectangle = 1,
        Oval = 2,
    }

    /// <summary>
    /// Values rise from None at 0 to High at 3, so numeric comparisons follow the order of the
    /// names.
    /// </summary>
    [Serializable]
    internal enum BarrierWeight
    {
        None = 0,
        Low = 1,
        Medium = 2,
        High = 3,
    }

    [Serializable]
    internal enum BillboardMode
    {
        None = 0,
        SignPost = 1,
        FaceNearPlane = 2,
    }

    [Serializable]
    internal enum BindVariableType
    {
        String = 0,
        Integer = 1,
        Double = 2,
        Date = 3,
        Geometry = 4,
    }

    [Serializable]
    internal enum BlockProgression
    {
        TTB = 0,
        RTL = 1,
        BTT = 2,
    }

    [Serializable]
    internal enum ClassBreakType
    {
        GraduatedColor = 0,
        GraduatedSymbol = 1,
        UnclassedColor = 2,
    }

    /// <summary>
    /// Numbered 0 to 6 without gaps, and default(ClassificationMethod) is DefinedInterval.
    /// </summary>
    [Serializable]
    internal enum ClassificationMethod
    {
        DefinedInterval = 0,
        EqualInterval = 1,
        GeometricalInterval = 2,
        Manual = 3,
        NaturalBreaks = 4,
        Quantile = 5,
        StandardDeviation = 6,
    }

    [Serializable]
    internal enum ClippingMode
    {
        None = 0,
        MapExtent = 1,
        CustomShape = 2,
        MapSeries = 3,
    }

    [Serializable]
    internal enum ClippingType
    {
        Intersect = 0,
        Subtract = 1,
    }

    /// <summary>
    /// No member is 0 and 6 is skipped, so default(ColorSpaceType) and 6 are both unnamed, and
    /// Enum.IsDefined returns false for them.
    /// </summary>
    [Serializable]
    internal enum ColorSpaceType
    {
        RGB = 1,
        CMYK = 2,
        Gray = 3,
        HSV = 4,
        HLS = 5,
        XYZ = 7,
        LAB = 8,
        Spot = 9,
    }

    /// <summary>
    /// An unset field reads as Field at 0, not Nothing, because Nothing is numbered 3.
    /// </summary>
    [Serializable]
    internal enum DataNormalizationMethod
    {
        Field = 0,
        Log = 1,
        PercentOfTotal = 2,
        Nothing = 3,
    }

    [Serializable]
    internal enum DataSearchMode
    {
        Contains = 0,
        Exact = 1,
    }

    /// <summary>
    /// Members run from 0 to 38 with no gaps, one per dataset kind, keeping their prefixed names.
    /// </summary>
    [Serializable]
    internal enum DatasetType
    {
        esriDTAny = 0,
        esriDTContainer = 1,
        esriDTGeo = 2,
        esriDTFeatureDataset = 3,
        esriDTFeatureClass = 4,
        esriDTPlanarGraph = 5,
        esriDTGeometricNetwork = 6,
        esriDTText = 7,
        esriDTTable = 8,
        esriDTRelationshipClass = 9,
        esriDTRasterDataset = 10,
        esriDTRasterBand = 11,
        esriDTTin = 12,
        esriDTCadDrawing = 13,
        esriDTRasterCatalog = 14,
        esriDTTopology = 15,
        esriDTToolbox = 16,
        esriDTTool = 17,
        esriDTNetworkDataset = 18,
        esriDTTerrain = 19,
        esriDTRepresentationClass = 20,
        esriDTCadastralFabric = 21,
        esriDTSchematicDataset = 22,
        esriDTLocator = 23,
        esriDTMap = 24,
        esriDTLayer = 25,
        esriDTStyle = 26,
        esriDTMosaicDataset = 27,
        esriDTLasDataset = 28,
        esriDTLayout = 29,
        esriDTStandaloneTable = 30,
        esriDTUtilityNetwork = 31,
        esriDTDiagramDataset = 32,
        esriDTDiagramFolder = 33,
        esriDTNetworkDiagram = 34,
        esriDTParcelDataset = 35,
        esriDTStandaloneVideo = 36,
        esriDTReport = 37,
        esriDTBIMFile = 38,
    }

    [Serializable]
    internal enum DirectionFormatOption
    {
        DegreesMinutesSeconds = 0,
        QuadrantBearing = 1,
    }

    /// <summary>
    /// QuadrantBearing is 3 here but 1 in DirectionFormatOption, so converting between the two
    /// enums must go by name, not by cast.
    /// </summary>
    [Serializable]
    internal enum DirectionType
    {
        NorthAzimuth = 0,
        SouthAzimuth = 1,
        Polar = 2,
        QuadrantBearing = 3,
    }

    [Serializable]
    internal enum DirectionUnits
    {
        Radians = 0,
        DecimalDegrees = 1,
        DegreesMinutesSeconds = 2,
        Gradians = 3,
        Gons = 4,
    }

    /// <summary>
    /// An unset field reads as Permanent at 0, while None is 2.
    /// </summary>
    [Serializable]
    internal enum DisplayCacheType
    {
        Permanent = 0,
        InSession = 1,
        None = 2,
        MaxAge = 3,
    }

    [Serializable]
    internal enum DominantSizeAxis
    {
        Z = 0,
        X = 1,
        Y = 2,
    }

    [Serializable]
    internal enum ExpressionReturnType
    {
        Default = 0,
        String = 1,
        Numeric = 2,
    }

    /// <summary>
    /// An unset field reads as Both, while None is 3.
    /// </summary>
    [Serializable]
    internal enum ExtremityPlacement
    {
        Both = 0,
        JustBegin = 1,
        JustEnd = 2,
        None = 3,
    }

    [Serializable]
    internal enum FeatureCacheType
    {
        None = 0,
        Session = 1,
    }

    [Serializable]
    internal enum FeaturesToLabel
    {
        AllVisibleFeatures = 0,
        MostCurrentTrackFeatures = 1,
    }

    [Serializable]
    internal enum FontEffects
    {
        Normal = 0,
        Superscript = 1,
        Subscript = 2,
    }

    [Serializable]
    internal enum FontEncoding
    {
        MSSymbol = 0,
        Unicode = 1,
    }

    [Serializable]
    internal enum FontType
    {
        Unspecified = 0,
        TrueType = 1,
        PSOpenType = 2,
        TTOpenType = 3,
        Type1 = 4,
    }

    [Serializable]
    internal enum FractionOption
    {
        Digits = 0,
        Denominator = 1,
    }

    [Serializable]
    internal enum GeometricEffectOffsetMethod
    {
        Mitered = 0,
        Bevelled = 1,
        Rounded = 2,
        Square = 3,
    }

    [Serializable]
    internal enum GeometricEffectOffsetOption
    {
        Fast = 0,
        Accurate = 1,
    }

    [Serializable]
    internal enum GlyphHinting
    {
        None = 0,
        Default = 1,
        Force = 2,
    }

    [Serializable]
    internal enum GradientFillMethod
    {
        Linear = 0,
        Rectangular = 1,
        Circular = 2,
        Buffered = 3,
    }

    [Serializable]
    internal enum GradientStrokeMethod
    {
        AcrossLine = 0,
        AlongLine = 1,
    }

    [Serializable]
    internal enum GradientStrokeType
    {
        Discrete = 0,
        Continuous = 1,
    }

    /// <summary>
    /// The numbers don't follow left-centre-right order, since Right is 1 and Center is 2.
    /// </summary>
    [Serializable]
    internal enum HorizontalAlignment
    {
        Left = 0,
        Right = 1,
        Center = 2,
        Justify = 3,
    }

    [Serializable]
    internal enum HtmlPopupStyle
    {
        TwoColumnTable = 0,
        RedirectedHTML = 1,
        XSLStyleSheet = 2,
    }
}
