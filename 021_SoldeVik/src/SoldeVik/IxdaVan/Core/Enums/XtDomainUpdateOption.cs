/*
 * Chooses how a domain's coded-value list is updated: append to it or replace it. Each member
 * carries EnumRes name and description keys and an icon key.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum XtDomainUpdateOption
    {
        /// <summary>
        /// APPEND is value 0, so it is the default. REPLACE is 1.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "XtDomainUpdateOption_APPEND_DisplayName"),DescriptionLocalizable(typeof(EnumRes), "XtDomainUpdateOption_APPEND_Description"), IconResourceKey("SoldeVik_DomainManager_CodedValueList_Append")]
        APPEND,
        [DisplayNameLocalizable(typeof(EnumRes), "XtDomainUpdateOption_REPLACE_DisplayName"),DescriptionLocalizable(typeof(EnumRes), "XtDomainUpdateOption_REPLACE_Description"), IconResourceKey("SoldeVik_DomainManager_CodedValueList_Replace")]
        REPLACE
    }
}
