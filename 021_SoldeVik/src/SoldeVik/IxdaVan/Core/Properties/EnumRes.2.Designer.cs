namespace SoldeVik.IxdaVan.Core.Properties {
    
    
    public partial class EnumRes {
        
        public static string DispersePointsPattern_EXPANDED_Description {
            get {
                return ResourceManager.GetString("DispersePointsPattern_EXPANDED_Description", resourceCulture);
            }
        }
        
        public static string DispersePointsPattern_RANDOM {
            get {
                return ResourceManager.GetString("DispersePointsPattern_RANDOM", resourceCulture);
            }
        }
        
        public static string DispersePointsPattern_RANDOM_Description {
            get {
                return ResourceManager.GetString("DispersePointsPattern_RANDOM_Description", resourceCulture);
            }
        }
        
        public static string DispersePointsPattern_RING {
            get {
                return ResourceManager.GetString("DispersePointsPattern_RING", resourceCulture);
            }
        }
        
        public static string DispersePointsPattern_RING_Description {
            get {
                return ResourceManager.GetString("DispersePointsPattern_RING_Description", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_Acres {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_Acres", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_Ares {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_Ares", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_DynamicImperial {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_DynamicImperial", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_DynamicMetric {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_DynamicMetric", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_Hectares {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_Hectares", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_Source {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_Source", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_SquareCentimeters {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_SquareCentimeters", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_SquareDecimeters {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_SquareDecimeters", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_SquareFeet {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_SquareFeet", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_SquareInches {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_SquareInches", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_SquareKilometers {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_SquareKilometers", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_SquareMeters {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_SquareMeters", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_SquareMiles {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_SquareMiles", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_SquareMillimeters {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_SquareMillimeters", resourceCulture);
            }
        }
        
        public static string DisplayAreaUnits_SquareYards {
            get {
                return ResourceManager.GetString("DisplayAreaUnits_SquareYards", resourceCulture);
            }
        }
        
        public static string DisplayLengthUnits_Centimeters {
            get {
                return ResourceManager.GetString("DisplayLengthUnits_Centimeters", resourceCulture);
            }
        }
        
        public static string DisplayLengthUnits_Decimeters {
            get {
                return ResourceManager.GetString("DisplayLengthUnits_Decimeters", resourceCulture);
            }
        }
        
        public static string DisplayLengthUnits_DynamicImperial {
            get {
                return ResourceManager.GetString("DisplayLengthUnits_DynamicImperial", resourceCulture);
            }
        }
        
        public static string DisplayLengthUnits_DynamicMetric {
            get {
                return ResourceManager.GetString("DisplayLengthUnits_DynamicMetric", resourceCulture);
            }
        }
        
        public static string DisplayLengthUnits_Feet {
            get {
                return ResourceManager.GetString("DisplayLengthUnits_Feet", resourceCulture);
            }
        }
        
        public static string DisplayLengthUnits_Inches {
            get {
                return ResourceManager.GetString("DisplayLengthUnits_Inches", resourceCulture);
            }
        }
        
        public static string DisplayLengthUnits_Kilometers {
            get {
                return ResourceManager.GetString("DisplayLengthUnits_Kilometers", resourceCulture);
            }
        }
        
        public static string DisplayLengthUnits_Meters {
            get {
                return ResourceManager.GetString("DisplayLengthUnits_Meters", resourceCulture);
            }
        }
        
        public static string DisplayLengthUnits_Miles {
            get {
                return ResourceManager.GetString("DisplayLengthUnits_Miles", resourceCulture);
            }
        }
        
        public static string DisplayLengthUnits_Millimeters {
            get {
                return ResourceManager.GetString("DisplayLengthUnits_Millimeters", resourceCulture);
            }
        }
        
        public static string DisplayLengthUnits_Source {
            get {
                return ResourceManager.GetString("DisplayLengthUnits_Source", resourceCulture);
            }
        }
        
        public static string DisplayLengthUnits_Yards {
            get {
                return ResourceManager.GetString("DisplayLengthUnits_Yards", resourceCulture);
            }
        }
        
        public static string esriSimpleMarkerStyle_esriSMSCircle {
            get {
                return ResourceManager.GetString("esriSimpleMarkerStyle_esriSMSCircle", resourceCulture);
            }
        }
        
        public static string esriSimpleMarkerStyle_esriSMSCross {
            get {
                return ResourceManager.GetString("esriSimpleMarkerStyle_esriSMSCross", resourceCulture);
            }
        }
        
        public static string esriSimpleMarkerStyle_esriSMSDiamond {
            get {
                return ResourceManager.GetString("esriSimpleMarkerStyle_esriSMSDiamond", resourceCulture);
            }
        }
        
        public static string esriSimpleMarkerStyle_esriSMSSquare {
            get {
                return ResourceManager.GetString("esriSimpleMarkerStyle_esriSMSSquare", resourceCulture);
            }
        }
        
        public static string esriSimpleMarkerStyle_esriSMSX {
            get {
                return ResourceManager.GetString("esriSimpleMarkerStyle_esriSMSX", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_ALL {
            get {
                return ResourceManager.GetString("ExportPointCategory_ALL", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_ALL_Description {
            get {
                return ResourceManager.GetString("ExportPointCategory_ALL_Description", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_BOTH_ENDS {
            get {
                return ResourceManager.GetString("ExportPointCategory_BOTH_ENDS", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_BOTH_ENDS_Description {
            get {
                return ResourceManager.GetString("ExportPointCategory_BOTH_ENDS_Description", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_CENTER {
            get {
                return ResourceManager.GetString("ExportPointCategory_CENTER", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_CENTER_Description {
            get {
                return ResourceManager.GetString("ExportPointCategory_CENTER_Description", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_END {
            get {
                return ResourceManager.GetString("ExportPointCategory_END", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_END_Description {
            get {
                return ResourceManager.GetString("ExportPointCategory_END_Description", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_INTERSECTION {
            get {
                return ResourceManager.GetString("ExportPointCategory_INTERSECTION", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_INTERSECTION_Description {
            get {
                return ResourceManager.GetString("ExportPointCategory_INTERSECTION_Description", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_LABEL {
            get {
                return ResourceManager.GetString("ExportPointCategory_LABEL", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_LABEL_Description {
            get {
                return ResourceManager.GetString("ExportPointCategory_LABEL_Description", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_START {
            get {
                return ResourceManager.GetString("ExportPointCategory_START", resourceCulture);
            }
        }
        
        public static string ExportPointCategory_START_Description {
            get {
                return ResourceManager.GetString("ExportPointCategory_START_Description", resourceCulture);
            }
        }
        
        public static string ExtractMapBoundariesType_COPY_DATA {
            get {
                return ResourceManager.GetString("ExtractMapBoundariesType_COPY_DATA", resourceCulture);
            }
        }
        
        public static string ExtractMapBoundariesType_COPY_DATA_Description {
            get {
                return ResourceManager.GetString("ExtractMapBoundariesType_COPY_DATA_Description", resourceCulture);
            }
        }
        
        public static string ExtractMapBoundariesType_EXTENT {
            get {
                return ResourceManager.GetString("ExtractMapBoundariesType_EXTENT", resourceCulture);
            }
        }
        
        public static string ExtractMapBoundariesType_EXTENT_Description {
            get {
                return ResourceManager.GetString("ExtractMapBoundariesType_EXTENT_Description", resourceCulture);
            }
        }
        
        public static string ExtractMapBoundariesType_LAST_SAVED_EXTENT {
            get {
                return ResourceManager.GetString("ExtractMapBoundariesType_LAST_SAVED_EXTENT", resourceCulture);
            }
        }
    }
}
