/*
 * Exposes read-only static string properties that return localized texts for data-source settings,
 * configuration groups and layer-property categories. Each getter works in two steps. It calls
 * IxdaVan.StringLookup.blr with an empty string and its own integer to get a resource key, then
 * passes that key with resourceCulture to ResourceManager.GetString. Nothing is cached, so each
 * read repeats both calls and uses whatever resourceCulture holds at that moment. The getters
 * touch only ResourceManager and resourceCulture, change neither of them, and can be read in any
 * order.
 */
namespace SoldeVik.Utils.Configurator
{
    public partial class Resource
    {
        /// <summary>
        /// The property name is not used as the lookup key. The key comes only from the blr call in
        /// the getter, so renaming the property does not change which text it returns.
        /// </summary>
        public static string ChangeDatasourcesConfig_OriginalFolder_DisplayName
        {
            // The empty string and 59941 go to blr unchanged, and blr's result becomes the first
            // argument of GetString. If the integer changes, a different key is looked up, even
            // though the property name stays the same.
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 59941), resourceCulture); }
        }

        /// <summary>
        /// This Description property and the DisplayName property below share one name prefix, but
        /// they pass different integers (60107 and 60901), so they look up two separate keys.
        /// </summary>
        public static string ChangeDatasourcesConfig_SearchInFoldersConnections_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60107), resourceCulture); }
        }

        public static string ChangeDatasourcesConfig_SearchInFoldersConnections_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60901), resourceCulture); }
        }

        /// <summary>
        /// The integers do not follow the order of the properties. Here 63668 is followed by 58554
        /// in the next getter, so no getter's number can be derived from its neighbour's.
        /// </summary>
        public static string ChangeDatasourcesConfig_SearchInSiblingsFolders_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63668), resourceCulture); }
        }

        public static string ChangeDatasourcesConfig_SearchInSiblingsFolders_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58554), resourceCulture); }
        }

        /// <summary>
        /// Same pattern as the other getters. The returned text depends only on the key blr
        /// produces for 58499 and on resourceCulture.
        /// </summary>
        public static string ChangeDatasourcesConfig_ShowFixes_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58499), resourceCulture); }
        }

        public static string ChangeDatasourcesConfig_Tooltip
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62211), resourceCulture); }
        }

        /// <summary>
        /// The ConfigGroup_ properties follow the same two-step lookup as the Configs_ and
        /// ChangeDatasourcesConfig_ properties. Only the integer passed to blr differs.
        /// </summary>
        public static string ConfigGroup_Components
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60587), resourceCulture); }
        }

        public static string ConfigGroup_General
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 59650), resourceCulture); }
        }

        /// <summary>
        /// The Description and DisplayName getters for each setting are independent. Reading one
        /// does not load or prepare the other, and each call goes through blr and GetString again.
        /// </summary>
        public static string Configs_AddIdField_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61282), resourceCulture); }
        }

        public static string Configs_AddIdField_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63609), resourceCulture); }
        }

        public static string Configs_AddToMap_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57371), resourceCulture); }
        }

        public static string Configs_AddToMap_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58063), resourceCulture); }
        }

        /// <summary>
        /// The AddX and AddY pairs pass four distinct integers: 62831, 57643, 61262 and 61389. Each
        /// one yields its own key.
        /// </summary>
        public static string Configs_AddX_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62831), resourceCulture); }
        }

        public static string Configs_AddX_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57643), resourceCulture); }
        }

        public static string Configs_AddY_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61262), resourceCulture); }
        }

        public static string Configs_AddY_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61389), resourceCulture); }
        }

        public static string Configs_CreateSpatialIndex_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58344), resourceCulture); }
        }

        public static string Configs_CreateSpatialIndex_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61537), resourceCulture); }
        }

        /// <summary>
        /// The getter has no logic of its own beyond the lookup. Whatever GetString returns for the
        /// key and resourceCulture is passed straight to the caller.
        /// </summary>
        public static string Configs_ExpandExtent_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60322), resourceCulture); }
        }

        public static string Configs_ExpandExtent_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58709), resourceCulture); }
        }

        /// <summary>
        /// The FeatureLayer category getters each pass one fixed integer. The category name in the
        /// property name has no effect on the lookup.
        /// </summary>
        public static string Configs_FeatureLayer_DefinitionQueryCategory_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57674), resourceCulture); }
        }

        public static string Configs_FeatureLayer_DefinitionQueryCategory_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58206), resourceCulture); }
        }

        public static string Configs_FeatureLayer_DisplayCategory_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61080), resourceCulture); }
        }

        public static string Configs_FeatureLayer_DisplayCategory_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61701), resourceCulture); }
        }

        public static string Configs_FeatureLayer_FieldsCategory_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62002), resourceCulture); }
        }

        public static string Configs_FeatureLayer_GeneralCategory_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62643), resourceCulture); }
        }

        public static string Configs_FeatureLayer_GeneralCategory_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63416), resourceCulture); }
        }

        /// <summary>
        /// The integers here are close but distinct, for example 61473 in this getter and 61476 in
        /// LabelsCategory_Description. A one-digit change in either one points that property at
        /// another key.
        /// </summary>
        public static string Configs_FeatureLayer_JoinsRelatesCategory_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61473), resourceCulture); }
        }

        public static string Configs_FeatureLayer_JoinsRelatesCategory_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57434), resourceCulture); }
        }

        public static string Configs_FeatureLayer_LabelsCategory_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61476), resourceCulture); }
        }

        public static string Configs_FeatureLayer_LabelsCategory_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62835), resourceCulture); }
        }

        public static string Configs_FeatureLayer_SourceCategory_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62452), resourceCulture); }
        }

        public static string Configs_FeatureLayer_SourceCategory_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62278), resourceCulture); }
        }

        /// <summary>
        /// This property reads the same way as its neighbours: blr with an empty string and 59388,
        /// then GetString with that key and resourceCulture.
        /// </summary>
        public static string Configs_FeatureLayer_SymbologyCategory_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 59388), resourceCulture); }
        }

        public static string Configs_GroupLayer_GroupCategory_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58644), resourceCulture); }
        }

        public static string Configs_GroupLayer_GroupCategory_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 59837), resourceCulture); }
        }

        public static string Configs_IdFieldName_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60160), resourceCulture); }
        }

        public static string Configs_IdFieldName_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62065), resourceCulture); }
        }

        /// <summary>
        /// The three LayerProperties category getters for FeatureLayer, GroupLayer and RasterLayer
        /// pass 60356, 63230 and 62885. Each yields its own key.
        /// </summary>
        public static string Configs_LayerProperties_FeatureLayer_Category
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60356), resourceCulture); }
        }

        public static string Configs_LayerProperties_GroupLayer_Category
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63230), resourceCulture); }
        }

        /// <summary>
        /// The integer 62885 differs by one from the 62886 in
        /// Configs_LayerPropertiesExtension_Enabled_Description. The two properties are separate
        /// lookups and do not share a key.
        /// </summary>
        public static string Configs_LayerProperties_RasterLayer_Category
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62885), resourceCulture); }
        }

        /// <summary>
        /// The text is looked up again on every read, so it follows any change to resourceCulture
        /// made between reads.
        /// </summary>
        public static string Configs_LayerPropertiesExtension_Enabled_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62886), resourceCulture); }
        }

        public static string Configs_LayerPropertiesExtension_Enabled_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61557), resourceCulture); }
        }

        /// <summary>
        /// Like every getter here, this one has no setter. Callers can only read the current
        /// localized text and cannot replace it through this class.
        /// </summary>
        public static string Configs_OutputProjection_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63261), resourceCulture); }
        }

        public static string Configs_OutputProjection_DisplayName
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61510), resourceCulture); }
        }

        /// <summary>
        /// This is the last property in this part of the class and it uses the same lookup as the
        /// rest: blr with an empty string and 63575, then GetString with resourceCulture.
        /// </summary>
        public static string Configs_OutputStorageType_Description
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63575), resourceCulture); }
        }
    }
}
