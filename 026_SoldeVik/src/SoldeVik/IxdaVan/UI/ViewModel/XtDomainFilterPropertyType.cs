using SoldeVik.Utils.Configurator.Attributes;
using System;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// XtDomainFilterPropertyType enumeration.
    /// </summary>
    [Serializable]
    public enum XtDomainFilterPropertyType
    {
        /// <summary>
        /// The XtDomain.Name property type.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterPropertyType_Name_DisplayName")]
        Name,

        /// <summary>
        /// The XtDomain.Description property type.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterPropertyType_Description_DisplayName")]
        Description,

        /// <summary>
        /// The XtDomain.Type property type.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterPropertyType_Type_DisplayName")]
        Type,

        /// <summary>
        /// The XtDomain.FieldType property type.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterPropertyType_FieldType_DisplayName")]
        FieldType,

        /// <summary>
        /// The XtDomain.SplitPolicy property type.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterPropertyType_SplitPolicy_DisplayName")]
        SplitPolicy,

        /// <summary>
        /// The XtDomain.MergePolicy property type.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterPropertyType_MergePolicy_DisplayName")]
        MergePolicy,

        /// <summary>
        /// The XtDomain.Owner property type.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterPropertyType_Owner_DisplayName")]
        Owner,

        /// <summary>
        /// The XtDomain.Value property type.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterPropertyType_Value_DisplayName")]
        Value,

        /// <summary>
        /// The XtDomain.ValueDescription property type.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterPropertyType_ValueDescription_DisplayName")]
        ValueDescription,
	}
}
