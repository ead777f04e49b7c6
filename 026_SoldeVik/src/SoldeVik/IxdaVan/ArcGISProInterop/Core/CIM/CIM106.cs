/*
 * Declares serializable enumerations for table joins, label expression engines, leader lines, line
 * caps, dash endings, line gaps and joins, and map and layer kinds. It also declares a long run of
 * Maplex labeling options such as anchors, offsets, placement methods, stacking and units. No
 * member has an explicit value, so each equals its zero-based position and the first member is the
 * default of its type. None carries [Flags], so ToString and Enum.Parse treat every value as a
 * single named choice. No enum here refers to another.
 */
namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    internal enum JoinType
    {
        /// <summary>
        /// esriLeftOuterJoin is 0, so a JoinType left unset is the outer join, not the inner one.
        /// </summary>
        esriLeftOuterJoin,
        esriLeftInnerJoin
    }

    [Serializable]
    internal enum LabelExpressionEngine
    {
        /// <summary>
        /// VBScript is 0 and Arcade is 3. A cast from any other int still yields a value of this
        /// type, so Enum.IsDefined is needed to reject 4 or -1.
        /// </summary>
        VBScript,
        JScript,
        Python,
        Arcade
    }

    [Serializable]
    internal enum LabelFeatureType
    {
        Point,
        Line,
        Polygon
    }

    [Serializable]
    internal enum LeaderLineStyle
    {
        Base,
        MidPoint,
        ThreePoint,
        FourPoint,
        Underline,
        CircularCW,
        CircularCCW
    }

    [Serializable]
    internal enum LineCapStyle
    {
        Butt,
        Round,
        Square
    }

    /// <summary>
    /// NoConstraint is 0 here and in PlacementEndings, but Custom is 5 here and 4 there, so the two
    /// types cannot be converted by casting the number.
    /// </summary>
    [Serializable]
    internal enum LineDashEnding
    {
        NoConstraint,
        HalfPattern,
        HalfGap,
        FullPattern,
        FullGap,
        Custom
    }

    [Serializable]
    internal enum LineGapType
    {
        ExtraLeading,
        Multiple,
        Exact
    }

    [Serializable]
    internal enum LineJoinStyle
    {
        Bevel,
        Round,
        Miter
    }

    [Serializable]
    internal enum MapLayerType
    {
        Operational,
        BasemapBackground,
        BasemapTopReference,
        MapNotes
    }

    [Serializable]
    internal enum MapType
    {
        Map,
        Scene,
        Basemap,
        NetworkDiagram,
        ContainmentMap
    }

    [Serializable]
    internal enum MaplexAbbreviationType
    {
        Translation,
        Keyword,
        Ending
    }

    [Serializable]
    internal enum MaplexAnchorPointType
    {
        GeometricCenter,
        ErodedCenter,
        Perimeter,
        UnclippedGeometricCenter
    }

    [Serializable]
    internal enum MaplexConnectionType
    {
        MinimizeLabels,
        Unambiguous
    }

    [Serializable]
    internal enum MaplexConstrainOffset
    {
        NoConstraint,
        AboveLine,
        BelowLine,
        LeftOfLine,
        RightOfLine
    }

    [Serializable]
    internal enum MaplexContourAlignmentType
    {
        Uphill,
        Page
    }

    [Serializable]
    internal enum MaplexContourLadderType
    {
        None,
        Straight,
        Curved
    }

    [Serializable]
    internal enum MaplexGraticuleAlignmentType
    {
        Straight,
        StraightNoFlip,
        Curved,
        CurvedNoFlip
    }

    [Serializable]
    internal enum MaplexKeyNumberHorizontalAlignment
    {
        Auto,
        Left,
        Right
    }

    [Serializable]
    internal enum MaplexKeyNumberResetType
    {
        None,
        Maybe,
        Always
    }

    [Serializable]
    internal enum MaplexLabelAnchorPoint
    {
        CenterOfLabel,
        NearestSideOfLabel,
        FurthestSideOfLabel
    }
    [Serializable]
    internal enum MaplexLabelRotationType
    {
        Geographic,
        Arithmetic,
        Radians,
        AV3
    }
    [Serializable]
    internal enum MaplexLineFeatureType
    {
        General,
        Street,
        StreetAddressRange,
        Contour,
        River
    }
    /// <summary>
    /// The four Centered members hold 0 to 3 and the Offset members hold 4 to 7, in the same
    /// Horizontal, Straight, Curved, Perpendicular order. For example, CenteredCurvedOnLine is 2
    /// and OffsetCurvedFromLine is 6.
    /// </summary>
    [Serializable]
    internal enum MaplexLinePlacementMethod
    {
        CenteredHorizontalOnLine,
        CenteredStraightOnLine,
        CenteredCurvedOnLine,
        CenteredPerpendicularOnLine,
        OffsetHorizontalFromLine,
        OffsetStraightFromLine,
        OffsetCurvedFromLine,
        OffsetPerpendicularFromLine
    }

    [Serializable]
    internal enum MaplexMultiPartOption
    {
        OneLabelPerFeature,
        OneLabelPerPart,
        OneLabelPerSegment
    }

    [Serializable]
    internal enum MaplexOffsetAlongLineMethod
    {
        BestPositionAlongLine,
        BeforeStartOfLine,
        AlongLineFromStart,
        AlongLineFromEnd,
        AfterEndOfLine
    }
    /// <summary>
    /// AroundPoint is 0 and CenteredOnPoint is 1. The eight directions then go clockwise from
    /// NorthOfPoint = 2 to NorthWestOfPoint = 9.
    /// </summary>
    [Serializable]
    internal enum MaplexPointPlacementMethod
    {
        AroundPoint,
        CenteredOnPoint,
        NorthOfPoint,
        NorthEastOfPoint,
        EastOfPoint,
        SouthEastOfPoint,
        SouthOfPoint,
        SouthWestOfPoint,
        WestOfPoint,
        NorthWestOfPoint
    }
    [Serializable]
    internal enum MaplexPolygonFeatureType
    {
        General,
        LandParcel,
        River,
        Boundary
    }
    [Serializable]
    internal enum MaplexPolygonPlacementMethod
    {
        HorizontalInPolygon,
        StraightInPolygon,
        CurvedInPolygon,
        HorizontalAroundPolygon,
        RepeatAlongBoundary,
        CurvedAroundPolygon
    }

    /// <summary>
    /// Uses the same three names and values as StandardLabelWeight, Low 0 to High 2, but the two
    /// types are still separate.
    /// </summary>
    [Serializable]
    internal enum MaplexQualityType
    {
        Low,
        Medium,
        High
    }

    [Serializable]
    internal enum MaplexRotationAlignmentType
    {
        Straight,
        Horizontal,
        Perpendicular
    }

    [Serializable]
    internal enum MaplexStackingAlignment
    {
        ChooseBest,
        ConstrainLeftOrRight,
        ConstrainLeft,
        ConstrainRight,
        ConstrainCenter
    }
    [Serializable]
    internal enum MaplexUnit
    {
        Map,
        MM,
        Inch,
        Point,
        Percentage
    }
}
