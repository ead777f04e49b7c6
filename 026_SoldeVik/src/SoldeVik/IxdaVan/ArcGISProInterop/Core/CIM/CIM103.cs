/*
 * Declares serializable enumerations for text casing, reading direction, vertical alignment and
 * glyph orientation, water body size and wave strength, workspace kinds, 3D line styles and size
 * variation. It also covers standard label weight, rotation, count and placement choices. No
 * member is given an explicit value, so each one's integer is its zero-based position, and the
 * first member is what default(T) or an unset field holds. Member names are the text that ToString
 * and XML serialization produce, so renaming a member changes stored text, while reordering
 * changes stored numbers.
 */
namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using SoldeVik.IxdaVan.Geoprocessing.Base;

    [Serializable]
    internal enum TextCase
    {
        Normal,
        LowerCase,
        Allcaps
    }
    [Serializable]
    internal enum TextReadingDirection
    {
        LTR,
        RTL
    }
    [Serializable]
    internal enum VerticalAlignment
    {
        Top,
        Center,
        Baseline,
        Bottom
    }
    [Serializable]
    internal enum VerticalGlyphOrientation
    {
        Right,
        Upright
    }
    [Serializable]
    internal enum WaterbodySize
    {
        Small,
        Medium,
        Large
    }
    [Serializable]
    internal enum WaveStrength
    {
        Calm,
        Rippled,
        Slight,
        Moderate
    }

    /// <summary>
    /// Values run from SDE = 0 to NoSQL = 22, and adding a member anywhere but the end shifts every
    /// later value. For example, a stored 14 would then no longer mean FeatureService.
    /// </summary>
    [Serializable]
    internal enum WorkspaceFactory
    {
        SDE,
        FileGDB,
        Raster,
        Shapefile,
        OLEDB,
        Access,
        DelimitedTextFile,
        Custom,
        Sql,
        Tin,
        TrackingServer,
        NetCDF,
        LASDataset,
        SqlLite,
        FeatureService,
        ArcInfo,
        Cad,
        Excel,
        WFS,
        StreamService,
        BIMFile,
        InMemoryDB,
        NoSQL
    }

    [Serializable]
    internal enum Simple3DLineStyle
    {
        Tube,
        Strip,
        Wall
    }

    [Serializable]
    internal enum SizeVariationMethod
    {
        Random,
        Increasing,
        Decreasing,
        IncreasingThenDecreasing
    }

    [Serializable]
    internal enum StandardFeatureWeight
    {
        None,
        Low,
        Medium,
        High
    }
    [Serializable]
    internal enum StandardLabelRotationType
    {
        Geographic,
        Arithmetic,
        Radians,
        AV3
    }
    /// <summary>
    /// Unlike StandardFeatureWeight, which starts at None, this type has no None member, so its
    /// default is Low.
    /// </summary>
    [Serializable]
    internal enum StandardLabelWeight
    {
        Low,
        Medium,
        High
    }
    [Serializable]
    internal enum StandardNumLabelsOption
    {
        NoLabelRestrictions,
        OneLabelPerName,
        OneLabelPerShape,
        OneLabelPerPart
    }
    [Serializable]
    internal enum StandardPointPlacementMethod
    {
        AroundPoint,
        OnTopPoint,
        SpecifiedAngles,
        RotationField
    }

    [Serializable]
    internal enum StandardPolygonPlacementMethod
    {
        AlwaysHorizontal,
        AlwaysStraight,
        MixedStrategy
    }
}
