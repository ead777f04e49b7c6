namespace SoldeVik.IxdaVan.UI.Properties
{
    public partial class Resources
    {
        public static string XtDomainManager_RangeMaxValue_Watermark
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_RangeMaxValue_Watermark", resourceCulture);
            }
        }
        
        public static string XtDomainManager_RangeMaxValueOutOfRange
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_RangeMaxValueOutOfRange", resourceCulture);
            }
        }
        
        public static string XtDomainManager_RangeMinValue_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_RangeMinValue_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_RangeMinValue_Watermark
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_RangeMinValue_Watermark", resourceCulture);
            }
        }
        
        public static string XtDomainManager_RangeMinValueOutOfRange
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_RangeMinValueOutOfRange", resourceCulture);
            }
        }
        
        public static string XtDomainManager_RecentDatabases
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_RecentDatabases", resourceCulture);
            }
        }
        
        public static string XtDomainManager_SelectAllCodedValues_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_SelectAllCodedValues_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_ShowAllDomains_Description
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_ShowAllDomains_Description", resourceCulture);
            }
        }
        
        public static string XtDomainManager_ShowDomainsWithErrors_Description
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_ShowDomainsWithErrors_Description", resourceCulture);
            }
        }
        
        public static string XtDomainManager_ShowDomainWithError
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_ShowDomainWithError", resourceCulture);
            }
        }
        
        public static string XtDomainManager_ShowUnusedDomain
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_ShowUnusedDomain", resourceCulture);
            }
        }
        
        public static string XtDomainManager_SortCodedValues_Description
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_SortCodedValues_Description", resourceCulture);
            }
        }
        
        public static string XtDomainManager_SortCodedValues_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_SortCodedValues_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_SortCodedValuesByCode_Ascending_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_SortCodedValuesByCode_Ascending_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_SortCodedValuesByCode_Descending_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_SortCodedValuesByCode_Descending_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_SortCodedValuesByDescription_Ascending_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_SortCodedValuesByDescription_Ascending_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_SortCodedValuesByDescription_Descending_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_SortCodedValuesByDescription_Descending_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_SplitPolicy_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_SplitPolicy_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Table2Domain_CantCreateNewDomainMessage
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Table2Domain_CantCreateNewDomainMessage", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Table2Domain_OK_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Table2Domain_OK_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Table2Domain_ProgressMessage
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Table2Domain_ProgressMessage", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Table2Domain_SuccessMessage
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Table2Domain_SuccessMessage", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Table2DomainValues_CantUpdateDomain
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Table2DomainValues_CantUpdateDomain", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Table2DomainValues_ProgressMessage
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Table2DomainValues_ProgressMessage", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Table2DomainValues_SuccessMessage
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Table2DomainValues_SuccessMessage", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Type
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Type", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Usage_Description
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Usage_Description", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Usage_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Usage_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Usage_Subtype_Format
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Usage_Subtype_Format", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Usage_Subtypes_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Usage_Subtypes_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainManager_Values
        {
            get
            {
                return ResourceManager.GetString("XtDomainManager_Values", resourceCulture);
            }
        }
        
        public static string XtDropFields_Confirmation
        {
            get
            {
                return ResourceManager.GetString("XtDropFields_Confirmation", resourceCulture);
            }
        }
        
        public static string XtEliminateSliverFieldsPage_Title
        {
            get
            {
                return ResourceManager.GetString("XtEliminateSliverFieldsPage_Title", resourceCulture);
            }
        }
        
        public static string XtEliminateSliverSelectionCriteriaPage_Title
        {
            get
            {
                return ResourceManager.GetString("XtEliminateSliverSelectionCriteriaPage_Title", resourceCulture);
            }
        }
        
        public static string XtExpressionConstraint_Contains_Description
        {
            get
            {
                return ResourceManager.GetString("XtExpressionConstraint_Contains_Description", resourceCulture);
            }
        }
        
        public static string XtExpressionConstraint_Contains_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtExpressionConstraint_Contains_DisplayName", resourceCulture);
            }
        }
        
        public static string XtExpressionConstraint_ContainsClementini_Description
        {
            get
            {
                return ResourceManager.GetString("XtExpressionConstraint_ContainsClementini_Description", resourceCulture);
            }
        }
        
        public static string XtExpressionConstraint_ContainsClementini_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtExpressionConstraint_ContainsClementini_DisplayName", resourceCulture);
            }
        }
        
        public static string XtExpressionConstraint_ContainsCompletely_Description
        {
            get
            {
                return ResourceManager.GetString("XtExpressionConstraint_ContainsCompletely_Description", resourceCulture);
            }
        }
        
        public static string XtExpressionConstraint_ContainsCompletely_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtExpressionConstraint_ContainsCompletely_DisplayName", resourceCulture);
            }
        }
        
        public static string XtExpressionConstraint_Crosses_Description
        {
            get
            {
                return ResourceManager.GetString("XtExpressionConstraint_Crosses_Description", resourceCulture);
            }
        }
        
        public static string XtExpressionConstraint_Crosses_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtExpressionConstraint_Crosses_DisplayName", resourceCulture);
            }
        }
        
        public static string XtExpressionConstraint_DoesNotContain_Description
        {
            get
            {
                return ResourceManager.GetString("XtExpressionConstraint_DoesNotContain_Description", resourceCulture);
            }
        }
        
        public static string XtExpressionConstraint_DoesNotContain_DisplayName
        {
            get
            {
                return ResourceManager.GetString("XtExpressionConstraint_DoesNotContain_DisplayName", resourceCulture);
            }
        }
    }
}
