namespace SoldeVik.IxdaVan.Tools.FeatureReport
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class FeatureReportResources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FeatureReportResources()
        {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoldeVik.IxdaVan.Tools.FeatureReport.FeatureReportResources", typeof(FeatureReportResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        
        public static string ClipType_Feature_Caption
        {
            get
            {
                return ResourceManager.GetString("ClipType_Feature_Caption", resourceCulture);
            }
        }
        
        public static string ClipType_Feature_Description
        {
            get
            {
                return ResourceManager.GetString("ClipType_Feature_Description", resourceCulture);
            }
        }
        
        public static string ClipType_View_Caption
        {
            get
            {
                return ResourceManager.GetString("ClipType_View_Caption", resourceCulture);
            }
        }
        
        public static string ClipType_View_Description
        {
            get
            {
                return ResourceManager.GetString("ClipType_View_Description", resourceCulture);
            }
        }
        
        public static string DefaultReportDescription
        {
            get
            {
                return ResourceManager.GetString("DefaultReportDescription", resourceCulture);
            }
        }
        
        public static string DefaultReportName
        {
            get
            {
                return ResourceManager.GetString("DefaultReportName", resourceCulture);
            }
        }
        
        public static string DrawingOption_FeatureContour_Caption
        {
            get
            {
                return ResourceManager.GetString("DrawingOption_FeatureContour_Caption", resourceCulture);
            }
        }
        
        public static string DrawingOption_FeatureContour_Description
        {
            get
            {
                return ResourceManager.GetString("DrawingOption_FeatureContour_Description", resourceCulture);
            }
        }
        
        public static string DrawingOption_FeatureSymbol_Caption
        {
            get
            {
                return ResourceManager.GetString("DrawingOption_FeatureSymbol_Caption", resourceCulture);
            }
        }
        
        public static string DrawingOption_FeatureSymbol_Description
        {
            get
            {
                return ResourceManager.GetString("DrawingOption_FeatureSymbol_Description", resourceCulture);
            }
        }
        
        public static string DrawingOption_Map_Caption
        {
            get
            {
                return ResourceManager.GetString("DrawingOption_Map_Caption", resourceCulture);
            }
        }
        
        public static string DrawingOption_Map_Description
        {
            get
            {
                return ResourceManager.GetString("DrawingOption_Map_Description", resourceCulture);
            }
        }
        
        public static string FileFilter_PDF
        {
            get
            {
                return ResourceManager.GetString("FileFilter_PDF", resourceCulture);
            }
        }
        
        public static string FileFilter_Word_DocX
        {
            get
            {
                return ResourceManager.GetString("FileFilter_Word_DocX", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Area
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Area", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Extent
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Extent", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Extent_X_Max
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Extent_X_Max", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Extent_X_Min
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Extent_X_Min", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Extent_Y_Max
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Extent_Y_Max", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Extent_Y_Min
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Extent_Y_Min", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Extent_Z_Max
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Extent_Z_Max", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Extent_Z_Min
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Extent_Z_Min", resourceCulture);
            }
        }
        
        public static string GeometryInfo_ExteriorRings
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_ExteriorRings", resourceCulture);
            }
        }
        
        public static string GeometryInfo_FirstPoint
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_FirstPoint", resourceCulture);
            }
        }
        
        public static string GeometryInfo_FirstPoint_M
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_FirstPoint_M", resourceCulture);
            }
        }
        
        public static string GeometryInfo_FirstPoint_X
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_FirstPoint_X", resourceCulture);
            }
        }
        
        public static string GeometryInfo_FirstPoint_Y
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_FirstPoint_Y", resourceCulture);
            }
        }
        
        public static string GeometryInfo_FirstPoint_Z
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_FirstPoint_Z", resourceCulture);
            }
        }
        
        public static string GeometryInfo_InteriorRings
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_InteriorRings", resourceCulture);
            }
        }
        
        public static string GeometryInfo_LastPoint
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_LastPoint", resourceCulture);
            }
        }
        
        public static string GeometryInfo_LastPoint_M
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_LastPoint_M", resourceCulture);
            }
        }
        
        public static string GeometryInfo_LastPoint_X
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_LastPoint_X", resourceCulture);
            }
        }
        
        public static string GeometryInfo_LastPoint_Y
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_LastPoint_Y", resourceCulture);
            }
        }
        
        public static string GeometryInfo_LastPoint_Z
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_LastPoint_Z", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Length
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Length", resourceCulture);
            }
        }
        
        public static string GeometryInfo_M_Value
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_M_Value", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Parts
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Parts", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Points
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Points", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Segments
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Segments", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Type
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Type", resourceCulture);
            }
        }
        
        public static string GeometryInfo_X_Value
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_X_Value", resourceCulture);
            }
        }
        
        public static string GeometryInfo_XY_Units
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_XY_Units", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Y_Value
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Y_Value", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Z_Units
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Z_Units", resourceCulture);
            }
        }
        
        public static string GeometryInfo_Z_Value
        {
            get
            {
                return ResourceManager.GetString("GeometryInfo_Z_Value", resourceCulture);
            }
        }
        
        public static string Units_SquarePrefix
        {
            get
            {
                return ResourceManager.GetString("Units_SquarePrefix", resourceCulture);
            }
        }
        
        public static string Warning_NoFeatures
        {
            get
            {
                return ResourceManager.GetString("Warning_NoFeatures", resourceCulture);
            }
        }
        
        public static string Warning_NoLayers
        {
            get
            {
                return ResourceManager.GetString("Warning_NoLayers", resourceCulture);
            }
        }
    }
}
