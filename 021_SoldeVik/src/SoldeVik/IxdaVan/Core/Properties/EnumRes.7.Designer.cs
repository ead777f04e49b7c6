namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class EnumRes {
        
        public static string KmlAltitudeType_Z_COORDINATE_Description {
            get {
                return ResourceManager.GetString("KmlAltitudeType_Z_COORDINATE_Description", resourceCulture);
            }
        }
        
        public static string KmlAltitudeUnitsType_FEET {
            get {
                return ResourceManager.GetString("KmlAltitudeUnitsType_FEET", resourceCulture);
            }
        }
        
        public static string KmlAltitudeUnitsType_FEET_Description {
            get {
                return ResourceManager.GetString("KmlAltitudeUnitsType_FEET_Description", resourceCulture);
            }
        }
        
        public static string KmlAltitudeUnitsType_METERS {
            get {
                return ResourceManager.GetString("KmlAltitudeUnitsType_METERS", resourceCulture);
            }
        }
        
        public static string KmlAltitudeUnitsType_METERS_Description {
            get {
                return ResourceManager.GetString("KmlAltitudeUnitsType_METERS_Description", resourceCulture);
            }
        }
        
        public static string KmlExtractionBoundariesType_EXTENT {
            get {
                return ResourceManager.GetString("KmlExtractionBoundariesType_EXTENT", resourceCulture);
            }
        }
        
        public static string KmlExtractionBoundariesType_EXTENT_Description {
            get {
                return ResourceManager.GetString("KmlExtractionBoundariesType_EXTENT_Description", resourceCulture);
            }
        }
        
        public static string KmlExtractionBoundariesType_NO_BOUNDARIES {
            get {
                return ResourceManager.GetString("KmlExtractionBoundariesType_NO_BOUNDARIES", resourceCulture);
            }
        }
        
        public static string KmlExtractionBoundariesType_NO_BOUNDARIES_Description {
            get {
                return ResourceManager.GetString("KmlExtractionBoundariesType_NO_BOUNDARIES_Description", resourceCulture);
            }
        }
        
        public static string KmlExtractionBoundariesType_SELECTED_FEATURES {
            get {
                return ResourceManager.GetString("KmlExtractionBoundariesType_SELECTED_FEATURES", resourceCulture);
            }
        }
        
        public static string KmlExtractionBoundariesType_SELECTED_FEATURES_Description {
            get {
                return ResourceManager.GetString("KmlExtractionBoundariesType_SELECTED_FEATURES_Description", resourceCulture);
            }
        }
        
        public static string KmlFixedParameterType_DESCRIPTION {
            get {
                return ResourceManager.GetString("KmlFixedParameterType_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string KmlFixedParameterType_DESCRIPTION_Description {
            get {
                return ResourceManager.GetString("KmlFixedParameterType_DESCRIPTION_Description", resourceCulture);
            }
        }
        
        public static string KmlFixedParameterType_NAME {
            get {
                return ResourceManager.GetString("KmlFixedParameterType_NAME", resourceCulture);
            }
        }
        
        public static string KmlFixedParameterType_NAME_Description {
            get {
                return ResourceManager.GetString("KmlFixedParameterType_NAME_Description", resourceCulture);
            }
        }
        
        public static string KmlImageType_JPEG {
            get {
                return ResourceManager.GetString("KmlImageType_JPEG", resourceCulture);
            }
        }
        
        public static string KmlImageType_JPEG_Description {
            get {
                return ResourceManager.GetString("KmlImageType_JPEG_Description", resourceCulture);
            }
        }
        
        public static string KmlImageType_PNG {
            get {
                return ResourceManager.GetString("KmlImageType_PNG", resourceCulture);
            }
        }
        
        public static string KmlImageType_PNG_Description {
            get {
                return ResourceManager.GetString("KmlImageType_PNG_Description", resourceCulture);
            }
        }
        
        public static string KmlImportPlacemarksType_ALL_PLACEMARKS {
            get {
                return ResourceManager.GetString("KmlImportPlacemarksType_ALL_PLACEMARKS", resourceCulture);
            }
        }
        
        public static string KmlImportPlacemarksType_ALL_PLACEMARKS_Description {
            get {
                return ResourceManager.GetString("KmlImportPlacemarksType_ALL_PLACEMARKS_Description", resourceCulture);
            }
        }
        
        public static string KmlImportPlacemarksType_VISIBLE_PLACEMARKS_ONLY {
            get {
                return ResourceManager.GetString("KmlImportPlacemarksType_VISIBLE_PLACEMARKS_ONLY", resourceCulture);
            }
        }
        
        public static string KmlImportPlacemarksType_VISIBLE_PLACEMARKS_ONLY_Description {
            get {
                return ResourceManager.GetString("KmlImportPlacemarksType_VISIBLE_PLACEMARKS_ONLY_Description", resourceCulture);
            }
        }
        
        public static string KmlLabelByType_BY_FIELD {
            get {
                return ResourceManager.GetString("KmlLabelByType_BY_FIELD", resourceCulture);
            }
        }
        
        public static string KmlLabelByType_BY_FIELD_Description {
            get {
                return ResourceManager.GetString("KmlLabelByType_BY_FIELD_Description", resourceCulture);
            }
        }
        
        public static string KmlLabelByType_DONT_CREATE_FOLDERS {
            get {
                return ResourceManager.GetString("KmlLabelByType_DONT_CREATE_FOLDERS", resourceCulture);
            }
        }
        
        public static string KmlLabelByType_DONT_CREATE_FOLDERS_Description {
            get {
                return ResourceManager.GetString("KmlLabelByType_DONT_CREATE_FOLDERS_Description", resourceCulture);
            }
        }
        
        public static string KmlLabelByType_DONT_LABEL {
            get {
                return ResourceManager.GetString("KmlLabelByType_DONT_LABEL", resourceCulture);
            }
        }
        
        public static string KmlLabelByType_DONT_LABEL_Description {
            get {
                return ResourceManager.GetString("KmlLabelByType_DONT_LABEL_Description", resourceCulture);
            }
        }
        
        public static string KmlLabelByType_LABEL_BY_FIELD {
            get {
                return ResourceManager.GetString("KmlLabelByType_LABEL_BY_FIELD", resourceCulture);
            }
        }
        
        public static string KmlLabelByType_LABEL_BY_FIELD_Description {
            get {
                return ResourceManager.GetString("KmlLabelByType_LABEL_BY_FIELD_Description", resourceCulture);
            }
        }
        
        public static string KmlLabelByType_LABEL_BY_LAYER {
            get {
                return ResourceManager.GetString("KmlLabelByType_LABEL_BY_LAYER", resourceCulture);
            }
        }
        
        public static string KmlLabelByType_LABEL_BY_LAYER_Description {
            get {
                return ResourceManager.GetString("KmlLabelByType_LABEL_BY_LAYER_Description", resourceCulture);
            }
        }
        
        public static string KmlLabelPointLocation_FEATURE {
            get {
                return ResourceManager.GetString("KmlLabelPointLocation_FEATURE", resourceCulture);
            }
        }
        
        public static string KmlLabelPointLocation_FEATURE_Description {
            get {
                return ResourceManager.GetString("KmlLabelPointLocation_FEATURE_Description", resourceCulture);
            }
        }
        
        public static string KmlLabelPointLocation_FILE {
            get {
                return ResourceManager.GetString("KmlLabelPointLocation_FILE", resourceCulture);
            }
        }
        
        public static string KmlLabelPointLocation_FILE_Description {
            get {
                return ResourceManager.GetString("KmlLabelPointLocation_FILE_Description", resourceCulture);
            }
        }
        
        public static string KmlLabelPointLocation_FOLDER {
            get {
                return ResourceManager.GetString("KmlLabelPointLocation_FOLDER", resourceCulture);
            }
        }
        
        public static string KmlLabelPointLocation_FOLDER_Description {
            get {
                return ResourceManager.GetString("KmlLabelPointLocation_FOLDER_Description", resourceCulture);
            }
        }
        
        public static string KmlSplitOutputType_DONT_SPLIT {
            get {
                return ResourceManager.GetString("KmlSplitOutputType_DONT_SPLIT", resourceCulture);
            }
        }
        
        public static string KmlSplitOutputType_DONT_SPLIT_Description {
            get {
                return ResourceManager.GetString("KmlSplitOutputType_DONT_SPLIT_Description", resourceCulture);
            }
        }
        
        public static string KmlSplitOutputType_SPLIT_BY_FOLDERS {
            get {
                return ResourceManager.GetString("KmlSplitOutputType_SPLIT_BY_FOLDERS", resourceCulture);
            }
        }
        
        public static string KmlSplitOutputType_SPLIT_BY_FOLDERS_Description {
            get {
                return ResourceManager.GetString("KmlSplitOutputType_SPLIT_BY_FOLDERS_Description", resourceCulture);
            }
        }
        
        public static string KmlTimeType_NO_TIME {
            get {
                return ResourceManager.GetString("KmlTimeType_NO_TIME", resourceCulture);
            }
        }
        
        public static string KmlTimeType_NO_TIME_Description {
            get {
                return ResourceManager.GetString("KmlTimeType_NO_TIME_Description", resourceCulture);
            }
        }
        
        public static string KmlTimeType_ONE_TIME_FIELD {
            get {
                return ResourceManager.GetString("KmlTimeType_ONE_TIME_FIELD", resourceCulture);
            }
        }
        
        public static string KmlTimeType_ONE_TIME_FIELD_Description {
            get {
                return ResourceManager.GetString("KmlTimeType_ONE_TIME_FIELD_Description", resourceCulture);
            }
        }
        
        public static string KmlTimeType_TIME_BY_LAYER {
            get {
                return ResourceManager.GetString("KmlTimeType_TIME_BY_LAYER", resourceCulture);
            }
        }
        
        public static string KmlTimeType_TIME_BY_LAYER_Description {
            get {
                return ResourceManager.GetString("KmlTimeType_TIME_BY_LAYER_Description", resourceCulture);
            }
        }
        
        public static string KmlTimeType_TWO_TIME_FIELDS {
            get {
                return ResourceManager.GetString("KmlTimeType_TWO_TIME_FIELDS", resourceCulture);
            }
        }
    }
}
