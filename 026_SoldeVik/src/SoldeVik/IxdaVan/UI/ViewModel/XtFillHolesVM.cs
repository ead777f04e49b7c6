using System.Linq;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
	/// view model for select holes tool
	/// </summary>
	public sealed class XtFillHolesVM : XtBaseToolVM
	{
		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="XtFillHolesVM"/> class.
		/// </summary>
		public XtFillHolesVM(Tools.IXtTool tool, Core.IXtDocument document)
			: base(tool, document)
		{
			// Add additional pages
			var selectHolesTool = (Tools.XtFillHolesTool) tool;
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(selectHolesTool.InputPolygonFeatures)));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(selectHolesTool.OutputDataPath)));
			_pageVMList.Add(new XtAreaPageVM(tool, this, nameof(selectHolesTool.Area)) { ShowLabel = false /*because there is a checkbox*/ });
			_pageVMList.Add(new XtIdFieldPageVM(tool, this, nameof(selectHolesTool.IdField), selectHolesTool.IdField.FieldName ));

			// Choose first page
			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);
		}
		#endregion
	}
}
