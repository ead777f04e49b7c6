namespace Metadata.Standards.NAP.General {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class EnumResources {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        internal EnumResources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Metadata.Standards.NAP.General.EnumResources", typeof(EnumResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string ResourceString1 {
            get {
                return ResourceManager.GetString("LISTCN_AarMetaValidatieDatum", resourceCulture);
            }
        }
        internal static string ResourceString2 {
            get {
                return ResourceManager.GetString("LISTCN_AardDigitaal", resourceCulture);
            }
        }
        internal static string ResourceString3 {
            get {
                return ResourceManager.GetString("LISTCN_AardGeoserie", resourceCulture);
            }
        }
        internal static string ResourceString4 {
            get {
                return ResourceManager.GetString("LISTCN_AardGeoservice", resourceCulture);
            }
        }
        internal static string ResourceString5 {
            get {
                return ResourceManager.GetString("LISTCN_AardWKT_AardVorm", resourceCulture);
            }
        }
        internal static string ResourceString6 {
            get {
                return ResourceManager.GetString("LISTCN_AardWKT_CoordinatenSysteem", resourceCulture);
            }
        }
        internal static string ResourceString7 {
            get {
                return ResourceManager.GetString("LISTCN_AardWKT_EnkelvoudigMeervoudig", resourceCulture);
            }
        }
        internal static string ResourceString8 {
            get {
                return ResourceManager.GetString("LISTCN_AardWKT_GeometryType", resourceCulture);
            }
        }
        internal static string ResourceString9 {
            get {
                return ResourceManager.GetString("LISTCN_AardWKT_SRSType", resourceCulture);
            }
        }
        internal static string ResourceString10 {
            get {
                return ResourceManager.GetString("LISTCN_AardbeperkingenGebruiksrechten", resourceCulture);
            }
        }
        internal static string ResourceString11 {
            get {
                return ResourceManager.GetString("LISTCN_BeleidsActiviteitType", resourceCulture);
            }
        }
        internal static string ResourceString12 {
            get {
                return ResourceManager.GetString("LISTCN_ContactFunctie", resourceCulture);
            }
        }
        internal static string ResourceString13 {
            get {
                return ResourceManager.GetString("LISTCN_CoordinatenSysteem", resourceCulture);
            }
        }
        internal static string ResourceString14 {
            get {
                return ResourceManager.GetString("LISTCN_DatasetMaterialClass", resourceCulture);
            }
        }
        internal static string ResourceString15 {
            get {
                return ResourceManager.GetString("LISTCN_DimensiesWaardes", resourceCulture);
            }
        }
        internal static string ResourceString16 {
            get {
                return ResourceManager.GetString("LISTCN_EDAG_Rol", resourceCulture);
            }
        }
        internal static string ResourceString17 {
            get {
                return ResourceManager.GetString("LISTCN_ElementType", resourceCulture);
            }
        }
        internal static string ResourceString18 {
            get {
                return ResourceManager.GetString("LISTCN_EnumerationType", resourceCulture);
            }
        }
        internal static string ResourceString19 {
            get {
                return ResourceManager.GetString("LISTCN_EsPeriodeAccuracyQuantitativeResult", resourceCulture);
            }
        }
        internal static string ResourceString20 {
            get {
                return ResourceManager.GetString("LISTCN_ExtraElementen", resourceCulture);
            }
        }
        internal static string ResourceString21 {
            get {
                return ResourceManager.GetString("LISTCN_GeneriekAccuracyQuantitativeResult", resourceCulture);
            }
        }
        internal static string ResourceString22 {
            get {
                return ResourceManager.GetString("LISTCN_GerelateerdeResource", resourceCulture);
            }
        }
        internal static string ResourceString23 {
            get {
                return ResourceManager.GetString("LISTCN_Gratis", resourceCulture);
            }
        }
        internal static string ResourceString24 {
            get {
                return ResourceManager.GetString("LISTCN_Handelingsperspectief", resourceCulture);
            }
        }
        internal static string ResourceString25 {
            get {
                return ResourceManager.GetString("LISTCN_HierarchieNiveau", resourceCulture);
            }
        }
        internal static string ResourceString26 {
            get {
                return ResourceManager.GetString("LISTCN_INSPIREThemaxsdBbService", resourceCulture);
            }
        }
        internal static string ResourceString27 {
            get {
                return ResourceManager.GetString("LISTCN_INSPIREtrefwoord", resourceCulture);
            }
        }
        internal static string ResourceString28 {
            get {
                return ResourceManager.GetString("LISTCN_Identificatie", resourceCulture);
            }
        }
        internal static string ResourceString29 {
            get {
                return ResourceManager.GetString("LISTCN_IndicatorAanwezigheidOnvolkomenheidenResultaten", resourceCulture);
            }
        }
        internal static string ResourceString30 {
            get {
                return ResourceManager.GetString("LISTCN_IndicatorCompleetheid", resourceCulture);
            }
        }
        internal static string ResourceString31 {
            get {
                return ResourceManager.GetString("LISTCN_KeyConceptRelatieType", resourceCulture);
            }
        }
        internal static string ResourceString32 {
            get {
                return ResourceManager.GetString("LISTCN_KeywordRelatieType", resourceCulture);
            }
        }
        internal static string ResourceString33 {
            get {
                return ResourceManager.GetString("LISTCN_KlDeelnameInitiatief", resourceCulture);
            }
        }
        internal static string ResourceString34 {
            get {
                return ResourceManager.GetString("LISTCN_KlDigitaleOpmaak", resourceCulture);
            }
        }
        internal static string ResourceString35 {
            get {
                return ResourceManager.GetString("LISTCN_KlRaakvlak", resourceCulture);
            }
        }
        internal static string ResourceString36 {
            get {
                return ResourceManager.GetString("LISTCN_KlStatus", resourceCulture);
            }
        }
        internal static string ResourceString37 {
            get {
                return ResourceManager.GetString("LISTCN_KlThema", resourceCulture);
            }
        }
        internal static string ResourceString38 {
            get {
                return ResourceManager.GetString("LISTCN_KlThemaStandBeleid", resourceCulture);
            }
        }
        internal static string ResourceString39 {
            get {
                return ResourceManager.GetString("LISTCN_KlVerzameld", resourceCulture);
            }
        }
        internal static string ResourceString40 {
            get {
                return ResourceManager.GetString("LISTCN_LE_GeschutHoger", resourceCulture);
            }
        }
        internal static string ResourceString41 {
            get {
                return ResourceManager.GetString("LISTCN_LE_GeschutObject", resourceCulture);
            }
        }
        internal static string ResourceString42 {
            get {
                return ResourceManager.GetString("LISTCN_LE_Custom", resourceCulture);
            }
        }
        internal static string ResourceString43 {
            get {
                return ResourceManager.GetString("LISTCN_LE_LidStaten", resourceCulture);
            }
        }
        internal static string ResourceString44 {
            get {
                return ResourceManager.GetString("LISTCN_LE_Nederlandstalig", resourceCulture);
            }
        }
        internal static string ResourceString45 {
            get {
                return ResourceManager.GetString("LISTCN_LokaalMetadatabeleidCategorie", resourceCulture);
            }
        }
        internal static string ResourceString46 {
            get {
                return ResourceManager.GetString("LISTCN_MD_AanvullendeDienst_CoverageExtent", resourceCulture);
            }
        }
        internal static string ResourceString47 {
            get {
                return ResourceManager.GetString("LISTCN_MD_AanvullendeDienst_CoverageGridSpatialRepresentation", resourceCulture);
            }
        }
        internal static string ResourceString48 {
            get {
                return ResourceManager.GetString("LISTCN_MD_AanvullendeDienst_InterpolationType", resourceCulture);
            }
        }
        internal static string ResourceString49 {
            get {
                return ResourceManager.GetString("LISTCN_MD_AanvullendeDienst_MaxGetCoverage", resourceCulture);
            }
        }
        internal static string ResourceString50 {
            get {
                return ResourceManager.GetString("LISTCN_MD_AanvullendeDienst_OutputFormat", resourceCulture);
            }
        }
        internal static string ResourceString51 {
            get {
                return ResourceManager.GetString("LISTCN_MD_AanvullendeDienst_RangeElementDescription", resourceCulture);
            }
        }
        internal static string ResourceString52 {
            get {
                return ResourceManager.GetString("LISTCN_MD_AanvullendeDienst_ReferenceSystemType", resourceCulture);
            }
        }
        internal static string ResourceString53 {
            get {
                return ResourceManager.GetString("LISTCN_MD_AanvullendeDienst_ReferenceSystem_ObjectIdentifier", resourceCulture);
            }
        }
        internal static string ResourceString54 {
            get {
                return ResourceManager.GetString("LISTCN_MD_AccessConstraints", resourceCulture);
            }
        }
        internal static string ResourceString55 {
            get {
                return ResourceManager.GetString("LISTCN_MD_ActiviteitGebruik", resourceCulture);
            }
        }
        internal static string ResourceString56 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Anchor_Type", resourceCulture);
            }
        }
        internal static string ResourceString57 {
            get {
                return ResourceManager.GetString("LISTCN_MD_AreaDescription", resourceCulture);
            }
        }
        internal static string ResourceString58 {
            get {
                return ResourceManager.GetString("LISTCN_MD_AttributeAccuracyQuantitativeResult", resourceCulture);
            }
        }
        internal static string ResourceString59 {
            get {
                return ResourceManager.GetString("LISTCN_MD_ClasseringStatus", resourceCulture);
            }
        }
        internal static string ResourceString60 {
            get {
                return ResourceManager.GetString("LISTCN_MD_ConversieVanMeerderheid", resourceCulture);
            }
        }
        internal static string ResourceString61 {
            get {
                return ResourceManager.GetString("LISTCN_MD_CoverageProcessStep", resourceCulture);
            }
        }
        internal static string ResourceString62 {
            get {
                return ResourceManager.GetString("LISTCN_MD_CoverageType", resourceCulture);
            }
        }
        internal static string ResourceString63 {
            get {
                return ResourceManager.GetString("LISTCN_MD_CoverageType_PointResolutie", resourceCulture);
            }
        }
        internal static string ResourceString64 {
            get {
                return ResourceManager.GetString("LISTCN_MD_DCP", resourceCulture);
            }
        }
        internal static string ResourceString65 {
            get {
                return ResourceManager.GetString("LISTCN_MD_DataQualityScope", resourceCulture);
            }
        }
        internal static string ResourceString66 {
            get {
                return ResourceManager.GetString("LISTCN_MD_DatasetCharacterSet", resourceCulture);
            }
        }
        internal static string ResourceString67 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Date", resourceCulture);
            }
        }
        internal static string ResourceString68 {
            get {
                return ResourceManager.GetString("LISTCN_MD_DatumQuantitativeErrMeasure", resourceCulture);
            }
        }
        internal static string ResourceString69 {
            get {
                return ResourceManager.GetString("LISTCN_MD_DetailBron", resourceCulture);
            }
        }
        internal static string ResourceString70 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Dimension", resourceCulture);
            }
        }
        internal static string ResourceString71 {
            get {
                return ResourceManager.GetString("LISTCN_MD_DistanceType", resourceCulture);
            }
        }
        internal static string ResourceString72 {
            get {
                return ResourceManager.GetString("LISTCN_MD_EvaluatieMethodeCompleetheidCommissie", resourceCulture);
            }
        }
        internal static string ResourceString73 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Functie", resourceCulture);
            }
        }
        internal static string ResourceString74 {
            get {
                return ResourceManager.GetString("LISTCN_MD_GCO_Type", resourceCulture);
            }
        }
        internal static string ResourceString75 {
            get {
                return ResourceManager.GetString("LISTCN_MD_GeneriekNiveau", resourceCulture);
            }
        }
        internal static string ResourceString76 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Geometry", resourceCulture);
            }
        }
        internal static string ResourceString77 {
            get {
                return ResourceManager.GetString("LISTCN_MD_GmdUsageType", resourceCulture);
            }
        }
        internal static string ResourceString78 {
            get {
                return ResourceManager.GetString("LISTCN_MD_IndirectCoordinateReference", resourceCulture);
            }
        }
        internal static string ResourceString79 {
            get {
                return ResourceManager.GetString("LISTCN_MD_InspireDatasetThema_V2", resourceCulture);
            }
        }
        internal static string ResourceString80 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Inspire_Punten", resourceCulture);
            }
        }
        internal static string ResourceString81 {
            get {
                return ResourceManager.GetString("LISTCN_MD_InvokeMethod", resourceCulture);
            }
        }
        internal static string ResourceString82 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Keyword_Type", resourceCulture);
            }
        }
        internal static string ResourceString83 {
            get {
                return ResourceManager.GetString("LISTCN_MD_LevelDescription", resourceCulture);
            }
        }
        internal static string ResourceString84 {
            get {
                return ResourceManager.GetString("LISTCN_MD_MDSpatialRepresentation", resourceCulture);
            }
        }
        internal static string ResourceString85 {
            get {
                return ResourceManager.GetString("LISTCN_MD_MaintenanceFrequency", resourceCulture);
            }
        }
        internal static string ResourceString86 {
            get {
                return ResourceManager.GetString("LISTCN_MD_MediumDensityUnits", resourceCulture);
            }
        }
        internal static string ResourceString87 {
            get {
                return ResourceManager.GetString("LISTCN_MD_MediumFormat", resourceCulture);
            }
        }
        internal static string ResourceString88 {
            get {
                return ResourceManager.GetString("LISTCN_MD_MediumNote", resourceCulture);
            }
        }
        internal static string ResourceString89 {
            get {
                return ResourceManager.GetString("LISTCN_MD_MediumToepassing", resourceCulture);
            }
        }
        internal static string ResourceString90 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Metadata", resourceCulture);
            }
        }
        internal static string ResourceString91 {
            get {
                return ResourceManager.GetString("LISTCN_MD_MetadataBeperkingscode", resourceCulture);
            }
        }
        internal static string ResourceString92 {
            get {
                return ResourceManager.GetString("LISTCN_MD_MetadataEmbeddedType", resourceCulture);
            }
        }
        internal static string ResourceString93 {
            get {
                return ResourceManager.GetString("LISTCN_MD_MetadataInvocationType", resourceCulture);
            }
        }
        internal static string ResourceString94 {
            get {
                return ResourceManager.GetString("LISTCN_MD_MetadataVersie", resourceCulture);
            }
        }
        internal static string ResourceString95 {
            get {
                return ResourceManager.GetString("LISTCN_MD_MultiplicityRelatie", resourceCulture);
            }
        }
        internal static string ResourceString96 {
            get {
                return ResourceManager.GetString("LISTCN_MD_MultiplicityRelatie_Enumeratie", resourceCulture);
            }
        }
        internal static string ResourceString97 {
            get {
                return ResourceManager.GetString("LISTCN_MD_NoGmdUsageType", resourceCulture);
            }
        }
        internal static string ResourceString98 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Opsommingtype", resourceCulture);
            }
        }
        internal static string ResourceString99 {
            get {
                return ResourceManager.GetString("LISTCN_MD_OperatieTypeOfTrans", resourceCulture);
            }
        }
        internal static string ResourceString100 {
            get {
                return ResourceManager.GetString("LISTCN_MD_OperatieTypeOfTrans2", resourceCulture);
            }
        }
        internal static string ResourceString101 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Options", resourceCulture);
            }
        }
        internal static string ResourceString102 {
            get {
                return ResourceManager.GetString("LISTCN_MD_OtherConstraints", resourceCulture);
            }
        }
        internal static string ResourceString103 {
            get {
                return ResourceManager.GetString("LISTCN_MD_PixelOrientationCSW", resourceCulture);
            }
        }
        internal static string ResourceString104 {
            get {
                return ResourceManager.GetString("LISTCN_MD_PointInPixel", resourceCulture);
            }
        }
        internal static string ResourceString105 {
            get {
                return ResourceManager.GetString("LISTCN_MD_PositionalAccuracyQuantitativeResult", resourceCulture);
            }
        }
        internal static string ResourceString106 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Protocol", resourceCulture);
            }
        }
        internal static string ResourceString107 {
            get {
                return ResourceManager.GetString("LISTCN_MD_PublicRecordType", resourceCulture);
            }
        }
        internal static string ResourceString108 {
            get {
                return ResourceManager.GetString("LISTCN_MD_RecordType", resourceCulture);
            }
        }
        internal static string ResourceString109 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Referentiesysteem_GeoRef_EPSG", resourceCulture);
            }
        }
        internal static string ResourceString110 {
            get {
                return ResourceManager.GetString("LISTCN_MD_RelationType", resourceCulture);
            }
        }
        internal static string ResourceString111 {
            get {
                return ResourceManager.GetString("LISTCN_MD_RelatieType", resourceCulture);
            }
        }
        internal static string ResourceString112 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Resourcetype", resourceCulture);
            }
        }
        internal static string ResourceString113 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Restrictions", resourceCulture);
            }
        }
        internal static string ResourceString114 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Rol", resourceCulture);
            }
        }
        internal static string ResourceString115 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Scope", resourceCulture);
            }
        }
        internal static string ResourceString116 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Security", resourceCulture);
            }
        }
        internal static string ResourceString117 {
            get {
                return ResourceManager.GetString("LISTCN_MD_ServiceClassificatieEnGeoserviceType", resourceCulture);
            }
        }
        internal static string ResourceString118 {
            get {
                return ResourceManager.GetString("LISTCN_MD_ServiceOperatieType", resourceCulture);
            }
        }
        internal static string ResourceString119 {
            get {
                return ResourceManager.GetString("LISTCN_MD_SpatialRepresentationType", resourceCulture);
            }
        }
        internal static string ResourceString120 {
            get {
                return ResourceManager.GetString("LISTCN_MD_SpatialResolution", resourceCulture);
            }
        }
        internal static string ResourceString121 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Statusresource", resourceCulture);
            }
        }
        internal static string ResourceString122 {
            get {
                return ResourceManager.GetString("LISTCN_MD_TVP_Type", resourceCulture);
            }
        }
        internal static string ResourceString123 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Taal", resourceCulture);
            }
        }
        internal static string ResourceString124 {
            get {
                return ResourceManager.GetString("LISTCN_MD_TemporalAccuracyQuantitativeResult", resourceCulture);
            }
        }
        internal static string ResourceString125 {
            get {
                return ResourceManager.GetString("LISTCN_MD_TopologyLevel", resourceCulture);
            }
        }
        internal static string ResourceString126 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Type", resourceCulture);
            }
        }
        internal static string ResourceString127 {
            get {
                return ResourceManager.GetString("LISTCN_MD_TypeDigitaal", resourceCulture);
            }
        }
        internal static string ResourceString128 {
            get {
                return ResourceManager.GetString("LISTCN_MD_TypeFysiek", resourceCulture);
            }
        }
        internal static string ResourceString129 {
            get {
                return ResourceManager.GetString("LISTCN_MD_TypeNaam", resourceCulture);
            }
        }
        internal static string ResourceString130 {
            get {
                return ResourceManager.GetString("LISTCN_MD_URLFunctionType", resourceCulture);
            }
        }
        internal static string ResourceString131 {
            get {
                return ResourceManager.GetString("LISTCN_MD_UUID_Type", resourceCulture);
            }
        }
        internal static string ResourceString132 {
            get {
                return ResourceManager.GetString("LISTCN_MD_UomDensity", resourceCulture);
            }
        }
        internal static string ResourceString133 {
            get {
                return ResourceManager.GetString("LISTCN_MD_UomLength", resourceCulture);
            }
        }
        internal static string ResourceString134 {
            get {
                return ResourceManager.GetString("LISTCN_MD_UsageActiviteit", resourceCulture);
            }
        }
        internal static string ResourceString135 {
            get {
                return ResourceManager.GetString("LISTCN_MD_VectorGeometry_GeometricObjectType", resourceCulture);
            }
        }
        internal static string ResourceString136 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Volgorde", resourceCulture);
            }
        }
        internal static string ResourceString137 {
            get {
                return ResourceManager.GetString("LISTCN_MetaRelatieSoort", resourceCulture);
            }
        }
        internal static string ResourceString138 {
            get {
                return ResourceManager.GetString("LISTCN_MultiplicityRelatie", resourceCulture);
            }
        }
        internal static string ResourceString139 {
            get {
                return ResourceManager.GetString("LISTCN_NEN1878Service", resourceCulture);
            }
        }
        internal static string ResourceString140 {
            get {
                return ResourceManager.GetString("LISTCN_NEN3610ElementType", resourceCulture);
            }
        }
        internal static string ResourceString141 {
            get {
                return ResourceManager.GetString("LISTCN_NameType", resourceCulture);
            }
        }
        internal static string ResourceString142 {
            get {
                return ResourceManager.GetString("LISTCN_OVGInjectieAuteurs", resourceCulture);
            }
        }
        internal static string ResourceString143 {
            get {
                return ResourceManager.GetString("LISTCN_OnderwerpGemeenschappelijkeTaxonomieConcepten", resourceCulture);
            }
        }
        internal static string ResourceString144 {
            get {
                return ResourceManager.GetString("LISTCN_OnlineFunction", resourceCulture);
            }
        }
        internal static string ResourceString145 {
            get {
                return ResourceManager.GetString("LISTCN_OnlineResource", resourceCulture);
            }
        }
        internal static string ResourceString146 {
            get {
                return ResourceManager.GetString("LISTCN_OnlineTechnischeSpecificatie", resourceCulture);
            }
        }
        internal static string ResourceString147 {
            get {
                return ResourceManager.GetString("LISTCN_OntologieTaxonomieSets", resourceCulture);
            }
        }
        internal static string ResourceString148 {
            get {
                return ResourceManager.GetString("LISTCN_OperationMetadata", resourceCulture);
            }
        }
        internal static string ResourceString149 {
            get {
                return ResourceManager.GetString("LISTCN_OrganisatieAuteurIdTwoSets", resourceCulture);
            }
        }
        internal static string ResourceString150 {
            get {
                return ResourceManager.GetString("LISTCN_OrganisatieAuteurId", resourceCulture);
            }
        }
        internal static string ResourceString151 {
            get {
                return ResourceManager.GetString("LISTCN_OrganisatieAuteursId", resourceCulture);
            }
        }
        internal static string ResourceString152 {
            get {
                return ResourceManager.GetString("LISTCN_Persoonsgegevens", resourceCulture);
            }
        }
        internal static string ResourceString153 {
            get {
                return ResourceManager.GetString("LISTCN_PersoonsgegevensRelatieType", resourceCulture);
            }
        }
        internal static string ResourceString154 {
            get {
                return ResourceManager.GetString("LISTCN_QualityDomain", resourceCulture);
            }
        }
        internal static string ResourceString155 {
            get {
                return ResourceManager.GetString("LISTCN_QualityItem_TypedList", resourceCulture);
            }
        }
        internal static string ResourceString156 {
            get {
                return ResourceManager.GetString("LISTCN_QualityMeasureType", resourceCulture);
            }
        }
        internal static string ResourceString157 {
            get {
                return ResourceManager.GetString("LISTCN_QualityValue", resourceCulture);
            }
        }
        internal static string ResourceString158 {
            get {
                return ResourceManager.GetString("LISTCN_RasterdatasetRepresentatietype", resourceCulture);
            }
        }
        internal static string ResourceString159 {
            get {
                return ResourceManager.GetString("LISTCN_RelatieSoort", resourceCulture);
            }
        }
        internal static string ResourceString160 {
            get {
                return ResourceManager.GetString("LISTCN_ResponsiblePartyRole", resourceCulture);
            }
        }
        internal static string ResourceString161 {
            get {
                return ResourceManager.GetString("LISTCN_RolType", resourceCulture);
            }
        }
        internal static string ResourceString162 {
            get {
                return ResourceManager.GetString("LISTCN_ScopeCode", resourceCulture);
            }
        }
        internal static string ResourceString163 {
            get {
                return ResourceManager.GetString("LISTCN_SpecificatieVersie", resourceCulture);
            }
        }
        internal static string ResourceString164 {
            get {
                return ResourceManager.GetString("LISTCN_SupplementalInformation", resourceCulture);
            }
        }
        internal static string ResourceString165 {
            get {
                return ResourceManager.GetString("LISTCN_TaalCodelijst", resourceCulture);
            }
        }
        internal static string ResourceString166 {
            get {
                return ResourceManager.GetString("LISTCN_TaalGeografischetekst", resourceCulture);
            }
        }
        internal static string ResourceString167 {
            get {
                return ResourceManager.GetString("LISTCN_TaalWaarden", resourceCulture);
            }
        }
        internal static string ResourceString168 {
            get {
                return ResourceManager.GetString("LISTCN_Tijdsreferentie", resourceCulture);
            }
        }
        internal static string ResourceString169 {
            get {
                return ResourceManager.GetString("LISTCN_TopicCategory", resourceCulture);
            }
        }
        internal static string ResourceString170 {
            get {
                return ResourceManager.GetString("LISTCN_Tweedeling", resourceCulture);
            }
        }
        internal static string ResourceString171 {
            get {
                return ResourceManager.GetString("LISTCN_TypeAssociatie", resourceCulture);
            }
        }
        internal static string ResourceString172 {
            get {
                return ResourceManager.GetString("LISTCN_URIType", resourceCulture);
            }
        }
        internal static string ResourceString173 {
            get {
                return ResourceManager.GetString("LISTCN_UseCaseName_STARTEN", resourceCulture);
            }
        }
        internal static string ResourceString174 {
            get {
                return ResourceManager.GetString("LISTCN_ValidatieService", resourceCulture);
            }
        }
        internal static string ResourceString175 {
            get {
                return ResourceManager.GetString("LISTCN_VectordatasetTopologieniveau", resourceCulture);
            }
        }
        internal static string ResourceString176 {
            get {
                return ResourceManager.GetString("LISTCN_VeldInhoud", resourceCulture);
            }
        }
        internal static string ResourceString177 {
            get {
                return ResourceManager.GetString("LISTCN_OperationMetadata", resourceCulture);
            }
        }
        internal static string ResourceString178 {
            get {
                return ResourceManager.GetString("LISTCN_VersviaCodeLijstWaaarden", resourceCulture);
            }
        }
        internal static string ResourceString179 {
            get {
                return ResourceManager.GetString("LISTCN_VersviaElementType", resourceCulture);
            }
        }
        internal static string ResourceString180 {
            get {
                return ResourceManager.GetString("LISTCN_VersviaRelatieType", resourceCulture);
            }
        }
        internal static string ResourceString181 {
            get {
                return ResourceManager.GetString("LISTCN_VersviaVeldType", resourceCulture);
            }
        }
        internal static string ResourceString182 {
            get {
                return ResourceManager.GetString("LISTCN_WegrestrictieType", resourceCulture);
            }
        }
        internal static string ResourceString183 {
            get {
                return ResourceManager.GetString("LISTCN_XmlListConceptenSchema", resourceCulture);
            }
        }
        internal static string ResourceString184 {
            get {
                return ResourceManager.GetString("LISTCN_YesNo", resourceCulture);
            }
        }
        internal static string ResourceString185 {
            get {
                return ResourceManager.GetString("LISTCN_ZorggebruikType", resourceCulture);
            }
        }
        internal static string ResourceString186 {
            get {
                return ResourceManager.GetString("LISTCN_bo_stintlandelijkev誰istId", resourceCulture);
            }
        }
        internal static string ResourceString187 {
            get {
                return ResourceManager.GetString("LISTCN_cp_KlThemainspirebijlage1", resourceCulture);
            }
        }
        internal static string ResourceString188 {
            get {
                return ResourceManager.GetString("LISTCN_cp_KlThemainspirebijlage23", resourceCulture);
            }
        }
        internal static string ResourceString189 {
            get {
                return ResourceManager.GetString("LISTCN_sl_stddatastandardisatievoorwaarden", resourceCulture);
            }
        }
        internal static string ResourceString190 {
            get {
                return ResourceManager.GetString("LISTCN_sl_stddigimetadatanormen", resourceCulture);
            }
        }
        internal static string ResourceString191 {
            get {
                return ResourceManager.GetString("LISTCN_tr_tkl_thesaurus_geo_termen", resourceCulture);
            }
        }
        internal static string ResourceString192 {
            get {
                return ResourceManager.GetString("LISTCN_xsDouble", resourceCulture);
            }
        }
        internal static string ResourceString193 {
            get {
                return ResourceManager.GetString("LISTCN_xsString", resourceCulture);
            }
        }
        internal static string ResourceString194 {
            get {
                return ResourceManager.GetString("ResourceString194", resourceCulture);
            }
        }
        internal static string ResourceString195 {
            get {
                return ResourceManager.GetString("ResourceString195", resourceCulture);
            }
        }
        internal static string ResourceString196 {
            get {
                return ResourceManager.GetString("ResourceString196", resourceCulture);
            }
        }
        internal static string ResourceString197 {
            get {
                return ResourceManager.GetString("ResourceString197", resourceCulture);
            }
        }
        internal static string ResourceString198 {
            get {
                return ResourceManager.GetString("ResourceString198", resourceCulture);
            }
        }
        internal static string ResourceString199 {
            get {
                return ResourceManager.GetString("ResourceString199", resourceCulture);
            }
        }
        internal static string ResourceString200 {
            get {
                return ResourceManager.GetString("ResourceString200", resourceCulture);
            }
        }
        internal static string ResourceString201 {
            get {
                return ResourceManager.GetString("ResourceString201", resourceCulture);
            }
        }
        internal static string ResourceString202 {
            get {
                return ResourceManager.GetString("ResourceString202", resourceCulture);
            }
        }
        internal static string ResourceString203 {
            get {
                return ResourceManager.GetString("ResourceString203", resourceCulture);
            }
        }
        internal static string ResourceString204 {
            get {
                return ResourceManager.GetString("ResourceString204", resourceCulture);
            }
        }
        internal static string ResourceString205 {
            get {
                return ResourceManager.GetString("ResourceString205", resourceCulture);
            }
        }
        internal static string ResourceString206 {
            get {
                return ResourceManager.GetString("ResourceString206", resourceCulture);
            }
        }
        internal static string ResourceString207 {
            get {
                return ResourceManager.GetString("ResourceString207", resourceCulture);
            }
        }
        internal static string ResourceString208 {
            get {
                return ResourceManager.GetString("ResourceString208", resourceCulture);
            }
        }
        internal static string ResourceString209 {
            get {
                return ResourceManager.GetString("ResourceString209", resourceCulture);
            }
        }
        internal static string ResourceString210 {
            get {
                return ResourceManager.GetString("ResourceString210", resourceCulture);
            }
        }
        internal static string ResourceString211 {
            get {
                return ResourceManager.GetString("ResourceString211", resourceCulture);
            }
        }
        internal static string ResourceString212 {
            get {
                return ResourceManager.GetString("ResourceString212", resourceCulture);
            }
        }
        internal static string ResourceString213 {
            get {
                return ResourceManager.GetString("ResourceString213", resourceCulture);
            }
        }
        internal static string ResourceString214 {
            get {
                return ResourceManager.GetString("LISTCN_MD_Taal", resourceCulture);
            }
        }
        internal static string ResourceString215 {
            get {
                return ResourceManager.GetString("ResourceString215", resourceCulture);
            }
        }
        internal static string ResourceString216 {
            get {
                return ResourceManager.GetString("LISTCN_KlDeelnameInitiatief", resourceCulture);
            }
        }
        internal static string ResourceString217 {
            get {
                return ResourceManager.GetString("ResourceString217", resourceCulture);
            }
        }
        internal static string ResourceString218 {
            get {
                return ResourceManager.GetString("ResourceString218", resourceCulture);
            }
        }
        internal static string ResourceString219 {
            get {
                return ResourceManager.GetString("ResourceString219", resourceCulture);
            }
        }
        internal static string ResourceString220 {
            get {
                return ResourceManager.GetString("ResourceString196", resourceCulture);
            }
        }
        internal static string ResourceString221 {
            get {
                return ResourceManager.GetString("ResourceString221", resourceCulture);
            }
        }
        internal static string ResourceString222 {
            get {
                return ResourceManager.GetString("ResourceString222", resourceCulture);
            }
        }
        internal static string ResourceString223 {
            get {
                return ResourceManager.GetString("ResourceString223", resourceCulture);
            }
        }
        internal static string ResourceString224 {
            get {
                return ResourceManager.GetString("ResourceString224", resourceCulture);
            }
        }
        internal static string ResourceString225 {
            get {
                return ResourceManager.GetString("ResourceString225", resourceCulture);
            }
        }
        internal static string ResourceString226 {
            get {
                return ResourceManager.GetString("ResourceString226", resourceCulture);
            }
        }
        internal static string ResourceString227 {
            get {
                return ResourceManager.GetString("ResourceString227", resourceCulture);
            }
        }
        internal static string ResourceString228 {
            get {
                return ResourceManager.GetString("ResourceString228", resourceCulture);
            }
        }
        internal static string ResourceString229 {
            get {
                return ResourceManager.GetString("ResourceString229", resourceCulture);
            }
        }
        internal static string ResourceString230 {
            get {
                return ResourceManager.GetString("ResourceString230", resourceCulture);
            }
        }
        internal static string ResourceString231 {
            get {
                return ResourceManager.GetString("ResourceString231", resourceCulture);
            }
        }
        internal static string ResourceString232 {
            get {
                return ResourceManager.GetString("ResourceString232", resourceCulture);
            }
        }
        internal static string ResourceString233 {
            get {
                return ResourceManager.GetString("ResourceString233", resourceCulture);
            }
        }
        internal static string ResourceString234 {
            get {
                return ResourceManager.GetString("ResourceString234", resourceCulture);
            }
        }
        internal static string ResourceString235 {
            get {
                return ResourceManager.GetString("ResourceString235", resourceCulture);
            }
        }
        internal static string ResourceString236 {
            get {
                return ResourceManager.GetString("ResourceString236", resourceCulture);
            }
        }
        internal static string ResourceString237 {
            get {
                return ResourceManager.GetString("ResourceString237", resourceCulture);
            }
        }
        internal static string ResourceString238 {
            get {
                return ResourceManager.GetString("ResourceString238", resourceCulture);
            }
        }
        internal static string ResourceString239 {
            get {
                return ResourceManager.GetString("ResourceString239", resourceCulture);
            }
        }
        internal static string ResourceString240 {
            get {
                return ResourceManager.GetString("ResourceString240", resourceCulture);
            }
        }
        internal static string ResourceString241 {
            get {
                return ResourceManager.GetString("ResourceString241", resourceCulture);
            }
        }
        internal static string ResourceString242 {
            get {
                return ResourceManager.GetString("LISTCN_MD_CoverageProcessStep", resourceCulture);
            }
        }
        internal static string ResourceString243 {
            get {
                return ResourceManager.GetString("ResourceString243", resourceCulture);
            }
        }
        internal static string ResourceString244 {
            get {
                return ResourceManager.GetString("ResourceString244", resourceCulture);
            }
        }
        internal static string ResourceString245 {
            get {
                return ResourceManager.GetString("ResourceString245", resourceCulture);
            }
        }
        internal static string ResourceString246 {
            get {
                return ResourceManager.GetString("ResourceString246", resourceCulture);
            }
        }
        internal static string ResourceString247 {
            get {
                return ResourceManager.GetString("ResourceString247", resourceCulture);
            }
        }
        internal static string ResourceString248 {
            get {
                return ResourceManager.GetString("ResourceString248", resourceCulture);
            }
        }
        internal static string ResourceString249 {
            get {
                return ResourceManager.GetString("ResourceString249", resourceCulture);
            }
        }
        internal static string ResourceString250 {
            get {
                return ResourceManager.GetString("ResourceString250", resourceCulture);
            }
        }
        internal static string ResourceString251 {
            get {
                return ResourceManager.GetString("ResourceString251", resourceCulture);
            }
        }
        internal static string ResourceString252 {
            get {
                return ResourceManager.GetString("ResourceString252", resourceCulture);
            }
        }
        internal static string ResourceString253 {
            get {
                return ResourceManager.GetString("ResourceString253", resourceCulture);
            }
        }
        internal static string ResourceString254 {
            get {
                return ResourceManager.GetString("ResourceString254", resourceCulture);
            }
        }
    }
}
