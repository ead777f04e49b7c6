namespace Metadata.Standards.FGDC.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed partial class Resources
    {
        private static global::System.Resources.ResourceManager resourceManager;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceLookup
        {
            get
            {
                if ((Resources.resourceManager == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Metadata.Standards.FGDC.Properties.Resources", typeof(Resources).Assembly);
                    Resources.resourceManager = temp;
                }
                return Resources.resourceManager;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return Resources.resourceCulture;
            }
            set
            {
                Resources.resourceCulture = value;
            }
        }
        internal static string LocalizedText01 {
            get {
                return ResourceLookup.GetString("_content_status_citation_error_no_citation_status", resourceCulture);
            }
        }
        internal static string LocalizedText02 {
            get {
                return ResourceLookup.GetString("_content_status_citation_error_unknown_value", resourceCulture);
            }
        }
        internal static string LocalizedText03 {
            get {
                return ResourceLookup.GetString("_content_status_citation_status", resourceCulture);
            }
        }
        internal static string LocalizedText04 {
            get {
                return ResourceLookup.GetString("_content_status_folder", resourceCulture);
            }
        }
        internal static string LocalizedText05 {
            get {
                return ResourceLookup.GetString("_content_status_folder_0_not_found", resourceCulture);
            }
        }
        internal static string LocalizedText06 {
            get {
                return ResourceLookup.GetString("_control_panel_command_cancel", resourceCulture);
            }
        }
        internal static string LocalizedText07 {
            get {
                return ResourceLookup.GetString("_control_panel_command_validate", resourceCulture);
            }
        }
        internal static string LocalizedText08 {
            get {
                return ResourceLookup.GetString("_control_panel_display_details", resourceCulture);
            }
        }
        internal static string LocalizedText09 {
            get {
                return ResourceLookup.GetString("_control_panel_display_errors", resourceCulture);
            }
        }
        internal static string LocalizedText10 {
            get {
                return ResourceLookup.GetString("_control_panel_display_summary", resourceCulture);
            }
        }
        internal static string LocalizedText11 {
            get {
                return ResourceLookup.GetString("_data_quality_edition_format", resourceCulture);
            }
        }
        internal static string LocalizedText12 {
            get {
                return ResourceLookup.GetString("_data_quality_edition_multi_editions", resourceCulture);
            }
        }
        internal static string LocalizedText13 {
            get {
                return ResourceLookup.GetString("_data_quality_edition_no_edition_suffix", resourceCulture);
            }
        }
        internal static string LocalizedText14 {
            get {
                return ResourceLookup.GetString("_data_quality_edition_no_matching_publocation_citations", resourceCulture);
            }
        }
        internal static string LocalizedText15 {
            get {
                return ResourceLookup.GetString("_data_quality_edition_no_publication_citation", resourceCulture);
            }
        }
        internal static string LocalizedText16 {
            get {
                return ResourceLookup.GetString("_data_quality_edition_table_found", resourceCulture);
            }
        }
        internal static string LocalizedText17 {
            get {
                return ResourceLookup.GetString("_data_quality_edition_table_not_found", resourceCulture);
            }
        }
        internal static string LocalizedText18 {
            get {
                return ResourceLookup.GetString("_data_quality_edition_welformed", resourceCulture);
            }
        }
        internal static string LocalizedText19 {
            get {
                return ResourceLookup.GetString("_data_quality_edition_xpath_not_found", resourceCulture);
            }
        }
        internal static string LocalizedText20 {
            get {
                return ResourceLookup.GetString("_data_quality_folder", resourceCulture);
            }
        }
        internal static string LocalizedText21 {
            get {
                return ResourceLookup.GetString("_data_quality_folder_0_not_found", resourceCulture);
            }
        }
        internal static string LocalizedText22 {
            get {
                return ResourceLookup.GetString("_data_quality_missing_archaeological_information", resourceCulture);
            }
        }
        internal static string LocalizedText23 {
            get {
                return ResourceLookup.GetString("_data_quality_missing_cs_information", resourceCulture);
            }
        }
        internal static string LocalizedText24 {
            get {
                return ResourceLookup.GetString("_data_quality_missing_dqa_information", resourceCulture);
            }
        }
        internal static string LocalizedText25 {
            get {
                return ResourceLookup.GetString("_data_quality_missing_ec_information", resourceCulture);
            }
        }
        internal static string LocalizedText26 {
            get {
                return ResourceLookup.GetString("_data_quality_missing_tcq_information", resourceCulture);
            }
        }
        internal static string LocalizedText27 {
            get {
                return ResourceLookup.GetString("_data_quality_missing_veq_information", resourceCulture);
            }
        }
        internal static string LocalizedText28 {
            get {
                return ResourceLookup.GetString("_data_quality_missing_vpa_information", resourceCulture);
            }
        }
        internal static string LocalizedText29 {
            get {
                return ResourceLookup.GetString("_data_quality_missing_vps_information", resourceCulture);
            }
        }
        internal static string LocalizedText30 {
            get {
                return ResourceLookup.GetString("_data_quality_report_accuracy_test_identification_category_error", resourceCulture);
            }
        }
        internal static string LocalizedText31 {
            get {
                return ResourceLookup.GetString("_data_quality_report_accuracy_test_identification_folder_error", resourceCulture);
            }
        }
        internal static string LocalizedText32 {
            get {
                return ResourceLookup.GetString("_data_quality_report_attribute_accuracy_quantitative_error", resourceCulture);
            }
        }
        internal static string LocalizedText33 {
            get {
                return ResourceLookup.GetString("_data_quality_report_attribute_accuracy_report", resourceCulture);
            }
        }
        internal static string LocalizedText34 {
            get {
                return ResourceLookup.GetString("_data_quality_report_attribute_accuracy_unknown_category_error", resourceCulture);
            }
        }
        internal static string LocalizedText35 {
            get {
                return ResourceLookup.GetString("_data_quality_report_no_accuracy_test_description_error", resourceCulture);
            }
        }
        internal static string LocalizedText36 {
            get {
                return ResourceLookup.GetString("_data_quality_report_no_attribute_accuracy_report_error", resourceCulture);
            }
        }
        internal static string LocalizedText37 {
            get {
                return ResourceLookup.GetString("_data_quality_report_no_qualitative_data_quality_information_error", resourceCulture);
            }
        }
        internal static string LocalizedText38 {
            get {
                return ResourceLookup.GetString("_data_quality_report_no_qualitative_information_error", resourceCulture);
            }
        }
        internal static string LocalizedText39 {
            get {
                return ResourceLookup.GetString("_data_quality_report_qualitative_data_quality_folder_error", resourceCulture);
            }
        }
        internal static string LocalizedText40 {
            get {
                return ResourceLookup.GetString("_data_quality_report_quality_information_folder_error", resourceCulture);
            }
        }
        internal static string LocalizedText41 {
            get {
                return ResourceLookup.GetString("_data_quality_report_quantitative_attribute_accuracy_test_identification_folder_error" +
                        "", resourceCulture);
            }
        }
        internal static string LocalizedText42 {
            get {
                return ResourceLookup.GetString("_data_quality_report_quantitative_data_quality_folder_error", resourceCulture);
            }
        }
        internal static string LocalizedText43 {
            get {
                return ResourceLookup.GetString("_dialog_connection_association_delete", resourceCulture);
            }
        }
        internal static string LocalizedText44 {
            get {
                return ResourceLookup.GetString("_dialog_connection_association_exists", resourceCulture);
            }
        }
        internal static string LocalizedText45 {
            get {
                return ResourceLookup.GetString("_dialog_connection_association_not_exists", resourceCulture);
            }
        }
        internal static string LocalizedText46 {
            get {
                return ResourceLookup.GetString("_dialog_connection_server_configured_with_association", resourceCulture);
            }
        }
        internal static string LocalizedText47 {
            get {
                return ResourceLookup.GetString("_dialog_connection_server_not_present_no_association", resourceCulture);
            }
        }
        internal static string LocalizedText48 {
            get {
                return ResourceLookup.GetString("_dialog_connection_server_present_no_association", resourceCulture);
            }
        }
        internal static string LocalizedText49 {
            get {
                return ResourceLookup.GetString("_dialog_fgdc_remove_missing", resourceCulture);
            }
        }
        internal static string LocalizedText50 {
            get {
                return ResourceLookup.GetString("_id_info_missing_purpose_error", resourceCulture);
            }
        }
        internal static string LocalizedText51 {
            get {
                return ResourceLookup.GetString("_identification_info_folder", resourceCulture);
            }
        }
        internal static string LocalizedText52 {
            get {
                return ResourceLookup.GetString("_identification_info_folder_0_not_found", resourceCulture);
            }
        }
        internal static string LocalizedText53 {
            get {
                return ResourceLookup.GetString(StringLookup.bkk("", 62948), resourceCulture);
            }
        }
        internal static string LocalizedText54 {
            get {
                return ResourceLookup.GetString(StringLookup.bkk("", 62438), resourceCulture);
            }
        }
        internal static string LocalizedText55 {
            get {
                return ResourceLookup.GetString(StringLookup.bkk("", 58753), resourceCulture);
            }
        }
        internal static string LocalizedText56 {
            get {
                return ResourceLookup.GetString(StringLookup.bkk("", 57989), resourceCulture);
            }
        }
        internal static string LocalizedText57 {
            get {
                return ResourceLookup.GetString(StringLookup.bkk("", 58489), resourceCulture);
            }
        }
        internal static string LocalizedText58 {
            get {
                return ResourceLookup.GetString(StringLookup.bkk("", 60088), resourceCulture);
            }
        }
        internal static string LocalizedText59 {
            get {
                return ResourceLookup.GetString(StringLookup.bkk("", 63461), resourceCulture);
            }
        }
        internal static string LocalizedText60 {
            get {
                return ResourceLookup.GetString(StringLookup.bkk("", 59918), resourceCulture);
            }
        }
        internal static string LocalizedText61 {
            get {
                return ResourceLookup.GetString(StringLookup.bkk("", 62298), resourceCulture);
            }
        }
        internal static string LocalizedText62 {
            get {
                return ResourceLookup.GetString(StringLookup.bkk("", 63407), resourceCulture);
            }
        }
        internal static string LocalizedText63 {
            get {
                return ResourceLookup.GetString(StringLookup.bkk("", 58128), resourceCulture);
            }
        }
        internal static string LocalizedText64 {
            get {
                return ResourceLookup.GetString(StringLookup.bkk("", 60492), resourceCulture);
            }
        }
    }
}
