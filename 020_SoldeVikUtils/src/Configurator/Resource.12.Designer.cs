namespace SoldeVik.Utils.Configurator
{
    public partial class Resource
    {
        public static string TableStatisticsConfig_FieldsConfig_Infos_Required_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_FieldsConfig_Infos_Required_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_FieldsConfig_Infos_Scale_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_FieldsConfig_Infos_Scale_Description", resourceCulture); } }
        public static string TableStatisticsConfig_FieldsConfig_Infos_Scale_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_FieldsConfig_Infos_Scale_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_FieldsConfig_Infos_Type_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_FieldsConfig_Infos_Type_Description", resourceCulture); } }
        public static string TableStatisticsConfig_FieldsConfig_Infos_Type_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_FieldsConfig_Infos_Type_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_Message { get { return ResourceManager.GetString(@"TableStatisticsConfig_Message", resourceCulture); } }
        public static string TableStatisticsConfig_Name { get { return ResourceManager.GetString(@"TableStatisticsConfig_Name", resourceCulture); } }
        public static string TableStatisticsConfig_SaveResult_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_SaveResult_Description", resourceCulture); } }
        public static string TableStatisticsConfig_SaveResult_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_SaveResult_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_ShowResult_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_ShowResult_Description", resourceCulture); } }
        public static string TableStatisticsConfig_ShowResult_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_ShowResult_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Avg_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Avg_Description", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Avg_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Avg_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Blank_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Blank_Description", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Blank_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Blank_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Count_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Count_Description", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Count_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Count_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Deviation_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Deviation_Description", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Deviation_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Deviation_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Duplicated_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Duplicated_Description", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Duplicated_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Duplicated_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Last_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Last_Description", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Last_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Last_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Max_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Max_Description", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Max_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Max_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Min_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Min_Description", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Min_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Min_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Range_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Range_Description", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Range_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Range_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Sum_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Sum_Description", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Sum_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Sum_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Variance_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Variance_Description", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticConfig_Infos_Variance_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticConfig_Infos_Variance_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_Statistics_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_Statistics_Description", resourceCulture); } }
        public static string TableStatisticsConfig_Statistics_DisplayName { get { return ResourceManager.GetString(@"TableStatisticsConfig_Statistics_DisplayName", resourceCulture); } }
        public static string TableStatisticsConfig_StatisticsConfig_HideUnselected_Description { get { return ResourceManager.GetString(@"TableStatisticsConfig_StatisticsConfig_HideUnselected_Description", resourceCulture); } }
    }
}
