/*
 * Declares data contracts for CIM editing templates, bookmarks, illumination, maps, number formats
 * and renderers, so that a DataContract serializer can read and write them under fixed lowercase
 * key names. Every type shown holds only auto-properties with no behaviour, so data moves through
 * these classes only by serialization, and the key each DataMember Name gives, not the property
 * name, decides what is matched. Polymorphism is carried by the KnownType lists on the base
 * contracts CIMEditingTemplate, CIMNumberFormat, CIMNumericFormatBase and CIMRenderer. Those lists
 * let a member declared as the base hold and round-trip a listed subclass. Members outside the
 * contract, such as the map's layer and table definition arrays, exist only in memory.
 */
namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// The explicit contract Name fixes the type name the serializer writes and expects, so
    /// renaming the C# class does not change the wire format. Properties are internal, and
    /// DataContractSerializer still includes them because they carry DataMember.
    /// </summary>
    [Serializable, DataContract(Name="CIMEditingTemplateRelationship")]
    internal class CIMEditingTemplateRelationship
    {
        [DataMember(Name="name")]
        internal string Name { get; set; }

        [DataMember(Name="relationshipID")]
        internal int RelationshipID { get; set; }

        [DataMember(Name="tableURI")]
        internal string TableURI { get; set; }
    }

    /// <summary>
    /// With no Name given, the contract name defaults to the class name. The KnownType list lets a
    /// member typed as CIMEditingTemplate carry a CIMFeatureTemplate, CIMMultipatchFeatureTemplate,
    /// CIMGroupEditingTemplate or CIMBasicFeatureTemplate instance. A subclass missing from this
    /// list makes serialization of such a member throw.
    /// </summary>
    [Serializable, DataContract, KnownType(typeof(CIMMultipatchFeatureTemplate)), KnownType(typeof(CIMBasicFeatureTemplate)), KnownType(typeof(CIMFeatureTemplate)), KnownType(typeof(CIMGroupEditingTemplate))]
    internal class CIMEditingTemplate
    {
        [DataMember(Name="description")]
        internal string Description { get; set; }

        [DataMember(Name="name")]
        internal string Name { get; set; }

        [DataMember(Name="tags")]
        internal string Tags { get; set; }

        /// <summary>
        /// Stays null when the key is absent on reading, so readers must check before enumerating.
        /// </summary>
        [DataMember(Name="toolFilter")]
        internal string[] ToolFilter { get; set; }

        /// <summary>
        /// Each entry pairs a tool ProgID with that tool's option bag.
        /// </summary>
        [DataMember(Name="toolOptions")]
        internal CIMEditingTemplateToolOptions[] ToolOptions { get; set; }

        [DataMember(Name="toolProgID")]
        internal string ToolProgID { get; set; }
    }

    [Serializable, DataContract(Name="CIMEditingTemplateToolOptions")]
    internal class CIMEditingTemplateToolOptions
    {
        /// <summary>
        /// Values are typed as object, so every concrete value stored here must be a type the
        /// serializer knows, such as a primitive or string. Any other type makes serialization
        /// fail.
        /// </summary>
        [DataMember(Name="options")]
        internal IDictionary<string, object> Options { get; set; }

        [DataMember(Name="toolProgID")]
        internal string ToolProgID { get; set; }
    }

    /// <summary>
    /// An empty sealed subclass whose only effect is its own contract name, which lets an instance
    /// keep its exact type on a round trip instead of collapsing to its base.
    /// </summary>
    [Serializable, DataContract(Name="CIMFeatureTemplate")]
    internal sealed class CIMFeatureTemplate : CIMBasicFeatureTemplate
    {
    }

    /// <summary>
    /// Adds no members; like CIMFeatureTemplate it exists so the contract name distinguishes group
    /// templates on the wire.
    /// </summary>
    [Serializable, DataContract(Name="CIMGroupEditingTemplate")]
    internal sealed class CIMGroupEditingTemplate : CIMEditingTemplate
    {
    }

    /// <summary>
    /// Adds model choices to the basic feature template; this type appears in the KnownType list of
    /// CIMEditingTemplate.
    /// </summary>
    [Serializable, DataContract(Name="CIMMultipatchFeatureTemplate")]
    internal sealed class CIMMultipatchFeatureTemplate : CIMBasicFeatureTemplate
    {
        [DataMember(Name="galleryMode")]
        internal bool GalleryMode { get; set; }

        /// <summary>
        /// Several models can be listed, and each carries its own IsActive flag.
        /// </summary>
        [DataMember(Name="models")]
        internal CIMMultipatchFeatureTemplateModel[] Models { get; set; }
    }

    [Serializable, DataContract(Name="CIMMultipatchFeatureTemplateModel")]
    internal sealed class CIMMultipatchFeatureTemplateModel
    {
        [DataMember(Name="isActive")]
        internal bool IsActive { get; set; }

        [DataMember(Name="modelSourceURI")]
        internal string ModelSourceURI { get; set; }

        [DataMember(Name="modelURI")]
        internal string ModelURI { get; set; }

        [DataMember(Name="thumbnailURI")]
        internal string ThumbnailURI { get; set; }
    }
    

    [Serializable, DataContract(Name="CIMBookmark")]
    internal sealed class CIMBookmark
    {
        [DataMember(Name="description")]
        internal string Description { get; set; }

        /// <summary>
        /// Declared as an ArcObjects interface, so the serializer sees only the runtime object, and
        /// that object's type must be one it can handle.
        /// </summary>
        [DataMember(Name="location")]
        internal ESRI.ArcGIS.Geometry.IEnvelope Location { get; set; }

        [DataMember(Name="name")]
        internal string Name { get; set; }

        [DataMember(Name="thumbnailImagePath")]
        internal string ThumbnailImagePath { get; set; }

        [DataMember(Name="timeExtent")]
        internal CIMTimeExtent TimeExtent { get; set; }

        /// <summary>
        /// A double that reads as 0 when the key is missing, because absent value-type members keep
        /// their default.
        /// </summary>
        [DataMember(Name="videoElapsedTime")]
        internal double VideoElapsedTime { get; set; }

        [DataMember(Name="videoURI")]
        internal string VideoURI { get; set; }
    }

    [Serializable, DataContract(Name="CIMIlluminationProperties")]
    internal sealed class CIMIlluminationProperties
    {
        [DataMember(Name="ambientLight")]
        internal double AmbientLight { get; set; }

        /// <summary>
        /// Inside this class the name DateTime resolves to this CIMTimeInstant property rather than
        /// System.DateTime. Code added here that needs the framework type must write
        /// System.DateTime.
        /// </summary>
        [DataMember(Name="dateTime")]
        internal CIMTimeInstant DateTime { get; set; }

        [DataMember(Name="enableAmbientOcclusion")]
        internal bool EnableAmbientOcclusion { get; set; }

        [DataMember(Name="enableEyeDomeLighting")]
        internal bool EnableEyeDomeLighting { get; set; }

        [DataMember(Name="illuminationSource")]
        internal IlluminationSource IlluminationSource { get; set; }

        [DataMember(Name="showAtmosphericEffects")]
        internal bool ShowAtmosphericEffects { get; set; }

        [DataMember(Name="showShadows3D")]
        internal bool ShowShadows3D { get; set; }

        [DataMember(Name="showStars")]
        internal bool ShowStars { get; set; }

        /// <summary>
        /// Both sun angles are plain doubles with no range check; values arrive exactly as the
        /// serialized input holds them.
        /// </summary>
        [DataMember(Name="sunAltitude")]
        internal double SunAltitude { get; set; }

        [DataMember(Name="sunAzimuth")]
        internal double SunAzimuth { get; set; }

        [DataMember(Name="sunPositionX")]
        internal double SunPositionX { get; set; }

        [DataMember(Name="sunPositionY")]
        internal double SunPositionY { get; set; }

        [DataMember(Name="sunPositionZ")]
        internal double SunPositionZ { get; set; }
    }

    /// <summary>
    /// Carries map settings through the contract. Members marked public differ from the internal
    /// ones; an implicit implementation of an interface member must be public, so narrowing them
    /// can break the class's interface list.
    /// </summary>
    [Serializable, DataContract(Name="CIMMap")]
    internal sealed class CIMMap : CIMDefinition, ICIMDisplayOptions, ICIMMapClipOptions
    {
        /// <summary>
        /// IgnoreDataMember keeps this array out of the serialized map, so after deserialization it
        /// is null until other code fills it. Only the Layers string array below travels with the
        /// map.
        /// </summary>
        [IgnoreDataMember]
        internal CIMBaseLayer[] LayerDefinitions { get; set; }

        [DataMember(Name="attribution")]
        internal string Attribution { get; set; }

        /// <summary>
        /// Public like the other clipping and display members, which matters for the implicit
        /// interface implementation described on the class.
        /// </summary>
        [DataMember(Name="backgroundColor")]
        public CIMColor BackgroundColor { get; set; }

        [DataMember(Name="bookmarks")]
        internal CIMBookmark[] Bookmarks { get; set; }

        [DataMember(Name="clipToFullExtent")]
        public bool ClipToFullExtent { get; set; }

        [DataMember(Name="clippingAreaBorderSymbol")]
        public CIMSymbolReference ClippingAreaBorderSymbol { get; set; }

        [DataMember(Name="clippingMode")]
        public ClippingMode ClippingMode { get; set; }

        [DataMember(Name="customClippingShapeURI")]
        public string CustomClippingShapeURI { get; set; }

        [DataMember(Name="defaultExtent")]
        internal ESRI.ArcGIS.Geometry.IEnvelope DefaultExtent { get; set; }

        [DataMember(Name="defaultRotation")]
        public double DefaultRotation { get; set; }

        [DataMember(Name="description")]
        internal string Description { get; set; }

        [DataMember(Name="generalPlacementProperties")]
        internal CIMGeneralPlacementProperties GeneralPlacementProperties { get; set; }

        [DataMember(Name="illumination")]
        public CIMIlluminationProperties Illumination { get; set; }

        /// <summary>
        /// Holds strings, not layer objects; this array and LayerDefinitions must be kept in step
        /// by whatever code builds or reads the map.
        /// </summary>
        [DataMember(Name="layers")]
        internal string[] Layers { get; set; }

        /// <summary>
        /// This array and SurfacesExcludedFromClipping below are null rather than empty when the
        /// key is missing.
        /// </summary>
        [DataMember(Name="layersExcludedFromClipping")]
        public string[] LayersExcludedFromClipping { get; set; }

        [DataMember(Name="mapType")]
        internal MapType MapType { get; set; }

        [DataMember(Name="referenceScale")]
        public double ReferenceScale { get; set; }

        /// <summary>
        /// Interface-typed like DefaultExtent, so the runtime spatial reference object decides what
        /// the serializer can write.
        /// </summary>
        [DataMember(Name="spatialReference")]
        internal ESRI.ArcGIS.Geometry.ISpatialReference SpatialReference { get; set; }

        [DataMember(Name="standaloneTables")]
        internal string[] StandaloneTables { get; set; }

        [DataMember(Name="surfacesExcludedFromClipping")]
        public string[] SurfacesExcludedFromClipping { get; set; }

        [DataMember(Name="useServiceLayerIDs")]
        internal bool UseServiceLayerIDs { get; set; }

        [DataMember(Name="validationRules")]
        internal CIMValidationRule[] ValidationRules { get; set; }

        /// <summary>
        /// Not serialized; the counterpart of StandaloneTables in the same way LayerDefinitions
        /// pairs with Layers.
        /// </summary>
        [IgnoreDataMember]
        internal CIMStandaloneTable[] StandaloneTableDefinitions { get; set; }
    }

    /// <summary>
    /// Derives from CIMNumericFormatBase, so it inherits the alignment, rounding, sign, separator
    /// and padding members besides its two flags.
    /// </summary>
    [Serializable, DataContract(Name="CIMAngleFormat")]
    internal sealed class CIMAngleFormat : CIMNumericFormatBase
    {
        [DataMember(Name="angleInDegrees")]
        internal bool AngleInDegrees { get; set; }

        [DataMember(Name="displayDegrees")]
        internal bool DisplayDegrees { get; set; }
    }

    /// <summary>
    /// An empty subclass whose contract name alone records that the format is currency.
    /// </summary>
    [Serializable, DataContract(Name="CIMCurrencyFormat")]
    internal sealed class CIMCurrencyFormat : CIMNumberFormat
    {
    }

    /// <summary>
    /// The only format here that carries a free-form format string; it derives directly from
    /// CIMNumberFormat and so lacks the rounding and alignment members.
    /// </summary>
    [Serializable, DataContract(Name="CIMCustomNumberFormat")]
    internal sealed class CIMCustomNumberFormat : CIMNumberFormat
    {
        [DataMember(Name="formatString")]
        internal string FormatString { get; set; }
    }

    /// <summary>
    /// Derives directly from CIMNumberFormat and keeps its own DecimalPlaces rather than the base
    /// rounding settings.
    /// </summary>
    [Serializable, DataContract(Name="CIMDirectionFormat")]
    internal sealed class CIMDirectionFormat : CIMNumberFormat
    {
        [DataMember(Name="decimalPlaces")]
        internal int DecimalPlaces { get; set; }

        [DataMember(Name="directionType")]
        internal DirectionType DirectionType { get; set; }

        [DataMember(Name="format")]
        internal DirectionFormatOption Format { get; set; }

        [DataMember(Name="units")]
        internal DirectionUnits Units { get; set; }

        [DataMember(Name="useNegativeAngles")]
        internal bool UseNegativeAngles { get; set; }
    }

    [Serializable, DataContract(Name="CIMFractionFormat")]
    internal sealed class CIMFractionFormat : CIMNumberFormat
    {
        /// <summary>
        /// An int here, while CIMRateFormat maps the same key factor to a double, so the same key
        /// is read with a different type depending on the concrete class.
        /// </summary>
        [DataMember(Name="factor")]
        internal int Factor { get; set; }

        [DataMember(Name="option")]
        internal FractionOption Option { get; set; }
    }

    [Serializable, DataContract(Name="CIMLatLonFormat")]
    internal sealed class CIMLatLonFormat : CIMNumericFormatBase
    {
        /// <summary>
        /// Serialized under the key displayDegrees, so the key, not the property name, decides
        /// which input value lands here.
        /// </summary>
        [DataMember(Name="displayDegrees")]
        internal bool ShowZeroSeconds { get; set; }

        [DataMember(Name="isLatitude")]
        internal bool IsLatitude { get; set; }

        [DataMember(Name="showDirections")]
        internal bool ShowDirections { get; set; }

        /// <summary>
        /// Serialized under the key showZeroSeconds; anyone matching serialized keys to properties
        /// in this class must go by these Name values.
        /// </summary>
        [DataMember(Name="showZeroSeconds")]
        internal bool ShowZeroMinutes { get; set; }
    }

    /// <summary>
    /// Root of the number-format hierarchy, with no members of its own. The list names every
    /// concrete format, including the subclasses of CIMNumericFormatBase, so a member typed
    /// CIMNumberFormat, such as the renderer's NumberFormat, can hold any of them.
    /// </summary>
    [Serializable, DataContract, KnownType(typeof(CIMCustomNumberFormat)), KnownType(typeof(CIMCurrencyFormat)), KnownType(typeof(CIMNumericFormat)), KnownType(typeof(CIMNumericFormatBase)), KnownType(typeof(CIMAngleFormat)), KnownType(typeof(CIMFractionFormat)), KnownType(typeof(CIMPercentageFormat)), KnownType(typeof(CIMDirectionFormat)), KnownType(typeof(CIMLatLonFormat)), KnownType(typeof(CIMScientificNumberFormat)), KnownType(typeof(CIMRateFormat))]
    internal class CIMNumberFormat
    {
    }

    /// <summary>
    /// Adds only a suffix string to the shared numeric settings.
    /// </summary>
    [Serializable, DataContract(Name="CIMNumericFormat")]
    internal sealed class CIMNumericFormat : CIMNumericFormatBase
    {
        [DataMember(Name="suffix")]
        internal string Suffix { get; set; }
    }

    /// <summary>
    /// Repeats its own subclasses as known types so a member declared with this type can round-trip
    /// them. A new subclass needs adding here and on CIMNumberFormat.
    /// </summary>
    [Serializable, DataContract, KnownType(typeof(CIMAngleFormat)), KnownType(typeof(CIMLatLonFormat)), KnownType(typeof(CIMNumericFormat)), KnownType(typeof(CIMPercentageFormat)), KnownType(typeof(CIMRateFormat))]
    internal class CIMNumericFormatBase : CIMNumberFormat
    {
        [DataMember(Name="alignmentOption")]
        internal NumericAlignment AlignmentOption { get; set; }

        [DataMember(Name="alignmentWidth")]
        internal int AlignmentWidth { get; set; }

        [DataMember(Name="roundingOption")]
        internal RoundingOption RoundingOption { get; set; }

        /// <summary>
        /// An int with no bound enforced here; what it counts depends on RoundingOption.
        /// </summary>
        [DataMember(Name="roundingValue")]
        internal int RoundingValue { get; set; }

        [DataMember(Name="showPlusSign")]
        internal bool ShowPlusSign { get; set; }

        [DataMember(Name="useSeparator")]
        internal bool UseSeparator { get; set; }

        [DataMember(Name="zeroPad")]
        internal bool ZeroPad { get; set; }
    }

    [Serializable, DataContract(Name="CIMPercentageFormat")]
    internal sealed class CIMPercentageFormat : CIMNumericFormatBase
    {
        [DataMember(Name="adjustPercentage")]
        internal bool AdjustPercentage { get; set; }
    }

    [Serializable, DataContract(Name="CIMRateFormat")]
    internal sealed class CIMRateFormat : CIMNumericFormatBase
    {
        /// <summary>
        /// Serialized as a double, unlike the int factor of CIMFractionFormat.
        /// </summary>
        [DataMember(Name="factor")]
        internal double Factor { get; set; }

        [DataMember(Name="label")]
        internal string Label { get; set; }
    }

    [Serializable, DataContract(Name="CIMScientificNumberFormat")]
    internal sealed class CIMScientificNumberFormat : CIMNumberFormat
    {
        [DataMember(Name="decimalPlaces")]
        internal int DecimalPlaces { get; set; }
    }

    /// <summary>
    /// Extends CIMRenderer and lists the exclusion and normalization interfaces, whose members
    /// appear below as public properties.
    /// </summary>
    [Serializable, DataContract(Name="CIMChartRenderer")]
    internal sealed class CIMChartRenderer : CIMRenderer, ICIMDataExclusion, ICIMDataNormalization
    {
        [DataMember(Name="barrierWeight")]
        internal BarrierWeight BarrierWeight { get; set; }

        [DataMember(Name="baseSymbol")]
        internal CIMSymbolReference BaseSymbol { get; set; }

        [DataMember(Name="chartSymbol")]
        internal CIMSymbolReference ChartSymbol { get; set; }

        [DataMember(Name="exclusionClause")]
        public string ExclusionClause { get; set; }

        [DataMember(Name="exclusionDescription")]
        public string ExclusionDescription { get; set; }

        [DataMember(Name="exclusionLabel")]
        public string ExclusionLabel { get; set; }

        [DataMember(Name="exclusionSymbol")]
        public CIMSymbolReference ExclusionSymbol { get; set; }

        /// <summary>
        /// FieldNames and FieldTotals are separate arrays; nothing here ties their lengths
        /// together, so code that pairs them by index must check both.
        /// </summary>
        [DataMember(Name="fieldNames")]
        internal string[] FieldNames { get; set; }

        [DataMember(Name="fieldTotals")]
        internal double[] FieldTotals { get; set; }

        [DataMember(Name="label")]
        internal string Label { get; set; }

        [DataMember(Name="maxValue")]
        internal double MaxValue { get; set; }

        [DataMember(Name="normalizationField")]
        public string NormalizationField { get; set; }

        [DataMember(Name="normalizationTotal")]
        public double NormalizationTotal { get; set; }

        [DataMember(Name="normalizationType")]
        public DataNormalizationMethod NormalizationType { get; set; }

        [DataMember(Name="preventChartOverlap")]
        internal bool PreventChartOverlap { get; set; }

        /// <summary>
        /// May be null when the key is absent, so readers check it before using the pie size
        /// settings.
        /// </summary>
        [DataMember(Name="proportionalPieSizeOptions")]
        internal CIMProportionalPieSizeOptions ProportionalPieSizeOptions { get; set; }

        [DataMember(Name="useExclusionSymbol")]
        public bool UseExclusionSymbol { get; set; }
    }

    /// <summary>
    /// A plain holder for proportional pie sizing; the minimum size and minimum value are doubles
    /// taken as given.
    /// </summary>
    [Serializable, DataContract(Name="CIMProportionalPieSizeOptions")]
    internal sealed class CIMProportionalPieSizeOptions
    {
        [DataMember(Name="flanneryCompensation")]
        internal bool FlanneryCompensation { get; set; }

        [DataMember(Name="minimumSize")]
        internal double MinimumSize { get; set; }

        [DataMember(Name="minimumValue")]
        internal double MinimumValue { get; set; }

        [DataMember(Name="proportionalBySum")]
        internal bool ProportionalBySum { get; set; }

        [DataMember(Name="proportionalFieldName")]
        internal string ProportionalFieldName { get; set; }
    }

    /// <summary>
    /// Bundles an expression string with its name, title and return type; the class breaks renderer
    /// uses it for its value expression.
    /// </summary>
    [Serializable, DataContract(Name="CIMExpressionInfo")]
    internal sealed class CIMExpressionInfo
    {
        [DataMember(Name="expression")]
        internal string Expression { get; set; }

        [DataMember(Name="name")]
        internal string Name { get; set; }

        [DataMember(Name="returnType")]
        internal ExpressionReturnType ReturnType { get; set; }

        [DataMember(Name="title")]
        internal string Title { get; set; }
    }

    /// <summary>
    /// Base renderer contract with no members. The KnownType list names the six renderer types a
    /// member declared as CIMRenderer can hold; a renderer missing from it cannot be written
    /// through such a member.
    /// </summary>
    [Serializable, DataContract, KnownType(typeof(CIMChartRenderer)), KnownType(typeof(CIMClassBreaksRenderer)), KnownType(typeof(CIMDotDensityRenderer)), KnownType(typeof(CIMProportionalRenderer)), KnownType(typeof(CIMSimpleRenderer)), KnownType(typeof(CIMUniqueValueRenderer))]
    internal class CIMRenderer
    {
    }

    /// <summary>
    /// Stands on its own rather than deriving from CIMRenderer, so a TIN renderer cannot be placed
    /// where a CIMRenderer is expected.
    /// </summary>
    [Serializable, DataContract]
    internal class CIMTinRenderer
    {
    }

    /// <summary>
    /// One class of a class breaks renderer, holding its symbol, its labels and the upper bound of
    /// its value range.
    /// </summary>
    [Serializable, DataContract(Name="CIMClassBreak")]
    internal sealed class CIMClassBreak
    {
        [DataMember(Name="alternateSymbols")]
        internal CIMSymbolReference[] AlternateSymbols { get; set; }

        [DataMember(Name="criticalBreak")]
        internal bool CriticalBreak { get; set; }

        [DataMember(Name="description")]
        internal string Description { get; set; }

        [DataMember(Name="label")]
        internal string Label { get; set; }

        [DataMember(Name="symbol")]
        internal CIMSymbolReference Symbol { get; set; }

        /// <summary>
        /// Defaults to 0 when the key is missing, which would make such a break end at zero.
        /// </summary>
        [DataMember(Name="upperBound")]
        internal double UpperBound { get; set; }
    }

    /// <summary>
    /// Extends CIMRenderer and implements the exclusion, normalization and visual-variable
    /// interfaces. Breaks, MinimumBreak and the default symbol settings together describe the
    /// classification.
    /// </summary>
    [Serializable, DataContract(Name="CIMClassBreaksRenderer")]
    internal sealed class CIMClassBreaksRenderer : CIMRenderer, ICIMDataExclusion, ICIMDataNormalization, IVisualVariableRenderer
    {
        [DataMember(Name="backgroundSymbol")]
        internal CIMSymbolReference BackgroundSymbol { get; set; }

        [DataMember(Name="barrierWeight")]
        internal BarrierWeight BarrierWeight { get; set; }

        /// <summary>
        /// Null when the key is absent, in which case the renderer carries no classes.
        /// </summary>
        [DataMember(Name="breaks")]
        internal CIMClassBreak[] Breaks { get; set; }

        [DataMember(Name="classBreakType")]
        internal ClassBreakType ClassBreakType { get; set; }

        [DataMember(Name="classificationMethod")]
        internal ClassificationMethod ClassificationMethod { get; set; }

        [DataMember(Name="colorRamp")]
        internal CIMColorRamp ColorRamp { get; set; }

        [DataMember(Name="defaultDescription")]
        internal string DefaultDescription { get; set; }

        [DataMember(Name="defaultLabel")]
        internal string DefaultLabel { get; set; }

        [DataMember(Name="defaultSymbol")]
        internal CIMSymbolReference DefaultSymbol { get; set; }

        [DataMember(Name="exclusionClause")]
        public string ExclusionClause { get; set; }

        [DataMember(Name="exclusionDescription")]
        public string ExclusionDescription { get; set; }

        [DataMember(Name="exclusionLabel")]
        public string ExclusionLabel { get; set; }

        [DataMember(Name="exclusionSymbol")]
        public CIMSymbolReference ExclusionSymbol { get; set; }

        [DataMember(Name="field")]
        internal string Field { get; set; }

        [DataMember(Name="heading")]
        internal string Heading { get; set; }

        /// <summary>
        /// The lower bound of the first class, paired with the first break's UpperBound; for
        /// example a minimum of 0 and upper bounds 10 and 20 give the ranges 0 to 10 and 10 to 20.
        /// </summary>
        [DataMember(Name="minimumBreak")]
        internal double MinimumBreak { get; set; }

        [DataMember(Name="minimumLabel")]
        internal string MinimumLabel { get; set; }

        [DataMember(Name="normalizationField")]
        public string NormalizationField { get; set; }

        [DataMember(Name="normalizationTotal")]
        public double NormalizationTotal { get; set; }

        [DataMember(Name="normalizationType")]
        public DataNormalizationMethod NormalizationType { get; set; }

        /// <summary>
        /// Typed as the base CIMNumberFormat, so any format in that type's KnownType list, such as
        /// CIMRateFormat, can be stored and round-tripped here.
        /// </summary>
        [DataMember(Name="numberFormat")]
        internal CIMNumberFormat NumberFormat { get; set; }

        [DataMember(Name="polygonSymbolColorTarget")]
        internal PolygonSymbolColorTarget PolygonSymbolColorTarget { get; set; }

        [DataMember(Name="sampleSize")]
        internal int SampleSize { get; set; }

        [DataMember(Name="showClassGaps")]
        internal bool ShowClassGaps { get; set; }

        [DataMember(Name="showInAscendingOrder")]
        internal bool ShowInAscendingOrder { get; set; }

        /// <summary>
        /// A bool that reads as false when the key is missing, independent of whether DefaultSymbol
        /// is set.
        /// </summary>
        [DataMember(Name="useDefaultSymbol")]
        internal bool UseDefaultSymbol { get; set; }

        [DataMember(Name="useExclusionSymbol")]
        public bool UseExclusionSymbol { get; set; }

        /// <summary>
        /// Null when the renderer has no value expression.
        /// </summary>
        [DataMember(Name="valueExpressionInfo")]
        internal CIMExpressionInfo ValueExpressionInfo { get; set; }
    }
}
