/*
 * Declares data-contract classes that mirror CIM document objects: colors, color ramps, label
 * classes and placement settings, Maplex dictionaries and key-number groups, relates and a
 * standalone table. DataContractSerializer reads and writes them by the camelCase member names
 * given in each DataMember attribute. Polymorphism works through KnownType lists on each base
 * class, so a member typed as a base such as CIMColor or CIMColorRamp can carry any listed
 * subclass. The color classes share one flat Values array, and each subclass only adds read-only
 * properties naming positions in it, so those reads need Values filled first. Members marked
 * IgnoreDataMember are computed on read and never written.
 */
using System;
using System.CodeDom;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    // Begin CIMColor

    [Serializable]
    [KnownType(typeof(CIMLABColor))]
    [KnownType(typeof(CIMGrayColor))]
    [KnownType(typeof(CIMRGBColor))]
    [KnownType(typeof(CIMXYZColor))]
    [KnownType(typeof(CIMHSVColor))]
    [KnownType(typeof(CIMCMYKColor))]
    [KnownType(typeof(CIMHSLColor))]
    [DataContract]
    internal class CIMColor
    {
        /// <summary>
        /// The concrete class decides how the accessors read Values, not this value, and nothing
        /// here checks that the two agree.
        /// </summary>
        [DataMember(Name = "colorSpace")]
        internal CIMColorSpace ColorSpace { get; set; }

        /// <summary>
        /// In each subclass the components come first and alpha follows them. For example, a
        /// CIMRGBColor with Values {255, 0, 0, 100} gives R 255, G 0, B 0 and Alpha 100. A null
        /// array makes every accessor throw NullReferenceException, and an array shorter than the
        /// index read throws IndexOutOfRangeException.
        /// </summary>
        [DataMember(Name = "values")]
        internal double[] Values { get; set; }

        /// <summary>
        /// Use to get the alpha value
        /// </summary>
        [IgnoreDataMember]
        internal double Alpha
        {
            // Reads Values at the position the runtime type supplies through AlphaIndex, so one
            // getter serves every subclass: 1 for gray, 3 for the three-component spaces and 4 for
            // CMYK.
            get { return Values[AlphaIndex]; }
        }

        /// <summary>
        /// A get-only auto-property with no initializer, so on a plain CIMColor it returns 0 and
        /// Alpha reads the first value. Each subclass overrides it with the slot just after its own
        /// components.
        /// </summary>
        [IgnoreDataMember]
        protected virtual short AlphaIndex { get; }
    }

    [Serializable]
    [DataContract(Name = "CIMGrayColor")]
    internal sealed class CIMGrayColor : CIMColor
    {
        [IgnoreDataMember]
        internal double Level { get { return Values[0]; } }

        /// <summary>
        /// Gray has a single component, Level at index 0, so alpha sits at 1. A two-element array
        /// such as {128, 100} yields Level 128 and Alpha 100.
        /// </summary>
        [IgnoreDataMember]
        protected override short AlphaIndex { get { return 1; } }
    }

    [Serializable]
    [DataContract(Name = "CIMHSLColor")]
    internal sealed class CIMHSLColor : CIMColor
    {
        [IgnoreDataMember]
        internal double H { get { return Values[0]; } }

        [IgnoreDataMember]
        internal double S { get { return Values[1]; } }

        [IgnoreDataMember]
        internal double L { get { return Values[2]; } }

        [IgnoreDataMember]
        protected override short AlphaIndex { get { return 3; } }
    }

    [Serializable]
    [DataContract(Name = "CIMHSVColor")]
    internal sealed class CIMHSVColor : CIMColor
    {
        [IgnoreDataMember]
        internal double H { get { return Values[0]; } }

        [IgnoreDataMember]
        internal double S { get { return Values[1]; } }

        [IgnoreDataMember]
        internal double V { get { return Values[2]; } }

        [IgnoreDataMember]
        protected override short AlphaIndex { get { return 3; } }
    }

    [Serializable]
    [DataContract(Name = "CIMLABColor")]
    internal sealed class CIMLABColor : CIMColor
    {
        [IgnoreDataMember]
        internal double L { get { return Values[0]; } }

        [IgnoreDataMember]
        internal double A { get { return Values[1]; } }

        [IgnoreDataMember]
        internal double B { get { return Values[2]; } }

        [IgnoreDataMember]
        protected override short AlphaIndex { get { return 3; } }
    }

    [Serializable]
    [DataContract(Name = "CIMRGBColor")]
    internal sealed class CIMRGBColor : CIMColor
    {
        [IgnoreDataMember]
        internal double R { get { return Values[0]; } }

        [IgnoreDataMember]
        internal double G { get { return Values[1]; } }

        [IgnoreDataMember]
        internal double B { get { return Values[2]; } }

        [IgnoreDataMember]
        protected override short AlphaIndex { get { return 3; } }
    }

    [Serializable]
    [DataContract(Name = "CIMXYZColor")]
    internal sealed class CIMXYZColor : CIMColor
    {
        [IgnoreDataMember]
        internal double X { get { return Values[0]; } }

        [IgnoreDataMember]
        internal double Y { get { return Values[1]; } }

        [IgnoreDataMember]
        internal double Z { get { return Values[2]; } }

        [IgnoreDataMember]
        protected override short AlphaIndex { get { return 3; } }
    }

    [Serializable]
    [DataContract(Name = "CIMCMYKColor")]
    internal sealed class CIMCMYKColor : CIMColor
    {
        [IgnoreDataMember]
        internal double C { get { return Values[0]; } }

        [IgnoreDataMember]
        internal double M { get { return Values[1]; } }

        [IgnoreDataMember]
        internal double Y { get { return Values[2]; } }

        [IgnoreDataMember]
        internal double K { get { return Values[3]; } }

        /// <summary>
        /// CMYK has four components, so alpha moves to index 4 and Values must hold five elements
        /// for Alpha to be readable.
        /// </summary>
        [IgnoreDataMember]
        protected override short AlphaIndex { get { return 4; } }
    }

    // End CIMColor

    // Begin CIMValidationRule

    [Serializable]
    [DataContract]
    internal class CIMValidationRule
    {
    }

    // End CIMValidationRule

    #region Begin CIMColorRamp

    [Serializable]
    [KnownType(typeof(CIMContinuousColorRamp))]
    [KnownType(typeof(CIMLinearContinuousColorRamp))]
    [KnownType(typeof(CIMPolarContinuousColorRamp))]
    [KnownType(typeof(CIMFixedColorRamp))]
    [KnownType(typeof(CIMMultipartColorRamp))]
    [KnownType(typeof(CIMRandomHSVColorRamp))]
    [DataContract]
    internal class CIMColorRamp
    {
        /// <summary>
        /// Uses the same wire name as CIMColor.ColorSpace, and every ramp subclass inherits it from
        /// here.
        /// </summary>
        [DataMember(Name = "colorSpace")]
        internal CIMColorSpace ColorSpace { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CIMFixedColorRamp")]
    internal sealed class CIMFixedColorRamp : CIMColorRamp
    {
        /// <summary>
        /// Typed as the base CIMColor, so each element can be any subclass from the CIMColor
        /// KnownType list, and the serializer records which one it is.
        /// </summary>
        [DataMember(Name = "colors")]
        internal CIMColor[] Colors { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CIMMultipartColorRamp")]
    internal sealed class CIMMultipartColorRamp : CIMColorRamp
    {
        /// <summary>
        /// Elements are typed as the base ramp, so through the base KnownType list a multipart ramp
        /// may hold continuous, fixed, random or further multipart ramps.
        /// </summary>
        [DataMember(Name = "colorRamps")]
        internal CIMColorRamp[] ColorRamps { get; set; }

        [DataMember(Name = "weights")]
        internal double[] Weights { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CIMRandomHSVColorRamp")]
    internal sealed class CIMRandomHSVColorRamp : CIMColorRamp
    {
        /// <summary>
        /// Hue, saturation, value and alpha bounds are stored as float pairs. The code keeps no
        /// min-below-max rule, so the values stay exactly as they were read.
        /// </summary>
        [DataMember(Name = "minH")]
        internal float MinH { get; set; }

        [DataMember(Name = "maxH")]
        internal float MaxH { get; set; }

        [DataMember(Name = "minS")]
        internal float MinS { get; set; }

        [DataMember(Name = "maxS")]
        internal float MaxS { get; set; }

        [DataMember(Name = "minV")]
        internal float MinV { get; set; }

        [DataMember(Name = "maxV")]
        internal float MaxV { get; set; }

        [DataMember(Name = "minAlpha")]
        internal float MinAlpha { get; set; }

        [DataMember(Name = "maxAlpha")]
        internal float MaxAlpha { get; set; }

        [DataMember(Name = "seed")]
        internal int Seed { get; set; }
    }

    /// <summary>
    /// Repeats the KnownType entries for its two subclasses so that a member declared with this
    /// intermediate type, not only one declared as CIMColorRamp, can resolve them.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CIMLinearContinuousColorRamp))]
    [KnownType(typeof(CIMPolarContinuousColorRamp))]
    [DataContract]
    internal class CIMContinuousColorRamp : CIMColorRamp
    {
        /// <summary>
        /// FromColor and ToColor are both base-typed, so the two ends of the ramp may be different
        /// color subclasses.
        /// </summary>
        [DataMember(Name = "fromColor")]
        internal CIMColor FromColor { get; set; }

        [DataMember(Name = "toColor")]
        internal CIMColor ToColor { get; set; }

        [DataMember(Name = "primitiveName")]
        internal string PrimitiveName { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CIMLinearContinuousColorRamp")]
    internal sealed class CIMLinearContinuousColorRamp : CIMContinuousColorRamp
    {
    }

    [Serializable]
    [DataContract(Name = "CIMPolarContinuousColorRamp")]
    internal sealed class CIMPolarContinuousColorRamp : CIMContinuousColorRamp
    {
        /// <summary>
        /// Only the polar form carries an interpolation space and a direction. The linear subclass
        /// adds no members and differs from its parent only by its contract name.
        /// </summary>
        [DataMember(Name = "interpolationSpace")]
        internal ColorSpaceType InterpolationSpace { get; set; }

        [DataMember(Name = "polarDirection")]
        internal PolarDirection PolarDirection { get; set; }
    }

    #endregion End CIMColorRamp

    #region Begin CIMGeneralPlacementProperties

    /// <summary>
    /// The KnownType entries let a member declared with this base type be read as either the
    /// standard variant or the Maplex variant.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CIMStandardGeneralPlacementProperties))]
    [KnownType(typeof(CIMMaplexGeneralPlacementProperties))]
    [DataContract]
    internal class CIMGeneralPlacementProperties
    {
        [DataMember(Name = "drawUnplacedLabels")]
        internal bool DrawUnplacedLabels { get; set; }

        [DataMember(Name = "invertedLabelTolerance")]
        internal double InvertedLabelTolerance { get; set; }

        [DataMember(Name = "rotateLabelWithDisplay")]
        internal bool RotateLabelWithDisplay { get; set; }

        /// <summary>
        /// Accepts any CIMColor subclass through the CIMColor KnownType list.
        /// </summary>
        [DataMember(Name = "unplacedLabelColor")]
        internal CIMColor UnplacedLabelColor { get; set; }
    }
    #endregion End CIMGeneralPlacementProperties

    // Begin CIMLabelClass

    [Serializable]
    [DataContract(Name = "CIMLabelClass")]
    internal sealed class CIMLabelClass
    {
        /// <summary>
        /// The expression text is kept as a plain string, ExpressionEngine states how it is to be
        /// read, and nothing here parses or checks it.
        /// </summary>
        [DataMember(Name = "expression")]
        internal string Expression { get; set; }

        [DataMember(Name = "expressionEngine")]
        internal LabelExpressionEngine ExpressionEngine { get; set; }

        [DataMember(Name = "featuresToLabel")]
        internal FeaturesToLabel FeaturesToLabel { get; set; }

        /// <summary>
        /// Both scale bounds are doubles. A member absent from the input keeps the type default of
        /// 0, since the serializer does not run constructors or property initializers.
        /// </summary>
        [DataMember(Name = "maximumScale")]
        internal double MaximumScale { get; set; }

        [DataMember(Name = "minimumScale")]
        internal double MinimumScale { get; set; }

        [DataMember(Name = "name")]
        internal string Name { get; set; }

        [DataMember(Name = "priority")]
        internal int Priority { get; set; }

        [DataMember(Name = "textSymbol")]
        internal CIMSymbolReference TextSymbol { get; set; }

        [DataMember(Name = "useCodedValue")]
        internal bool UseCodedValue { get; set; }

        [DataMember(Name = "whereClause")]
        internal string WhereClause { get; set; }

        [DataMember(Name = "visibility")]
        internal bool Visibility { get; set; }

        /// <summary>
        /// The wire name is "iD", and data contract member names are matched case-sensitively, so
        /// input spelled any other way leaves ID at 0.
        /// </summary>
        [DataMember(Name = "iD")]
        internal int ID { get; set; }

        /// <summary>
        /// The Maplex and standard placement members sit side by side, and this class does not tie
        /// either one to the other settings.
        /// </summary>
        [DataMember(Name = "maplexLabelPlacementProperties")]
        internal CIMMaplexLabelPlacementProperties MaplexLabelPlacementProperties { get; set; }

        [DataMember(Name = "standardLabelPlacementProperties")]
        internal CIMStandardLabelPlacementProperties StandardLabelPlacementProperties { get; set; }
    }

    // End CIMLabelClass

    #region Begin CIMLabelPlacementProperties

    [Serializable]
    [DataContract]
    internal class CIMLabelPlacementProperties
    {
        [DataMember(Name = "featureType")]
        internal LabelFeatureType FeatureType { get; set; }
    }
    #endregion End CIMLabelPlacementProperties
#region Begin CIMMaplexDictionary
    [Serializable]
    [DataContract(Name = "CIMMaplexDictionary")]
    internal class CIMMaplexDictionary
    {
        [DataMember(Name = "name")]
        internal string Name { get; set; }

        /// <summary>
        /// The inner entry array is written under "maplexDictionary". The outer "dictionaries"
        /// member of CIMMaplexGeneralPlacementProperties holds whole dictionaries of this type.
        /// </summary>
        [DataMember(Name = "maplexDictionary")]
        internal CIMMaplexDictionaryEntry[] MaplexDictionary { get; set; }
    }
#endregion End CIMMaplexDictionary

#region Begin CIMMaplexDictionaryEntry
    [Serializable]
    [DataContract(Name = "CIMMaplexDictionaryEntry")]
    internal class CIMMaplexDictionaryEntry
    {
        [DataMember(Name = "abbreviation")]
        internal string Abbreviation { get; set; }

        [DataMember(Name = "text")]
        internal string Text { get; set; }

        [DataMember(Name = "maplexAbbreviationType")]
        internal MaplexAbbreviationType MaplexAbbreviationType { get; set; }
    }
#endregion End CIMMaplexDictionaryEntry

#region Begin CIMMaplexGeneralPlacementProperties
    [Serializable]
    [DataContract(Name = "CIMMaplexGeneralPlacementProperties")]
    internal class CIMMaplexGeneralPlacementProperties : CIMGeneralPlacementProperties
    {
        [DataMember(Name = "allowBorderOverlap")]
        internal bool AllowBorderOverlap { get; set; }

        [DataMember(Name = "dictionaries")]
        internal CIMMaplexDictionary[] Dictionaries { get; set; }

        [DataMember(Name = "keyNumberGroups")]
        internal CIMMaplexKeyNumberGroup[] KeyNumberGroups { get; set; }

        [DataMember(Name = "placementQuality")]
        internal MaplexQualityType PlacementQuality { get; set; }
    }
#endregion End CIMMaplexGeneralPlacementProperties

#region Begin CIMMaplexKeyNumberGroup
    [Serializable]
    [DataContract(Name = "CIMMaplexKeyNumberGroup")]
    internal class CIMMaplexKeyNumberGroup
    {
        [DataMember(Name = "name")]
        internal string Name { get; set; }

        [DataMember(Name = "delimiterCharacter")]
        internal string DelimiterCharacter { get; set; }

        [DataMember(Name = "horizontalAlignment")]
        internal MaplexKeyNumberHorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>
        /// The line bounds are plain ints with no check that MinimumNumberOfLines stays at or below
        /// MaximumNumberOfLines.
        /// </summary>
        [DataMember(Name = "maximumNumberOfLines")]
        internal int MaximumNumberOfLines { get; set; }

        [DataMember(Name = "minimumNumberOfLines")]
        internal int MinimumNumberOfLines { get; set; }

        [DataMember(Name = "numberResetType")]
        internal MaplexKeyNumberResetType NumberResetType { get; set; }

    }
#endregion End CIMMaplexKeyNumberGroup

#region CIMRelateInfo
    /// <summary>
    /// The single KnownType entry lets CIMStandaloneTable.Relates, which is typed with this base,
    /// carry CIMRelateInfo instances.
    /// </summary>
    [Serializable]
    [KnownType(typeof(CIMRelateInfo))]
    [DataContract]
    internal class CIMRelateInfoBase
    {
        [DataMember(Name = "dataConnection")]
        internal CIMDataConnection DataConnection { get; set; }

        [DataMember(Name = "primaryKey")]
        internal string PrimaryKey { get; set; }

        [DataMember(Name = "foreignKey")]
        internal string ForeignKey { get; set; }

        [DataMember(Name = "name")]
        internal string Name { get; set; }

        [DataMember(Name = "cardinality")]
        internal RelCardinality Cardinality { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CIMRelateInfo")]
    internal sealed class CIMRelateInfo : CIMRelateInfoBase
    {
    }
    #endregion End CIMRelateInfo

    #region Begin CIMStandaloneTable 
    /// <summary>
    /// Every property except ActiveDefinitionFilter is a data member under the camelCase name in
    /// its attribute. Absent members keep their type defaults after reading.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMStandaloneTable")]
    internal sealed class CIMStandaloneTable : CIMDefinition, ICIMTime, IDisplayTable
    {
        [DataMember(Name = "definitionExpression")]
        public string DefinitionExpression { get; set; }

        [DataMember(Name = "definitionExpressionName")]
        public string DefinitionExpressionName { get; set; }

        [DataMember(Name = "definitionFilterChoices")]
        public CIMDefinitionFilter[] DefinitionFilterChoices { get; set; }

        [DataMember(Name = "displayField")]
        public string DisplayField { get; set; }

        [DataMember(Name = "editable")]
        public bool Editable { get; set; }

        /// <summary>
        /// Typed with the base CIMRelateInfoBase, so its elements resolve through that class's
        /// KnownType list.
        /// </summary>
        [DataMember(Name = "relates")]
        public CIMRelateInfoBase[] Relates { get; set; }

        [DataMember(Name = "fieldDescriptions")]
        public CIMFieldDescription[] FieldDescriptions { get; set; }

        [DataMember(Name = "timeFields")]
        public CIMTimeTableDefinition TimeFields { get; set; }

        [DataMember(Name = "timeDefinition")]
        public CIMTimeDataDefinition TimeDefinition { get; set; }

        [DataMember(Name = "timeDisplayDefinition")]
        public CIMTimeDisplayDefinition TimeDisplayDefinition { get; set; }

        [DataMember(Name = "timeDimensionFields")]
        public CIMTimeDimensionDefinition TimeDimensionFields { get; set; }

        [DataMember(Name = "rangeDefinitions")]
        public CIMRangeDefinition[] RangeDefinitions { get; set; }

        [DataMember(Name = "activeRangeName")]
        public string ActiveRangeName { get; set; }

        [DataMember(Name = "selectRelatedData")]
        public bool SelectRelatedData { get; set; }

        [DataMember(Name = "bindVariables")]
        public CIMBindVariable[] BindVariables { get; set; }

        [DataMember(Name = "subtypeValue")]
        public int SubtypeValue { get; set; }

        [DataMember(Name = "useSubtypeValue")]
        public bool UseSubtypeValue { get; set; }

        [DataMember(Name = "displayExpressionInfo")]
        public CIMExpressionInfo DisplayExpressionInfo { get; set; }

        [DataMember(Name = "selectionSetURI")]
        public string SelectionSetURI { get; set; }

        /// <summary>
        /// Builds a fresh CIMDefinitionFilter on every read from DefinitionExpressionName and
        /// DefinitionExpression. It does not look in DefinitionFilterChoices, and edits to the
        /// returned object do not flow back to this table.
        /// </summary>
        [IgnoreDataMember]
        internal CIMDefinitionFilter ActiveDefinitionFilter
        {
            get
            {
                // For example, with DefinitionExpressionName "Active" and DefinitionExpression
                // "STATUS = 1", the result carries exactly that Name and DefinitionExpression. If
                // both are null, so are the filter's.
                return new CIMDefinitionFilter
                {
                    Name = DefinitionExpressionName,
                    DefinitionExpression = DefinitionExpression
                };
            }
        }

        [DataMember(Name = "dataConnection")]
        internal CIMDataConnection DataConnection { get; set; }

        [DataMember(Name = "description")]
        internal string Description { get; set; }

        /// <summary>
        /// From here down several property names differ from their wire names:
        /// autoGenerateRowTemplates, rowTemplates and serviceTableID. Renaming the C# property is
        /// harmless, but changing the Name string changes what is read and written.
        /// </summary>
        [DataMember(Name = "autoGenerateRowTemplates")]
        internal bool AutoGenerateTemplates { get; set; }

        [DataMember(Name = "rowTemplates")]
        internal CIMEditingTemplate[] EditingTemplates { get; set; }

        [DataMember(Name = "pageDefinition")]
        internal CIMPageDefinition PageDefinition { get; set; }

        /// <summary>
        /// Stored as an int, and it stays 0 when "serviceTableID" is missing from the input.
        /// </summary>
        [DataMember(Name = "serviceTableID")]
        internal int ServiceID { get; set; }

        [DataMember(Name = "showPopups")]
        internal bool ShowPopups { get; set; }

        [DataMember(Name = "popupInfo")]
        internal CIMPopupInfo PopupInfo { get; set; }

        [DataMember(Name = "charts")]
        internal CIMChart[] Charts { get; set; }

        /// <summary>
        /// Kept as an array, so the order and any repeated entries survive a round trip as written.
        /// </summary>
        [DataMember(Name = "customProperties")]
        internal CIMStringMap[] CustomProperties { get; set; }
    }

    #endregion End CIMStandaloneTable
}
