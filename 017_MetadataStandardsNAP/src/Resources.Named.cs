namespace Metadata.Standards.NAP {
    /// <summary>
    ///   The strings that the code lists, the contact caption and the manager's checks look up by name.
    /// </summary>
    internal sealed partial class Resources {
        internal static string DefaultContactCaption {
            get {
                return ResourceStore.GetString("DefaultContactCaption", resourceCulture);
            }
        }

        internal static string ScopeCodeAttribute {
            get {
                return ResourceStore.GetString("ScopeCodeAttribute", resourceCulture);
            }
        }

        internal static string ScopeCodeAttributeType {
            get {
                return ResourceStore.GetString("ScopeCodeAttributeType", resourceCulture);
            }
        }

        internal static string ScopeCodeCollectionHardware {
            get {
                return ResourceStore.GetString("ScopeCodeCollectionHardware", resourceCulture);
            }
        }

        internal static string ScopeCodeCollectionSession {
            get {
                return ResourceStore.GetString("ScopeCodeCollectionSession", resourceCulture);
            }
        }

        internal static string ScopeCodeDataset {
            get {
                return ResourceStore.GetString("ScopeCodeDataset", resourceCulture);
            }
        }

        internal static string ScopeCodeDimensionGroup {
            get {
                return ResourceStore.GetString("ScopeCodeDimensionGroup", resourceCulture);
            }
        }

        internal static string ScopeCodeFeature {
            get {
                return ResourceStore.GetString("ScopeCodeFeature", resourceCulture);
            }
        }

        internal static string ScopeCodeFeatureType {
            get {
                return ResourceStore.GetString("ScopeCodeFeatureType", resourceCulture);
            }
        }

        internal static string ScopeCodeFieldSession {
            get {
                return ResourceStore.GetString("ScopeCodeFieldSession", resourceCulture);
            }
        }

        internal static string ScopeCodeInitiative {
            get {
                return ResourceStore.GetString("ScopeCodeInitiative", resourceCulture);
            }
        }

        internal static string ScopeCodeLevel0 {
            get {
                return ResourceStore.GetString("ScopeCodeLevel0", resourceCulture);
            }
        }

        internal static string ScopeCodeModel {
            get {
                return ResourceStore.GetString("ScopeCodeModel", resourceCulture);
            }
        }

        internal static string ScopeCodeNonGeographicDataset {
            get {
                return ResourceStore.GetString("ScopeCodeNonGeographicDataset", resourceCulture);
            }
        }

        internal static string ScopeCodeOtherAggregate {
            get {
                return ResourceStore.GetString("ScopeCodeOtherAggregate", resourceCulture);
            }
        }

        internal static string ScopeCodePlatformSeries {
            get {
                return ResourceStore.GetString("ScopeCodePlatformSeries", resourceCulture);
            }
        }

        internal static string ScopeCodeProductionSeries {
            get {
                return ResourceStore.GetString("ScopeCodeProductionSeries", resourceCulture);
            }
        }

        internal static string ScopeCodePropertyType {
            get {
                return ResourceStore.GetString("ScopeCodePropertyType", resourceCulture);
            }
        }

        internal static string ScopeCodeSensor {
            get {
                return ResourceStore.GetString("ScopeCodeSensor", resourceCulture);
            }
        }

        internal static string ScopeCodeSensorSeries {
            get {
                return ResourceStore.GetString("ScopeCodeSensorSeries", resourceCulture);
            }
        }

        internal static string ScopeCodeSeries {
            get {
                return ResourceStore.GetString("ScopeCodeSeries", resourceCulture);
            }
        }

        internal static string ScopeCodeService {
            get {
                return ResourceStore.GetString("ScopeCodeService", resourceCulture);
            }
        }

        internal static string ScopeCodeSoftware {
            get {
                return ResourceStore.GetString("ScopeCodeSoftware", resourceCulture);
            }
        }

        internal static string ScopeCodeStereomate {
            get {
                return ResourceStore.GetString("ScopeCodeStereomate", resourceCulture);
            }
        }

        internal static string ScopeCodeTile {
            get {
                return ResourceStore.GetString("ScopeCodeTile", resourceCulture);
            }
        }

        internal static string ScopeCodeTransferAggregate {
            get {
                return ResourceStore.GetString("ScopeCodeTransferAggregate", resourceCulture);
            }
        }

        internal static string _paramE {
            get {
                return ResourceStore.GetString("_paramE", resourceCulture);
            }
        }

        internal static string _paramX {
            get {
                return ResourceStore.GetString("_paramX", resourceCulture);
            }
        }

        internal static string help_GenerateMetadataGUID {
            get {
                return ResourceStore.GetString("help_GenerateMetadataGUID", resourceCulture);
            }
        }

        internal static string help_charset {
            get {
                return ResourceStore.GetString("help_charset", resourceCulture);
            }
        }

        internal static string help_date_stamp {
            get {
                return ResourceStore.GetString("help_date_stamp", resourceCulture);
            }
        }

        internal static string help_language {
            get {
                return ResourceStore.GetString("help_language", resourceCulture);
            }
        }

        internal static string help_parentIdentifier {
            get {
                return ResourceStore.GetString("help_parentIdentifier", resourceCulture);
            }
        }

        internal static string help_scope {
            get {
                return ResourceStore.GetString("help_scope", resourceCulture);
            }
        }

        internal static string help_standart {
            get {
                return ResourceStore.GetString("help_standart", resourceCulture);
            }
        }

        internal static string help_uniqueID {
            get {
                return ResourceStore.GetString("help_uniqueID", resourceCulture);
            }
        }

        internal static string help_uri {
            get {
                return ResourceStore.GetString("help_uri", resourceCulture);
            }
        }

        internal static string help_version {
            get {
                return ResourceStore.GetString("help_version", resourceCulture);
            }
        }
    }
}
