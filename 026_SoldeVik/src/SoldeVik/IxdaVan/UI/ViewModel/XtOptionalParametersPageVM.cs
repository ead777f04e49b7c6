using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public class XtOptionalParametersPageVM<ParamType, OtherParamType> : XtParametersPageVM<ParamType>
		where ParamType : struct
		where OtherParamType : struct
	{
		#region Constructors

		/// <summary>
		/// Constructs an instance of XtOptionalParametersPageVM
		/// </summary>
		/// <param name="tool">The XtTool that uses this XtParametersPageVM</param>
		/// <param name="toolVM">The tool view model that owns this page</param>
		/// <param name="primaryParamName">The parameter name of the primary XtParameter</param>        
		/// <param name="otherParamName">The parameter name of the other XtParameter</param>        
		public XtOptionalParametersPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName, string otherParamName)
			: base(tool, toolVM, primaryParamName)
		{
			var primaryParam = (XtParametersParameter<ParamType>)toolVM.Parameters[primaryParamName];

			var otherParam = (XtParametersParameter<OtherParamType>)toolVM.Parameters[otherParamName];
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Determines whether the page is complete based on Error.
		/// </summary>
		public override bool Complete
		{
			get { return string.IsNullOrEmpty(Error); }
		}

		#endregion Properties
	}
}
