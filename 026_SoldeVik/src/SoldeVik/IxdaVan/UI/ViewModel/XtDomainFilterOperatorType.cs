using SoldeVik.Utils.Configurator.Attributes;
using System;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	/// <summary>
	/// XtDomainFilterOperatorType enumeration.
	/// </summary>
	[Serializable]
	public enum XtDomainFilterOperatorType
	{
    /// <summary>
		/// Equal DomainFilterPredicateOperator type.
		/// </summary>
		[DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterOperatorType_Equal_DisplayName")]
		Equal,

		/// <summary>
		/// Not equal DomainFilterPredicateOperator type.
		/// </summary>
		[DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterOperatorType_NotEqual_DisplayName")]
		NotEqual,

		/// <summary>
		/// Starts With DomainFilterPredicateOperator type.
		/// </summary>
		[DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterOperatorType_StartsWith_DisplayName")]
		StartsWith,

		/// <summary>
		/// Does Not Start With DomainFilterPredicateOperator type.
		/// </summary>
		[DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterOperatorType_DoesNotStartWith_DisplayName")]
		DoesNotStartWith,

		/// <summary>
		/// Ends With DomainFilterPredicateOperator type.
		/// </summary>
		[DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterOperatorType_EndsWith_DisplayName")]
		EndsWith,

		/// <summary>
		/// Does Not End With DomainFilterPredicateOperator type.
		/// </summary>
		[DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterOperatorType_DoesNotEndWith_DisplayName")]
		DoesNotEndWith,

		/// <summary>
		/// Contains DomainFilterPredicateOperator type.
		/// </summary>
		[DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterOperatorType_Contains_DisplayName")]
		Contains,

		/// <summary>
		/// Does Not Contain DomainFilterPredicateOperator type.
		/// </summary>
		[DisplayNameLocalizable(typeof(Properties.Resources), "XtDomainFilterOperatorType_DoesNotContain_DisplayName")]
		DoesNotContain
	}
}
