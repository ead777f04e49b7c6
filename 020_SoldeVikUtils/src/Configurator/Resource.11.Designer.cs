namespace SoldeVik.Utils.Configurator {
    using System;
    
    
    public partial class Resource {

        /// <summary>
        ///   Looks up a localized string similar to Segment length.
        /// </summary>
        public static string SplitPolylinesConfig_SegmentLength_DisplayName {
            get {
                return ResourceManager.GetString("SplitPolylinesConfig_SegmentLength_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uses the selection from the first selected layer in the list of working layers.
        /// </summary>
        public static string SplitPolylinesConfig_SplitUsingSelectedFeatures_Description {
            get {
                return ResourceManager.GetString("SplitPolylinesConfig_SplitUsingSelectedFeatures_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please wait while the lines are split....
        /// </summary>
        public static string SplitPolylinesMessage {
            get {
                return ResourceManager.GetString("SplitPolylinesMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Splits Polylines at a given length or at vertices.
        /// </summary>
        public static string SplitPolylinesTooltip {
            get {
                return ResourceManager.GetString("SplitPolylinesTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The add-in is searching the workspace for the selected layer. .
        /// </summary>
        public static string StartEditingSelectedLayerConfig_Message {
            get {
                return ResourceManager.GetString("StartEditingSelectedLayerConfig_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Editing Selected Layer.
        /// </summary>
        public static string StartEditingSelectedLayerConfig_Name {
            get {
                return ResourceManager.GetString("StartEditingSelectedLayerConfig_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets the layer that is attempted to start editing to the selected layer if it is the layer that is only selectable.
        /// </summary>
        public static string StartEditingSelectedLayerConfig_SelectedLayerIsOnlySelectable_Description {
            get {
                return ResourceManager.GetString("StartEditingSelectedLayerConfig_SelectedLayerIsOnlySelectable_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected layer is only selectable.
        /// </summary>
        public static string StartEditingSelectedLayerConfig_SelectedLayerIsOnlySelectable_DisplayName {
            get {
                return ResourceManager.GetString("StartEditingSelectedLayerConfig_SelectedLayerIsOnlySelectable_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start editing the currently selected layer.
        /// </summary>
        public static string StartEditingSelectedLayerConfig_ToolTip {
            get {
                return ResourceManager.GetString("StartEditingSelectedLayerConfig_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When this option is set to &quot;True&quot;, information about the add-in configuration will be sent back with the following pieces of information: Number of Utilities in the Command Utilities list; SDE Migration settings; Conflict Resolution settings; et.c. No personal data will be collected, no information about geographic dataset contents will be collected.
        /// </summary>
        public static string StatisticsConfig_SendStatistics_Description {
            get {
                return ResourceManager.GetString("StatisticsConfig_SendStatistics_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send statistics.
        /// </summary>
        public static string StatisticsConfig_SendStatistics_DisplayName {
            get {
                return ResourceManager.GetString("StatisticsConfig_SendStatistics_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When this option is set to &quot;True&quot;, the confirmation message window will be shown to confirm the add-in should send statistics. When this option is set to &quot;False&quot;, no confirmation message window will be shown and the add-in will send statistics silently.
        /// </summary>
        public static string StatisticsConfig_ShowStatisticsConfirmationDialog_Description {
            get {
                return ResourceManager.GetString("StatisticsConfig_ShowStatisticsConfirmationDialog_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show statistics confirmation dialog.
        /// </summary>
        public static string StatisticsConfig_ShowStatisticsConfirmationDialog_DisplayName {
            get {
                return ResourceManager.GetString("StatisticsConfig_ShowStatisticsConfirmationDialog_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The geoprocessing tool is building the new table..
        /// </summary>
        public static string TableRestructureConfig_Message {
            get {
                return ResourceManager.GetString("TableRestructureConfig_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table Restructure.
        /// </summary>
        public static string TableRestructureConfig_Name {
            get {
                return ResourceManager.GetString("TableRestructureConfig_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Runs the tool to change/restructure the a selected table.
        /// </summary>
        public static string TableRestructureConfig_ToolTip {
            get {
                return ResourceManager.GetString("TableRestructureConfig_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List of the fields that is to be included in the table.
        /// </summary>
        public static string TableStatisticsConfig_Fields_Description {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_Fields_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fields.
        /// </summary>
        public static string TableStatisticsConfig_Fields_DisplayName {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_Fields_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TableStatisticsConfig_FieldsConfig_FieldConfig_Add_Description.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_FieldConfig_Add_Description {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_FieldConfig_Add_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add field.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_FieldConfig_Add_DisplayName {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_FieldConfig_Add_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name of the field.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_FieldConfig_Name_Description {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_FieldConfig_Name_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name of field.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_FieldConfig_Name_DisplayName {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_FieldConfig_Name_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unselected fields will be hidden for the user.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_HideUnselected_Description {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_HideUnselected_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide unselected.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_HideUnselected_DisplayName {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_HideUnselected_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alias of the field.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Alias_Description {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Alias_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alias.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Alias_DisplayName {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Alias_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decimals of the field.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Decimals_Description {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Decimals_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decimals.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Decimals_DisplayName {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Decimals_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default value for the field.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Default_Description {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Default_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default value.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Default_DisplayName {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Default_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Indicates if the field is editable or not.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Editable_Description {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Editable_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Editable.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Editable_DisplayName {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Editable_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Length of the field.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Length_Description {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Length_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Length.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Length_DisplayName {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Length_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name of the field.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Name_Description {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Name_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Name_DisplayName {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Name_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Indicates if the field is nullable or not.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Nullable_Description {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Nullable_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nullable.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Nullable_DisplayName {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Nullable_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Indicates if the field requires a value or not.
        /// </summary>
        public static string TableStatisticsConfig_FieldsConfig_Infos_Required_Description {
            get {
                return ResourceManager.GetString("TableStatisticsConfig_FieldsConfig_Infos_Required_Description", resourceCulture);
            }
        }
    }
}
