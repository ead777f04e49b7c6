namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class EnumRes {

        public static string KmlTimeType_TWO_TIME_FIELDS_Description {
            get {
                return ResourceManager.GetString(@"KmlTimeType.TWO_TIME_FIELDS.Description", resourceCulture);
            }
        }
        
        public static string KmlUse3DViewType_DONT_USE_3D_VIEW {
            get {
                return ResourceManager.GetString(@"KmlUse3DViewType.DONT_USE_3D_VIEW", resourceCulture);
            }
        }
        
        public static string KmlUse3DViewType_USE_3D_VIEW {
            get {
                return ResourceManager.GetString(@"KmlUse3DViewType.USE_3D_VIEW", resourceCulture);
            }
        }
        
        public static string LengthUnits_CENTIMETERS {
            get {
                return ResourceManager.GetString(@"LengthUnits.CENTIMETERS", resourceCulture);
            }
        }
        
        public static string LengthUnits_DECIMAL_DEGREES {
            get {
                return ResourceManager.GetString(@"LengthUnits.DECIMAL_DEGREES", resourceCulture);
            }
        }
        
        public static string LengthUnits_DECIMETERS {
            get {
                return ResourceManager.GetString(@"LengthUnits.DECIMETERS", resourceCulture);
            }
        }
        
        public static string LengthUnits_FEET {
            get {
                return ResourceManager.GetString(@"LengthUnits.FEET", resourceCulture);
            }
        }
        
        public static string LengthUnits_INCHES {
            get {
                return ResourceManager.GetString(@"LengthUnits.INCHES", resourceCulture);
            }
        }
        
        public static string LengthUnits_KILOMETERS {
            get {
                return ResourceManager.GetString(@"LengthUnits.KILOMETERS", resourceCulture);
            }
        }
        
        public static string LengthUnits_MAP_UNITS {
            get {
                return ResourceManager.GetString(@"LengthUnits.MAP_UNITS", resourceCulture);
            }
        }
        
        public static string LengthUnits_METERS {
            get {
                return ResourceManager.GetString(@"LengthUnits.METERS", resourceCulture);
            }
        }
        
        public static string LengthUnits_MILES {
            get {
                return ResourceManager.GetString(@"LengthUnits.MILES", resourceCulture);
            }
        }
        
        public static string LengthUnits_MILLIMETERS {
            get {
                return ResourceManager.GetString(@"LengthUnits.MILLIMETERS", resourceCulture);
            }
        }
        
        public static string LengthUnits_NAUTICAL_MILES {
            get {
                return ResourceManager.GetString(@"LengthUnits.NAUTICAL_MILES", resourceCulture);
            }
        }
        
        public static string LengthUnits_YARDS {
            get {
                return ResourceManager.GetString(@"LengthUnits.YARDS", resourceCulture);
            }
        }
        
        public static string MeasurementType_GEODESIC {
            get {
                return ResourceManager.GetString(@"MeasurementType.GEODESIC", resourceCulture);
            }
        }
        
        public static string MeasurementType_GREAT_ELLIPTIC {
            get {
                return ResourceManager.GetString(@"MeasurementType.GREAT_ELLIPTIC", resourceCulture);
            }
        }
        
        public static string MeasurementType_LOXODROME {
            get {
                return ResourceManager.GetString(@"MeasurementType.LOXODROME", resourceCulture);
            }
        }
        
        public static string MeasurementType_PLANAR {
            get {
                return ResourceManager.GetString(@"MeasurementType.PLANAR", resourceCulture);
            }
        }
        
        public static string NearMethodType_GEODESIC {
            get {
                return ResourceManager.GetString(@"NearMethodType.GEODESIC", resourceCulture);
            }
        }
        
        public static string NearMethodType_GEODESIC_Description {
            get {
                return ResourceManager.GetString(@"NearMethodType.GEODESIC.Description", resourceCulture);
            }
        }
        
        public static string NearMethodType_PLANAR {
            get {
                return ResourceManager.GetString(@"NearMethodType.PLANAR", resourceCulture);
            }
        }
        
        public static string NearMethodType_PLANAR_Description {
            get {
                return ResourceManager.GetString(@"NearMethodType.PLANAR.Description", resourceCulture);
            }
        }
        
        public static string NearOutputType_ADD {
            get {
                return ResourceManager.GetString(@"NearOutputType.ADD", resourceCulture);
            }
        }
        
        public static string NearOutputType_ADD_Description {
            get {
                return ResourceManager.GetString(@"NearOutputType.ADD.Description", resourceCulture);
            }
        }
        
        public static string NearOutputType_CREATE_NEW_TABLE {
            get {
                return ResourceManager.GetString(@"NearOutputType.CREATE_NEW_TABLE", resourceCulture);
            }
        }
        
        public static string NearOutputType_CREATE_NEW_TABLE_Description {
            get {
                return ResourceManager.GetString(@"NearOutputType.CREATE_NEW_TABLE.Description", resourceCulture);
            }
        }
        
        public static string NearOutputType_CREATE_SPIDER_DIAGRAM {
            get {
                return ResourceManager.GetString(@"NearOutputType.CREATE_SPIDER_DIAGRAM", resourceCulture);
            }
        }
        
        public static string NearOutputType_CREATE_SPIDER_DIAGRAM_Description {
            get {
                return ResourceManager.GetString(@"NearOutputType.CREATE_SPIDER_DIAGRAM.Description", resourceCulture);
            }
        }
        
        public static string NearParameter_ANGLE {
            get {
                return ResourceManager.GetString(@"NearParameter.ANGLE", resourceCulture);
            }
        }
        
        public static string NearParameter_ANGLE_Description {
            get {
                return ResourceManager.GetString(@"NearParameter.ANGLE.Description", resourceCulture);
            }
        }
        
        public static string NearParameter_DATASET_PATH {
            get {
                return ResourceManager.GetString(@"NearParameter.DATASET_PATH", resourceCulture);
            }
        }
        
        public static string NearParameter_DATASET_PATH_Description {
            get {
                return ResourceManager.GetString(@"NearParameter.DATASET_PATH.Description", resourceCulture);
            }
        }
        
        public static string NearParameter_DISTANCE {
            get {
                return ResourceManager.GetString(@"NearParameter.DISTANCE", resourceCulture);
            }
        }
        
        public static string NearParameter_DISTANCE_ALONG {
            get {
                return ResourceManager.GetString(@"NearParameter.DISTANCE_ALONG", resourceCulture);
            }
        }
        
        public static string NearParameter_DISTANCE_ALONG_Description {
            get {
                return ResourceManager.GetString(@"NearParameter.DISTANCE_ALONG.Description", resourceCulture);
            }
        }
        
        public static string NearParameter_DISTANCE_Description {
            get {
                return ResourceManager.GetString(@"NearParameter.DISTANCE.Description", resourceCulture);
            }
        }
        
        public static string NearParameter_FID {
            get {
                return ResourceManager.GetString(@"NearParameter.FID", resourceCulture);
            }
        }
        
        public static string NearParameter_FID_Description {
            get {
                return ResourceManager.GetString(@"NearParameter.FID.Description", resourceCulture);
            }
        }
        
        public static string NearParameter_INPUT_ID {
            get {
                return ResourceManager.GetString(@"NearParameter.INPUT_ID", resourceCulture);
            }
        }
        
        public static string NearParameter_INPUT_ID_Description {
            get {
                return ResourceManager.GetString(@"NearParameter.INPUT_ID.Description", resourceCulture);
            }
        }
        
        public static string NearParameter_INPUT_X {
            get {
                return ResourceManager.GetString(@"NearParameter.INPUT_X", resourceCulture);
            }
        }
        
        public static string NearParameter_INPUT_X_Description {
            get {
                return ResourceManager.GetString(@"NearParameter.INPUT_X.Description", resourceCulture);
            }
        }
        
        public static string NearParameter_INPUT_Y {
            get {
                return ResourceManager.GetString(@"NearParameter.INPUT_Y", resourceCulture);
            }
        }
        
        public static string NearParameter_INPUT_Y_Description {
            get {
                return ResourceManager.GetString(@"NearParameter.INPUT_Y.Description", resourceCulture);
            }
        }
        
        public static string NearParameter_LINE_SIDE {
            get {
                return ResourceManager.GetString(@"NearParameter.LINE_SIDE", resourceCulture);
            }
        }
        
        public static string NearParameter_LINE_SIDE_Description {
            get {
                return ResourceManager.GetString(@"NearParameter.LINE_SIDE.Description", resourceCulture);
            }
        }
        
        public static string NearParameter_POINT_X {
            get {
                return ResourceManager.GetString(@"NearParameter.POINT_X", resourceCulture);
            }
        }
        
        public static string NearParameter_POINT_X_Description {
            get {
                return ResourceManager.GetString(@"NearParameter.POINT_X.Description", resourceCulture);
            }
        }
        
        public static string NearParameter_POINT_Y {
            get {
                return ResourceManager.GetString(@"NearParameter.POINT_Y", resourceCulture);
            }
        }
        
        public static string NearParameter_POINT_Y_Description {
            get {
                return ResourceManager.GetString(@"NearParameter.POINT_Y.Description", resourceCulture);
            }
        }
        
        public static string OpenOutputFolderOption_AlwaysOff {
            get {
                return ResourceManager.GetString(@"OpenOutputFolderOption.AlwaysOff", resourceCulture);
            }
        }
        
        public static string OpenOutputFolderOption_AlwaysOn {
            get {
                return ResourceManager.GetString(@"OpenOutputFolderOption.AlwaysOn", resourceCulture);
            }
        }
        
        public static string OpenOutputFolderOption_Save {
            get {
                return ResourceManager.GetString(@"OpenOutputFolderOption.Save", resourceCulture);
            }
        }
        
        public static string OutputCSOption_AS_DATA_FRAME {
            get {
                return ResourceManager.GetString(@"OutputCSOption.AS_DATA_FRAME", resourceCulture);
            }
        }
        
        public static string OutputCSOption_AS_DATA_FRAME_Description {
            get {
                return ResourceManager.GetString(@"OutputCSOption.AS_DATA_FRAME.Description", resourceCulture);
            }
        }
        
        public static string OutputCSOption_AS_INPUT {
            get {
                return ResourceManager.GetString(@"OutputCSOption.AS_INPUT", resourceCulture);
            }
        }
        
        public static string OutputCSOption_AS_INPUT_Description {
            get {
                return ResourceManager.GetString(@"OutputCSOption.AS_INPUT.Description", resourceCulture);
            }
        }
        
        public static string OutputCSOption_AS_LAYER {
            get {
                return ResourceManager.GetString(@"OutputCSOption.AS_LAYER", resourceCulture);
            }
        }
        
        public static string OutputCSOption_AS_LAYER_Description {
            get {
                return ResourceManager.GetString(@"OutputCSOption.AS_LAYER.Description", resourceCulture);
            }
        }
        
        public static string OutputCSOption_OTHER {
            get {
                return ResourceManager.GetString(@"OutputCSOption.OTHER", resourceCulture);
            }
        }
        
        public static string OutputCSOption_OTHER_Description {
            get {
                return ResourceManager.GetString(@"OutputCSOption.OTHER.Description", resourceCulture);
            }
        }
    }
}
