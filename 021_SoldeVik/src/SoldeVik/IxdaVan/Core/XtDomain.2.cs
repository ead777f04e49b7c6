using System;

using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Specifies the values in the source fields be split during the create operation
    /// </summary>
    [Serializable]
    public enum XtDomainSplitPolicy
    {
        [DisplayNameLocalizable(typeof(Properties.EnumRes), "XtDomainSplitPolicy_GeometryRatio_DisplayName")]
        GeometryRatio,
        [DisplayNameLocalizable(typeof(Properties.EnumRes), "XtDomainSplitPolicy_Duplicate_DisplayName")]
        Duplicate,
        [DisplayNameLocalizable(typeof(Properties.EnumRes), "XtDomainSplitPolicy_DefaultValue_DisplayName")]
        DefaultValue
    }

    /// <summary>
    /// Specifies the values in the source fields be merge or aggregated during the merge operation
    /// </summary>
    [Serializable]
    public enum XtDomainMergePolicy
    {
        [DisplayNameLocalizable(typeof(Properties.EnumRes), "XtDomainMergePolicy_SumValues_DisplayName")]
        SumValues,
        [DisplayNameLocalizable(typeof(Properties.EnumRes), "XtDomainMergePolicy_AreaWeighted_DisplayName")]
        AreaWeighted,
        [DisplayNameLocalizable(typeof(Properties.EnumRes), "XtDomainMergePolicy_DefaultValue_DisplayName")]
        DefaultValue
    }

    /// <summary>
    /// Specifies the value type of a geodatabase field
    /// </summary>
    [Serializable]
    public enum XtDomainValueType
    {
        /// <summary>
        /// Explicit values keep the numbers stable if the enum is serialized or stored.
        /// </summary>
        Unknown = 0,
        Numeric = 1,
        Text = 2,
        Date = 3
    }    

    /// <summary>
    /// Specifies the domain type of a geodatabase domain is a coded value or a range domain
    /// </summary>
    [Serializable]
    public enum XtDomainType
    {
        /// <summary>
        /// Range is 0, so a default-initialized XtDomainType is Range.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.EnumRes), "XtDomainType_Range_DisplayName")]
        [IconResourceKey("SoldeVik_DomainManager_DomainType_Range")]
        Range = 0,
        [DisplayNameLocalizable(typeof(Properties.EnumRes), "XtDomainType_CodedValue_DisplayName")]
        [IconResourceKey("SoldeVik_DomainManager_DomainType_CodedValue")]
        CodedValue = 1
    }    
}
