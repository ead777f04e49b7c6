namespace SoldeVik.IxdaVan.Tools.Properties {
    internal partial class Resources {
        
        public static string LocalizedText014 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_ADD_BTN", 61975), resourceCulture);
            }
        }
        
        public static string LocalizedText024 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_ADD_BTN_TOOL_TIP", 59303), resourceCulture);
            }
        }
        
        public static string LocalizedText034 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_ADD_TO_ARCMAP_BTN", 62037), resourceCulture);
            }
        }
        
        public static string LocalizedText044 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_ADD_TO_ARCMAP_BTN_TOOL_TIP", 61715), resourceCulture);
            }
        }
        
        public static string LocalizedText054 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_ALLFOOTPRINTS_MESSAGE", 62926), resourceCulture);
            }
        }
        
        public static string LocalizedText064 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_CRITERIA_LABEL", 61109), resourceCulture);
            }
        }
        
        public static string LocalizedText074 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EDIT_FOOTPRINTS_MOVE_BACKWARD", 58092), resourceCulture);
            }
        }
        
        public static string LocalizedText084 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EDIT_FOOTPRINTS_MOVE_BACKWARD_TOOL_TIP", 57653), resourceCulture);
            }
        }
        
        public static string LocalizedText094 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EDIT_FOOTPRINTS_MOVE_FORWARD_TOOL_TIP", 60696), resourceCulture);
            }
        }
        
        public static string LocalizedText104 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EXTRUDED", 61264), resourceCulture);
            }
        }
        
        public static string LocalizedText114 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EXTRUDED_ALLFOOTPRINTS_LABEL", 57667), resourceCulture);
            }
        }
        
        public static string LocalizedText124 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EXTRUDED_ALLFOOTPRINTS_MESSAGE", 63148), resourceCulture);
            }
        }
        
        public static string LocalizedText134 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EXTRUDED_ALLFOOTPRINTS_TITLE", 61184), resourceCulture);
            }
        }
        
        public static string LocalizedText144 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EXTRUDED_LABEL", 59961), resourceCulture);
            }
        }
        
        public static string LocalizedText154 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EXTRUDED_LINE_1", 62894), resourceCulture);
            }
        }
        
        public static string LocalizedText164 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EXTRUDED_LINE_2", 58627), resourceCulture);
            }
        }
        
        public static string LocalizedText174 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EXTRUDED_LINE_3", 61694), resourceCulture);
            }
        }
        
        public static string LocalizedText184 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EXTRUDED_MESSAGE", 62146), resourceCulture);
            }
        }
        
        public static string LocalizedText194 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_EXTRUODED_FOOTPRINTS_MESSAGE", 60377), resourceCulture);
            }
        }
        
        public static string LocalizedText204 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_GENERATE_BUTTON", 62783), resourceCulture);
            }
        }
        
        public static string LocalizedText214 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_GENERATE_BUTTON_TOOLTIP", 60491), resourceCulture);
            }
        }
        
        public static string LocalizedText224 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_GENERATE_INFO", 61249), resourceCulture);
            }
        }
        
        public static string LocalizedText234 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_GENERATE_MODEL_ALIGNED_BUTTON", 62295), resourceCulture);
            }
        }
        
        public static string LocalizedText244 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_GENERATE_MODEL_ALIGNED_BUTTON_TOOLTIP", 61750), resourceCulture);
            }
        }
        
        public static string LocalizedText254 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_GENERATE_MODEL_ALIGNED_INFO", 60586), resourceCulture);
            }
        }
        
        public static string LocalizedText264 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_GENERATE_MODELS_CHECKBOX", 62885), resourceCulture);
            }
        }
        
        public static string LocalizedText274 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_GENERATE_MODELS_CHECKBOX_TOOLTIP", 58744), resourceCulture);
            }
        }
        
        public static string LocalizedText284 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_REMOVE_BTN", 59793), resourceCulture);
            }
        }
        
        public static string LocalizedText294 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_REMOVE_BTN_TOOL_TIP", 62400), resourceCulture);
            }
        }
        
        public static string LocalizedText304 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TITLE", 58966), resourceCulture);
            }
        }
        
        public static string LocalizedText314 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_1_TITLE", 57448), resourceCulture);
            }
        }
        
        public static string LocalizedText324 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_2_DESCRIPTION", 59195), resourceCulture);
            }
        }
        
        public static string LocalizedText334 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_2_TITLE", 59418), resourceCulture);
            }
        }
        
        public static string LocalizedText344 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_3_DESCRIPTION", 61702), resourceCulture);
            }
        }
        
        public static string LocalizedText354 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_3_TITLE", 63683), resourceCulture);
            }
        }
        
        public static string LocalizedText364 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_4_DESCRIPTION", 59892), resourceCulture);
            }
        }
        
        public static string LocalizedText374 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_4_TITLE", 61632), resourceCulture);
            }
        }
        
        public static string LocalizedText384 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_5_DESCRIPTION", 57887), resourceCulture);
            }
        }
        
        public static string LocalizedText394 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_5_TITLE", 61342), resourceCulture);
            }
        }
        
        public static string LocalizedText404 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_6_DESCRIPTION", 58473), resourceCulture);
            }
        }
        
        public static string LocalizedText414 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_6_TITLE", 61710), resourceCulture);
            }
        }
        
        public static string LocalizedText424 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_7_TITLE", 62930), resourceCulture);
            }
        }
        
        public static string LocalizedText434 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_8_DESCRIPTION", 59657), resourceCulture);
            }
        }
        
        public static string LocalizedText444 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_8_TITLE", 58602), resourceCulture);
            }
        }
        
        public static string LocalizedText454 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_9_DESCRIPTION", 58224), resourceCulture);
            }
        }
        
        public static string LocalizedText464 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_STEP_9_TITLE", 57464), resourceCulture);
            }
        }
        
        public static string LocalizedText474 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("CAP_CAPTURE_BUILDING_TEMPLATE_TUTORIAL_TITLE", 62914), resourceCulture);
            }
        }
    }
}
