/*
 * Declares data-contract types that carry label placement settings for two engines, Maplex and
 * Standard, keyed by fixed serialized member names so a data-contract serializer can read and
 * write them. The two top-level classes extend CIMLabelPlacementProperties and hold scalar
 * settings, enums and CIMExpressionInfo from elsewhere, plus the nested settings objects declared
 * here. None of the types has logic: the serializer fills each property by matching its DataMember
 * Name to a key, and other code reads the properties. Only the Name strings define the wire form,
 * so renaming a C# property leaves serialized data unchanged, while editing a Name string stops
 * existing data from mapping onto that property. No member sets Order, so a data-contract
 * serializer writes base-class members first and then each class's own members alphabetically by
 * Name, whatever order they are declared in.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    /// <summary>
    /// Holds the Maplex engine's settings on top of the members inherited from
    /// CIMLabelPlacementProperties. Data-contract deserialization does not run constructors or
    /// property initializers, so any key missing from the input leaves its property at the type
    /// default: false for bools, zero for numbers and enums, null for strings and nested objects.
    /// Callers that read nested objects such as LabelStackingProperties or RotationProperties must
    /// therefore allow for null.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMaplexLabelPlacementProperties")]
    internal sealed class CIMMaplexLabelPlacementProperties : CIMLabelPlacementProperties
    {
        /// <summary>
        /// The bool members from here through CanTruncateLabel are independent flags with no checks
        /// between them. Setting one does not change any other property, so combinations the engine
        /// may reject can still be stored and round-tripped.
        /// </summary>
        [DataMember(Name = "alignLabelToLineDirection")]
        internal bool AlignLabelToLineDirection { get; set; }

        [DataMember(Name = "allowAsymmetricOverrun")]
        internal bool AllowAsymmetricOverrun { get; set; }

        [DataMember(Name = "allowStraddleStacking")]
        internal bool AllowStraddleStacking { get; set; }

        [DataMember(Name = "avoidPolygonHoles")]
        internal bool AvoidPolygonHoles { get; set; }

        [DataMember(Name = "backgroundLabel")]
        internal bool BackgroundLabel { get; set; }

        [DataMember(Name = "boundaryLabelingAllowHoles")]
        internal bool BoundaryLabelingAllowHoles { get; set; }

        [DataMember(Name = "boundaryLabelingAllowSingleSided")]
        internal bool BoundaryLabelingAllowSingleSided { get; set; }

        [DataMember(Name = "boundaryLabelingSingleSidedOnLine")]
        internal bool BoundaryLabelingSingleSidedOnLine { get; set; }

        [DataMember(Name = "canAbbreviateLabel")]
        internal bool CanAbbreviateLabel { get; set; }

        [DataMember(Name = "canFlipStackedStreetLabel")]
        internal bool CanFlipStackedStreetLabel { get; set; }

        [DataMember(Name = "canKeyNumberLabel")]
        internal bool CanKeyNumberLabel { get; set; }

        [DataMember(Name = "canOverrunFeature")]
        internal bool CanOverrunFeature { get; set; }

        [DataMember(Name = "canPlaceLabelOnTopOfFeature")]
        internal bool CanPlaceLabelOnTopOfFeature { get; set; }

        [DataMember(Name = "canPlaceLabelOutsidePolygon")]
        internal bool CanPlaceLabelOutsidePolygon { get; set; }

        [DataMember(Name = "canReduceFontSize")]
        internal bool CanReduceFontSize { get; set; }

        [DataMember(Name = "canReduceLeading")]
        internal bool CanReduceLeading { get; set; }

        [DataMember(Name = "canRemoveOverlappingLabel")]
        internal bool CanRemoveOverlappingLabel { get; set; }

        [DataMember(Name = "canShiftPointLabel")]
        internal bool CanShiftPointLabel { get; set; }

        [DataMember(Name = "canStackLabel")]
        internal bool CanStackLabel { get; set; }

        [DataMember(Name = "canTruncateLabel")]
        internal bool CanTruncateLabel { get; set; }

        /// <summary>
        /// The enum-typed members serialize through their own data contracts. A missing key yields
        /// the zero value, which may not be a named member of the enum.
        /// </summary>
        [DataMember(Name = "connectionType")]
        internal MaplexConnectionType ConnectionType { get; set; }

        [DataMember(Name = "constrainOffset")]
        internal MaplexConstrainOffset ConstrainOffset { get; set; }

        [DataMember(Name = "contourAlignmentType")]
        internal MaplexContourAlignmentType ContourAlignmentType { get; set; }

        [DataMember(Name = "contourLadderType")]
        internal MaplexContourLadderType ContourLadderType { get; set; }

        /// <summary>
        /// Declared as int rather than double, so fractional values in incoming data cannot be held
        /// here.
        /// </summary>
        [DataMember(Name = "contourMaximumAngle")]
        internal int ContourMaximumAngle { get; set; }

        /// <summary>
        /// Stored as given. An empty string and a null, which is what an absent key produces, are
        /// distinct states that this class never normalizes.
        /// </summary>
        [DataMember(Name = "dictionaryName")]
        internal string DictionaryName { get; set; }

        [DataMember(Name = "enableConnection")]
        internal bool EnableConnection { get; set; }

        [DataMember(Name = "enablePointPlacementPriorities")]
        internal bool EnablePointPlacementPriorities { get; set; }

        [DataMember(Name = "enablePolygonFixedPosition")]
        internal bool EnablePolygonFixedPosition { get; set; }

        [DataMember(Name = "enableSecondaryOffset")]
        internal bool EnableSecondaryOffset { get; set; }

        [DataMember(Name = "featureWeight")]
        internal int FeatureWeight { get; set; }

        /// <summary>
        /// The four font reduction members form two limit/step pairs, one for height and one for
        /// width. Nothing here checks that a step is positive or that it fits within its limit;
        /// that falls to the reader of the values.
        /// </summary>
        [DataMember(Name = "fontHeightReductionLimit")]
        internal double FontHeightReductionLimit { get; set; }

        [DataMember(Name = "fontHeightReductionStep")]
        internal double FontHeightReductionStep { get; set; }

        [DataMember(Name = "fontWidthReductionLimit")]
        internal double FontWidthReductionLimit { get; set; }

        [DataMember(Name = "fontWidthReductionStep")]
        internal double FontWidthReductionStep { get; set; }

        [DataMember(Name = "graticuleAlignment")]
        internal bool GraticuleAlignment { get; set; }

        [DataMember(Name = "graticuleAlignmentType")]
        internal MaplexGraticuleAlignmentType GraticuleAlignmentType { get; set; }

        [DataMember(Name = "isLabelBufferHardConstraint")]
        internal bool IsLabelBufferHardConstraint { get; set; }

        [DataMember(Name = "isMinimumSizeBasedOnArea")]
        internal bool IsMinimumSizeBasedOnArea { get; set; }

        [DataMember(Name = "isOffsetFromFeatureGeometry")]
        internal bool IsOffsetFromFeatureGeometry { get; set; }

        /// <summary>
        /// Free-text group name with no validation. It is only meaningful alongside
        /// CanKeyNumberLabel, but the class does not link the two.
        /// </summary>
        [DataMember(Name = "keyNumberGroupName")]
        internal string KeyNumberGroupName { get; set; }

        [DataMember(Name = "labelBuffer")]
        internal int LabelBuffer { get; set; }

        [DataMember(Name = "labelLargestPolygon")]
        internal bool LabelLargestPolygon { get; set; }

        [DataMember(Name = "labelPriority")]
        internal int LabelPriority { get; set; }

        /// <summary>
        /// Nested object serialized under its own contract. It is null when the key is absent, not
        /// an empty CIMMaplexLabelStackingProperties.
        /// </summary>
        [DataMember(Name = "labelStackingProperties")]
        internal CIMMaplexLabelStackingProperties LabelStackingProperties { get; set; }

        [DataMember(Name = "lineFeatureType")]
        internal MaplexLineFeatureType LineFeatureType { get; set; }

        [DataMember(Name = "linePlacementMethod")]
        internal MaplexLinePlacementMethod LinePlacementMethod { get; set; }

        [DataMember(Name = "maximumCharacterSpacing")]
        internal double MaximumCharacterSpacing { get; set; }

        /// <summary>
        /// Several distances here are paired with a separate MaplexUnit member: this one with
        /// MaximumLabelOverrunUnit, PrimaryOffset with PrimaryOffsetUnit, and ThinningDistance with
        /// ThinningDistanceUnit. The number alone is not interpretable, and a reader must take both
        /// members together. Because they are separate members, either can be missing
        /// independently.
        /// </summary>
        [DataMember(Name = "maximumLabelOverrun")]
        internal double MaximumLabelOverrun { get; set; }

        [DataMember(Name = "maximumLabelOverrunUnit")]
        internal MaplexUnit MaximumLabelOverrunUnit { get; set; }

        [DataMember(Name = "maximumWordSpacing")]
        internal double MaximumWordSpacing { get; set; }

        [DataMember(Name = "minimumEndOfStreetClearance")]
        internal double MinimumEndOfStreetClearance { get; set; }

        [DataMember(Name = "minimumFeatureSizeUnit")]
        internal MaplexUnit MinimumFeatureSizeUnit { get; set; }

        /// <summary>
        /// MinimumRepetitionInterval pairs with RepetitionIntervalUnit further down, and
        /// MinimumSizeForLabeling pairs with MinimumFeatureSizeUnit above. Their declarations are
        /// apart, but serialization order ignores declaration order anyway.
        /// </summary>
        [DataMember(Name = "minimumRepetitionInterval")]
        internal double MinimumRepetitionInterval { get; set; }

        [DataMember(Name = "minimumSizeForLabeling")]
        internal double MinimumSizeForLabeling { get; set; }

        [DataMember(Name = "multiPartOption")]
        internal MaplexMultiPartOption MultiPartOption { get; set; }

        [DataMember(Name = "neverRemoveLabel")]
        internal bool NeverRemoveLabel { get; set; }

        /// <summary>
        /// Nested object carrying its own distance, tolerance and unit. It is null when the key is
        /// absent.
        /// </summary>
        [DataMember(Name = "offsetAlongLineProperties")]
        internal CIMMaplexOffsetAlongLineProperties OffsetAlongLineProperties { get; set; }

        /// <summary>
        /// Point and polygon external zones share one type, CIMMaplexExternalZonePriorities, which
        /// has the eight zones of CIMMaplexZonePriorities. Their serialized names differ in style:
        /// one ends in "Priorities", the other does not.
        /// </summary>
        [DataMember(Name = "pointExternalZonePriorities")]
        internal CIMMaplexExternalZonePriorities PointExternalZonePriorities { get; set; }

        [DataMember(Name = "pointPlacementMethod")]
        internal MaplexPointPlacementMethod PointPlacementMethod { get; set; }

        [DataMember(Name = "polygonAnchorPointType")]
        internal MaplexAnchorPointType PolygonAnchorPointType { get; set; }

        [DataMember(Name = "polygonBoundaryWeight")]
        internal int PolygonBoundaryWeight { get; set; }

        [DataMember(Name = "polygonExternalZones")]
        internal CIMMaplexExternalZonePriorities PolygonExternalZones { get; set; }

        [DataMember(Name = "polygonFeatureType")]
        internal MaplexPolygonFeatureType PolygonFeatureType { get; set; }

        /// <summary>
        /// Uses the internal-zone subtype, which adds a Center member that the external-zone
        /// objects above lack.
        /// </summary>
        [DataMember(Name = "polygonInternalZones")]
        internal CIMMaplexInternalZonePriorities PolygonInternalZones { get; set; }

        [DataMember(Name = "polygonPlacementMethod")]
        internal MaplexPolygonPlacementMethod PolygonPlacementMethod { get; set; }

        [DataMember(Name = "preferHorizontalPlacement")]
        internal bool PreferHorizontalPlacement { get; set; }

        [DataMember(Name = "preferLabelNearJunction")]
        internal bool PreferLabelNearJunction { get; set; }

        [DataMember(Name = "preferLabelNearJunctionClearance")]
        internal double PreferLabelNearJunctionClearance { get; set; }

        [DataMember(Name = "preferLabelNearMapBorder")]
        internal bool PreferLabelNearMapBorder { get; set; }

        [DataMember(Name = "preferLabelNearMapBorderClearance")]
        internal double PreferLabelNearMapBorderClearance { get; set; }

        [DataMember(Name = "preferredEndOfStreetClearance")]
        internal double PreferredEndOfStreetClearance { get; set; }

        /// <summary>
        /// PrimaryOffset and SecondaryOffset are plain doubles. The secondary minimum and maximum
        /// that follow are not checked for order against each other or against SecondaryOffset.
        /// </summary>
        [DataMember(Name = "primaryOffset")]
        internal double PrimaryOffset { get; set; }

        [DataMember(Name = "primaryOffsetUnit")]
        internal MaplexUnit PrimaryOffsetUnit { get; set; }

        [DataMember(Name = "removeExtraLineBreaks")]
        internal bool RemoveExtraLineBreaks { get; set; }

        [DataMember(Name = "removeExtraWhiteSpace")]
        internal bool RemoveExtraWhiteSpace { get; set; }

        [DataMember(Name = "repeatLabel")]
        internal bool RepeatLabel { get; set; }

        [DataMember(Name = "repetitionIntervalUnit")]
        internal MaplexUnit RepetitionIntervalUnit { get; set; }

        [DataMember(Name = "rotationProperties")]
        internal CIMMaplexRotationProperties RotationProperties { get; set; }

        /// <summary>
        /// Kept as a value even when EnableSecondaryOffset is false. The class does not clear or
        /// ignore it, so it round-trips regardless of the flag.
        /// </summary>
        [DataMember(Name = "secondaryOffset")]
        internal double SecondaryOffset { get; set; }

        [DataMember(Name = "secondaryOffsetMaximum")]
        internal double SecondaryOffsetMaximum { get; set; }

        [DataMember(Name = "secondaryOffsetMinimum")]
        internal double SecondaryOffsetMinimum { get; set; }

        [DataMember(Name = "spreadCharacters")]
        internal bool SpreadCharacters { get; set; }

        [DataMember(Name = "spreadWords")]
        internal bool SpreadWords { get; set; }

        /// <summary>
        /// Nested object holding integer priorities for five fitting strategies. It is null when
        /// the key is absent.
        /// </summary>
        [DataMember(Name = "strategyPriorities")]
        internal CIMMaplexStrategyPriorities StrategyPriorities { get; set; }

        [DataMember(Name = "thinDuplicateLabels")]
        internal bool ThinDuplicateLabels { get; set; }

        [DataMember(Name = "thinningDistance")]
        internal double ThinningDistance { get; set; }

        [DataMember(Name = "thinningDistanceUnit")]
        internal MaplexUnit ThinningDistanceUnit { get; set; }

        /// <summary>
        /// Both truncation strings are stored verbatim. A null from an absent key and an empty
        /// string are distinct states, and nothing here limits their length.
        /// </summary>
        [DataMember(Name = "truncationMarkerCharacter")]
        internal string TruncationMarkerCharacter { get; set; }

        [DataMember(Name = "truncationMinimumLength")]
        internal int TruncationMinimumLength { get; set; }

        [DataMember(Name = "truncationPreferredCharacters")]
        internal string TruncationPreferredCharacters { get; set; }

        [DataMember(Name = "useExactSymbolOutline")]
        internal bool UseExactSymbolOutline { get; set; }

        /// <summary>
        /// CanUseAlternateLabelExpression and AlternateLabelExpressionInfo are independent members.
        /// The expression object can be null while the flag is true, and the reverse.
        /// </summary>
        [DataMember(Name = "canUseAlternateLabelExpression")]
        internal bool CanUseAlternateLabelExpression { get; set; }

        [DataMember(Name = "alternateLabelExpressionInfo")]
        internal CIMExpressionInfo AlternateLabelExpressionInfo { get; set; }
    }

    /// <summary>
    /// Controls how a label is split across lines. No check ties the three counts together, so
    /// MinimumNumberOfCharsPerLine may exceed MaximumNumberOfCharsPerLine or MaximumNumberOfLines
    /// may be zero or negative.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMaplexLabelStackingProperties")]
    internal sealed class CIMMaplexLabelStackingProperties
    {
        [DataMember(Name = "stackAlignment")]
        internal MaplexStackingAlignment StackAlignment { get; set; }

        [DataMember(Name = "maximumNumberOfLines")]
        internal int MaximumNumberOfLines { get; set; }

        [DataMember(Name = "minimumNumberOfCharsPerLine")]
        internal int MinimumNumberOfCharsPerLine { get; set; }

        [DataMember(Name = "maximumNumberOfCharsPerLine")]
        internal int MaximumNumberOfCharsPerLine { get; set; }

        /// <summary>
        /// Array of separator entries. It is null when the key is absent and empty when the input
        /// has an empty list, so iterating code must handle both.
        /// </summary>
        [DataMember(Name = "separators")]
        internal CIMMaplexStackingSeparator[] Separators { get; set; }
    }

    /// <summary>
    /// Describes one stacking separator. Each entry carries the separator text plus three flags
    /// that the placement code interprets; no combination is rejected here.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMaplexStackingSeparator")]
    internal sealed class CIMMaplexStackingSeparator
    {
        [DataMember(Name = "separator")]
        internal string Separator { get; set; }

        [DataMember(Name = "visible")]
        internal bool Visible { get; set; }

        [DataMember(Name = "splitForced")]
        internal bool SplitForced { get; set; }

        [DataMember(Name = "splitAfter")]
        internal bool SplitAfter { get; set; }
    }

    /// <summary>
    /// Holds the offset-along-line settings. Distance and Tolerance are both read in DistanceUnit,
    /// the only unit member in this class.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMaplexOffsetAlongLineProperties")]
    internal sealed class CIMMaplexOffsetAlongLineProperties
    {
        [DataMember(Name = "placementMethod")]
        internal MaplexOffsetAlongLineMethod PlacementMethod { get; set; }

        [DataMember(Name = "labelAnchorPoint")]
        internal MaplexLabelAnchorPoint LabelAnchorPoint { get; set; }

        [DataMember(Name = "distance")]
        internal double Distance { get; set; }

        [DataMember(Name = "tolerance")]
        internal double Tolerance { get; set; }

        [DataMember(Name = "distanceUnit")]
        internal MaplexUnit DistanceUnit { get; set; }

        [DataMember(Name = "useLineDirection")]
        internal bool UseLineDirection { get; set; }
    }

    /// <summary>
    /// Holds the Maplex rotation settings. Enable, RotationType, RotationField and
    /// RotationExpressionInfo are stored independently, so a field name and an expression can both
    /// be present or both be absent.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMaplexRotationProperties")]
    internal sealed class CIMMaplexRotationProperties
    {
        [DataMember(Name = "enable")]
        internal bool Enable { get; set; }

        [DataMember(Name = "rotationType")]
        internal MaplexLabelRotationType RotationType { get; set; }

        /// <summary>
        /// Field name stored as text with no check that the field exists. Null when the key is
        /// absent.
        /// </summary>
        [DataMember(Name = "rotationField")]
        internal string RotationField { get; set; }

        [DataMember(Name = "perpendicularToAngle")]
        internal bool PerpendicularToAngle { get; set; }

        [DataMember(Name = "alignLabelToAngle")]
        internal bool AlignLabelToAngle { get; set; }

        [DataMember(Name = "alignmentType")]
        internal MaplexRotationAlignmentType AlignmentType { get; set; }

        /// <summary>
        /// An integer, so any fractional angle in the input cannot be represented.
        /// </summary>
        [DataMember(Name = "additionalAngle")]
        internal int AdditionalAngle { get; set; }

        /// <summary>
        /// Nested expression object defined elsewhere. It is null when the key is absent.
        /// </summary>
        [DataMember(Name = "rotationExpressionInfo")]
        internal CIMExpressionInfo RotationExpressionInfo { get; set; }
    }

    /// <summary>
    /// Five integer priorities, one per fitting strategy. A missing key gives 0, and ties between
    /// strategies are not prevented here.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMaplexStrategyPriorities")]
    internal sealed class CIMMaplexStrategyPriorities
    {
        [DataMember(Name = "stacking")]
        internal int Stacking { get; set; }

        [DataMember(Name = "overrun")]
        internal int Overrun { get; set; }

        [DataMember(Name = "fontCompression")]
        internal int FontCompression { get; set; }

        [DataMember(Name = "fontReduction")]
        internal int FontReduction { get; set; }

        [DataMember(Name = "abbreviation")]
        internal int Abbreviation { get; set; }
    }

    /// <summary>
    /// Base for the two zone-priority contracts. Its DataContract has no Name, so its contract name
    /// defaults to the class name. It is the only class here that is neither sealed nor abstract
    /// and has members shared by subclasses. DataContractAttribute is not inherited, so each
    /// subclass below repeats its own attribute to be serializable as a contract.
    /// </summary>
    [Serializable]
    [DataContract]
    internal class CIMMaplexZonePriorities
    {
        /// <summary>
        /// The eight positions around a point or shape each get one integer priority. Center is
        /// absent here and added only in the internal-zone subtype.
        /// </summary>
        [DataMember(Name = "aboveLeft")]
        internal int AboveLeft { get; set; }

        [DataMember(Name = "aboveCenter")]
        internal int AboveCenter { get; set; }

        [DataMember(Name = "aboveRight")]
        internal int AboveRight { get; set; }

        [DataMember(Name = "centerLeft")]
        internal int CenterLeft { get; set; }

        [DataMember(Name = "centerRight")]
        internal int CenterRight { get; set; }

        [DataMember(Name = "belowLeft")]
        internal int BelowLeft { get; set; }

        [DataMember(Name = "belowCenter")]
        internal int BelowCenter { get; set; }

        [DataMember(Name = "belowRight")]
        internal int BelowRight { get; set; }
    }

    /// <summary>
    /// Adds no members. It exists so external-zone data serializes under its own contract name
    /// while reusing the eight inherited zone members.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMaplexExternalZonePriorities")]
    internal sealed class CIMMaplexExternalZonePriorities : CIMMaplexZonePriorities { }

    /// <summary>
    /// Extends the eight inherited zones with Center, giving nine positions for placement inside a
    /// polygon.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMMaplexInternalZonePriorities")]
    internal sealed class CIMMaplexInternalZonePriorities : CIMMaplexZonePriorities
    {
        [DataMember(Name = "center")]
        internal int Center { get; set; }
    }

    /// <summary>
    /// Adds no members to CIMGeneralPlacementProperties. It only gives the base a concrete contract
    /// name. It is left unsealed, unlike most classes here.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMStandardGeneralPlacementProperties")]
    internal class CIMStandardGeneralPlacementProperties : CIMGeneralPlacementProperties { }

    /// <summary>
    /// Holds the Standard engine's settings, sharing the same base as the Maplex class. Several
    /// member names match Maplex ones, such as featureWeight, pointPlacementMethod, rotationType,
    /// rotationField and polygonPlacementMethod. Here they use Standard enum types, so values
    /// cannot be copied directly between the two classes.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMStandardLabelPlacementProperties")]
    internal sealed class CIMStandardLabelPlacementProperties : CIMLabelPlacementProperties
    {
        /// <summary>
        /// A Standard enum, whereas the Maplex class's featureWeight is an int. Data from one class
        /// does not deserialize cleanly into the other under this name.
        /// </summary>
        [DataMember(Name = "featureWeight")]
        internal StandardFeatureWeight FeatureWeight { get; set; }

        [DataMember(Name = "labelWeight")]
        internal StandardLabelWeight LabelWeight { get; set; }

        [DataMember(Name = "numLabelsOption")]
        internal StandardNumLabelsOption NumLabelsOption { get; set; }

        [DataMember(Name = "lineLabelPosition")]
        internal CIMStandardLineLabelPosition LineLabelPosition { get; set; }

        [DataMember(Name = "lineLabelPriorities")]
        internal CIMStandardLineLabelPriorities LineLabelPriorities { get; set; }

        [DataMember(Name = "pointPlacementMethod")]
        internal StandardPointPlacementMethod PointPlacementMethod { get; set; }

        [DataMember(Name = "pointPlacementPriorities")]
        internal CIMStandardPointPlacementPriorities PointPlacementPriorities { get; set; }

        /// <summary>
        /// Array of doubles. It is null when the key is absent, and no range or count is enforced
        /// on the angles it holds.
        /// </summary>
        [DataMember(Name = "pointPlacementAngles")]
        internal double[] PointPlacementAngles { get; set; }

        /// <summary>
        /// A plain double with no bounds check. Zero or negative values are stored as given.
        /// </summary>
        [DataMember(Name = "bufferRatio")]
        internal double BufferRatio { get; set; }

        [DataMember(Name = "lineOffset")]
        internal double LineOffset { get; set; }

        [DataMember(Name = "maxDistanceFromTarget")]
        internal double MaxDistanceFromTarget { get; set; }

        [DataMember(Name = "rotationType")]
        internal StandardLabelRotationType RotationType { get; set; }

        /// <summary>
        /// Field name stored as text with no validation, independent of RotationType. Null when
        /// absent.
        /// </summary>
        [DataMember(Name = "rotationField")]
        internal string RotationField { get; set; }

        [DataMember(Name = "perpendicularToAngle")]
        internal bool PerpendicularToAngle { get; set; }

        [DataMember(Name = "polygonPlacementMethod")]
        internal StandardPolygonPlacementMethod PolygonPlacementMethod { get; set; }

        [DataMember(Name = "placeOnlyInsidePolygon")]
        internal bool PlaceOnlyInsidePolygon { get; set; }

        [DataMember(Name = "allowOverlappingLabels")]
        internal bool AllowOverlappingLabels { get; set; }
    }

    /// <summary>
    /// Holds the line-label position options as independent bool flags. Mutually exclusive
    /// combinations, such as Parallel and Perpendicular both true, are not rejected here.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMStandardLineLabelPosition")]
    internal sealed class CIMStandardLineLabelPosition
    {
        [DataMember(Name = "produceCurvedLabels")]
        internal bool ProduceCurvedLabels { get; set; }

        [DataMember(Name = "above")]
        internal bool Above { get; set; }

        [DataMember(Name = "below")]
        internal bool Below { get; set; }

        [DataMember(Name = "onTop")]
        internal bool OnTop { get; set; }

        [DataMember(Name = "left")]
        internal bool Left { get; set; }

        [DataMember(Name = "right")]
        internal bool Right { get; set; }

        [DataMember(Name = "inLine")]
        internal bool InLine { get; set; }

        [DataMember(Name = "atStart")]
        internal bool AtStart { get; set; }

        [DataMember(Name = "atEnd")]
        internal bool AtEnd { get; set; }

        [DataMember(Name = "parallel")]
        internal bool Parallel { get; set; }

        [DataMember(Name = "perpendicular")]
        internal bool Perpendicular { get; set; }

        [DataMember(Name = "horizontal")]
        internal bool Horizontal { get; set; }

        /// <summary>
        /// The only non-bool member of this class. It is a plain double with no unit member
        /// alongside it.
        /// </summary>
        [DataMember(Name = "offset")]
        internal double Offset { get; set; }
    }
}
