using System.Linq;
using System.Windows;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Exceptions;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	/// <summary>
	/// view model for Create table
	/// </summary>
	public sealed class XtCreateTableVM : XtBaseToolVM
	{
		#region fields
		private readonly XtSchemaPageViewModel _fieldDefinitionTablePageVM;

		#endregion

		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="XtCreateTableVM"/> class.
		/// </summary>
		public XtCreateTableVM(Window view, IXtTool tool, Core.IXtDocument document)
			: base(tool, document)
		{
			// Add additional pages
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(((XtCreateTableTool) tool).OutputPath)));
			_pageVMList.Add(_fieldDefinitionTablePageVM = new XtSchemaPageViewModel(tool, this, false, false));
			_pageVMList.Add(new XtOutputDatasetOptionsPageViewModel(tool, this));

			// Choose first page
			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);
		}

		#endregion

		#region eventhandler

		protected override void OnRunTool(XtToolParametersEventArgs e)
		{
			//check if output or input table exists
			//will throw an exception if a required parameter is not set (such as when a model is running)
			bool inputDoesntExist = string.IsNullOrWhiteSpace(((IXtFileParameter) Parameters[nameof(((XtCreateTableTool)_tool).OutputPath)]).FullName);
			if (!inputDoesntExist)
			{
				_fieldDefinitionTablePageVM.UpdateSchema();
			}

			base.OnRunTool(e);
		}

		#endregion
	}
}
