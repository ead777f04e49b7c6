namespace SoldeVik.Geoprocessing.Properties
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceManager;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceManager == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(SoldeVik.Geoprocessing.Properties.SoldeVik_GP.EmbeddedResources_SoldeVik_GP_SoldeVik_GP, typeof(Resources).Assembly);
                    resourceManager = temp;
                }
                return resourceManager;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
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

        internal static string Items_Depends_FromSrc
        {
            get
            {
                return ResourceManager.GetString("Items_Depends_FromSrc", resourceCulture);
            }
        }


        internal static string ClearLabels_Func_DisplayName
        {
            get
            {
                return ResourceManager.GetString("ClearLabels_Func_DisplayName", resourceCulture);
            }
        }

        internal static string ClearLabels_Drain_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ClearLabels_Drain_Param_Description", resourceCulture);
            }
        }

        internal static string ClearLabels_Fields_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ClearLabels_Fields_Param_Description", resourceCulture);
            }
        }

        internal static string Dissolve_By_Param_Description
        {
            get
            {
                return ResourceManager.GetString("Dissolve_By_Param_Description", resourceCulture);
            }
        }

        internal static string WatershedDissolve_Flow_Param_Description
        {
            get
            {
                return ResourceManager.GetString("WatershedDissolve_Flow_Param_Description", resourceCulture);
            }
        }

        internal static string WatershedDissolve_FlowIndicator_Param_Description
        {
            get
            {
                return ResourceManager.GetString("WatershedDissolve_FlowIndicator_Param_Description", resourceCulture);
            }
        }

        internal static string WatershedDissolve_StatisticalField_Param_Description
        {
            get
            {
                return ResourceManager.GetString("WatershedDissolve_StatisticalField_Param_Description", resourceCulture);
            }
        }

        internal static string Exception_Cancel
        {
            get
            {
                return ResourceManager.GetString("Exception_Cancel", resourceCulture);
            }
        }

        internal static string Export2Text_Func_DisplayName
        {
            get
            {
                return ResourceManager.GetString("Export2Text_Func_DisplayName", resourceCulture);
            }
        }

        internal static string Category_Export
        {
            get
            {
                return ResourceManager.GetString("Category_Export", resourceCulture);
            }
        }

        internal static string Misc_Table_Param_Description
        {
            get
            {
                return ResourceManager.GetString("Misc_Table_Param_Description", resourceCulture);
            }
        }

        internal static string Export2Text_Fields_Param_Description
        {
            get
            {
                return ResourceManager.GetString("Export2Text_Fields_Param_Description", resourceCulture);
            }
        }

        internal static string Export2Text_File_Param_Description
        {
            get
            {
                return ResourceManager.GetString("Export2Text_File_Param_Description", resourceCulture);
            }
        }

        internal static string DomainsAndSubtypes_Param_Description
        {
            get
            {
                return ResourceManager.GetString("DomainsAndSubtypes_Param_Description", resourceCulture);
            }
        }

        internal static string Exception_Exec_Base
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_Base", resourceCulture);
            }
        }

        internal static string ExportFGB_Func_DisplayName
        {
            get
            {
                return ResourceManager.GetString("ExportFGB_Func_DisplayName", resourceCulture);
            }
        }

        internal static string Category_Export_ExportToFileGeodatabase
        {
            get
            {
                return ResourceManager.GetString("Category_Export_ExportToFileGeodatabase", resourceCulture);
            }
        }

        internal static string ExportToOutputDatabase_Feature_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ExportToOutputDatabase_Feature_Param_Description", resourceCulture);
            }
        }

        internal static string ExportToOutputDatabase_Database_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ExportToOutputDatabase_Database_Param_Description", resourceCulture);
            }
        }

        internal static string ExportToOutputDatabase_ItemName_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ExportToOutputDatabase_ItemName_Param_Description", resourceCulture);
            }
        }

        internal static string ExportToOutputDatabase_Fields_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ExportToOutputDatabase_Fields_Param_Description", resourceCulture);
            }
        }

        internal static string ExportToOutputDatabase_MapFields_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ExportToOutputDatabase_MapFields_Param_Description", resourceCulture);
            }
        }

        internal static string ExportFGB_Revert_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ExportFGB_Revert_Param_Description", resourceCulture);
            }
        }

        internal static string ExportFGB_Overwrite_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ExportFGB_Overwrite_Param_Description", resourceCulture);
            }
        }

        internal static string Exception_Exec_Source
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_Source", resourceCulture);
            }
        }

        internal static string Exception_Exec_Output
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_Output", resourceCulture);
            }
        }

        internal static string Exception_Exec_Revert
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_Revert", resourceCulture);
            }
        }

        internal static string Exception_Exec_Overwrite
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_Overwrite", resourceCulture);
            }
        }

        internal static string ExportToOutputDB_Trace_Info
        {
            get
            {
                return ResourceManager.GetString("ExportToOutputDB_Trace_Info", resourceCulture);
            }
        }

        internal static string ExportRaster2FGD_Func_DisplayName
        {
            get
            {
                return ResourceManager.GetString("ExportRaster2FGD_Func_DisplayName", resourceCulture);
            }
        }

        internal static string ExportR2FGD_Revert_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ExportR2FGD_Revert_Param_Description", resourceCulture);
            }
        }

        internal static string ExportR2FGD_Overwrite_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ExportR2FGD_Overwrite_Param_Description", resourceCulture);
            }
        }

        internal static string Exception_Exec_GeodatabaseExists
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_GeodatabaseExists", resourceCulture);
            }
        }

        internal static string Exception_Exec_Database_Base
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_Database_Base", resourceCulture);
            }
        }

        internal static string ExportToOutputDB_Trace_Title
        {
            get
            {
                return ResourceManager.GetString("ExportToOutputDB_Trace_Title", resourceCulture);
            }
        }

        internal static string ExportR2MDB_Func_DisplayName
        {
            get
            {
                return ResourceManager.GetString("ExportR2MDB_Func_DisplayName", resourceCulture);
            }
        }

        internal static string ExportR2MDB_Revert_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ExportR2MDB_Revert_Param_Description", resourceCulture);
            }
        }

        internal static string ExportR2MDB_Overwrite_Param_Description
        {
            get
            {
                return ResourceManager.GetString("ExportR2MDB_Overwrite_Param_Description", resourceCulture);
            }
        }

        internal static string Exception_Exec_DatabaseExists
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_DatabaseExists", resourceCulture);
            }
        }

        internal static string ExportRaster2SDE_Func_DisplayName
        {
            get
            {
                return ResourceManager.GetString("ExportRaster2SDE_Func_DisplayName", resourceCulture);
            }
        }

        internal static string SDE_Item_Param_Description
        {
            get
            {
                return ResourceManager.GetString("SDE_Item_Param_Description", resourceCulture);
            }
        }

        internal static string Exception_Exec_SDE_Base
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_SDE_Base", resourceCulture);
            }
        }

        internal static string Exception_Exec_SDE_ItemCreate
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_SDE_ItemCreate", resourceCulture);
            }
        }

        internal static string Exception_Exec_SDE_RasterItemUninmplemented
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_SDE_RasterItemUninmplemented", resourceCulture);
            }
        }

        internal static string FlexFile_Func_DisplayName
        {
            get
            {
                return ResourceManager.GetString("FlexFile_Func_DisplayName", resourceCulture);
            }
        }

        internal static string Category_FlexFile
        {
            get
            {
                return ResourceManager.GetString("Category_FlexFile", resourceCulture);
            }
        }

        internal static string FlexFile_Input_Param_Description
        {
            get
            {
                return ResourceManager.GetString("FlexFile_Input_Param_Description", resourceCulture);
            }
        }

        internal static string FlexFile_InFields_Param_Description
        {
            get
            {
                return ResourceManager.GetString("FlexFile_InFields_Param_Description", resourceCulture);
            }
        }

        internal static string Dissolve_Output_Param_Description
        {
            get
            {
                return ResourceManager.GetString("Dissolve_Output_Param_Description", resourceCulture);
            }
        }

        internal static string FlexFile_OutFields_Param_Description
        {
            get
            {
                return ResourceManager.GetString("FlexFile_OutFields_Param_Description", resourceCulture);
            }
        }

        internal static string FlexFile_LongFields_Param_Description
        {
            get
            {
                return ResourceManager.GetString("FlexFile_LongFields_Param_Description", resourceCulture);
            }
        }

        internal static string FlexFile_RedefineFields_Param_Description
        {
            get
            {
                return ResourceManager.GetString("FlexFile_RedefineFields_Param_Description", resourceCulture);
            }
        }

        internal static string FlexFile_ShortNameMode_Random
        {
            get
            {
                return ResourceManager.GetString("FlexFile_ShortNameMode_Random", resourceCulture);
            }
        }

        internal static string FlexFile_ShortNameMode_FromLeft
        {
            get
            {
                return ResourceManager.GetString("FlexFile_ShortNameMode_FromLeft", resourceCulture);
            }
        }

        internal static string FlexFile_ShortNameMode_FromRight
        {
            get
            {
                return ResourceManager.GetString("FlexFile_ShortNameMode_FromRight", resourceCulture);
            }
        }

        internal static string FlexFile_ShortNameMode_Param_Description
        {
            get
            {
                return ResourceManager.GetString("FlexFile_ShortNameMode_Param_Description", resourceCulture);
            }
        }

        internal static string Exception_Exec_OutFields_Base
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_OutFields_Base", resourceCulture);
            }
        }

        internal static string Exception_Exec_Random1_Base
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_Random1_Base", resourceCulture);
            }
        }

        internal static string Exception_Exec_Random2_Base
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_Random2_Base", resourceCulture);
            }
        }

        internal static string Exception_Exec_LCase_Base
        {
            get
            {
                return ResourceManager.GetString("Exception_Exec_LCase_Base", resourceCulture);
            }
        }

        internal static string Category_FlexFile_FC_to_ModifiedFields
        {
            get
            {
                return ResourceManager.GetString("Category_FlexFile_FC_to_ModifiedFields", resourceCulture);
            }
        }

        internal static string Category_FC_to_DBF
        {
            get
            {
                return ResourceManager.GetString("Category_FC_to_DBF", resourceCulture);
            }
        }

        internal static string Misc_Table_ParamName
        {
            get
            {
                return ResourceManager.GetString("Misc_Table_ParamName", resourceCulture);
            }
        }

        internal static string Information_Progress_Status_Init
        {
            get
            {
                return ResourceManager.GetString("Information_Progress_Status_Init", resourceCulture);
            }
        }

        internal static string Information_Progress_Status_Step
        {
            get
            {
                return ResourceManager.GetString("Information_Progress_Status_Step", resourceCulture);
            }
        }

        internal static string Error_Table_Invalid
        {
            get
            {
                return ResourceManager.GetString("Error_Table_Invalid", resourceCulture);
            }
        }

        internal static string Warning_ExportToDBFCanceled_Format
        {
            get
            {
                return ResourceManager.GetString("Warning_ExportToDBFCanceled_Format", resourceCulture);
            }
        }

        internal static string GpToTable_TableName_Customizable
        {
            get
            {
                return ResourceManager.GetString("GpToTable_TableName_Customizable", resourceCulture);
            }
        }

        internal static string GpToTable_TableName_Select
        {
            get
            {
                return ResourceManager.GetString("GpToTable_TableName_Select", resourceCulture);
            }
        }

        internal static string FlexFile_ShortName_Default
        {
            get
            {
                return ResourceManager.GetString("FlexFile_ShortName_Default", resourceCulture);
            }
        }
    }
}
