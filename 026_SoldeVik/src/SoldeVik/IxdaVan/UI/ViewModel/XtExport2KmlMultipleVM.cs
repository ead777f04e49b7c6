/*
 * Builds nine pages for exporting several datasets to KML, each bound to a tool parameter.
 * Whenever the displayed input selection changes, it asks the tool whether the input is special.
 * If it is, four of the pages are hidden; otherwise they are shown again.
 */
using System.Linq;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	/// <summary>
	/// View model for multiple KML export dialog
	/// </summary>
	public sealed class XtExport2KmlMultipleVM : XtBaseToolVM
	{
		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="XtExport2KmlMultipleVM"/> class.
		/// </summary>
		public XtExport2KmlMultipleVM(Tools.IXtTool tool, Core.IXtDocument document)
			: base(tool, document)
		{
			_pageVMList.Add(new XtDataSourceSelectorXPageVM(tool, this, nameof(((XtExport2KmlMultipleTool) tool).InputDatasets)));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(((XtExport2KmlMultipleTool)tool).OutputPath)) { ToolNameToGenerateDefaultPath = ToolNames.XtExport2KmlMultiple });
			_pageVMList.Add(new XtKmlLabelByPageVM(tool, this));
			_pageVMList.Add(new XtEnumValuePageVM<Core.Enums.KmlLabelPointLocation>(tool, this, nameof(((XtExport2KmlMultipleTool)tool).KmlLabelPointLocation)));
			_pageVMList.Add(new XtKmlFoldersPageVM(tool, this));
			_pageVMList.Add(new XtKmlBoundariesPageVM(tool, this));
			_pageVMList.Add(new XtKmlExtrudePageVM(tool, this));
			_pageVMList.Add(new XtKmlTimePageVM(tool, this));
			_pageVMList.Add(new XtKmlExportOptionsPageVM(tool, this));

			// Choose first page
			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);
		}
		#endregion

		protected override void OnParameterPropertyChanged(Core.IXtParameter parameter, string parameterPropertyName)
		{
			base.OnParameterPropertyChanged(parameter, parameterPropertyName);
			// Only a change to the display value of the input datasets parameter triggers this.
			// Every change still reaches the base handler first.
			if (parameter.Name == nameof(((XtExport2KmlMultipleTool)Tool).InputDatasets) && parameterPropertyName == ParameterPropertyNames.Parameter.DisplayValue)
			{
				bool isSpecialInputSelected = ((XtExport2KmlMultipleTool)_tool).IsInputSpecial(Parameters);
				// The indices follow the order of the Add calls in the constructor: 2 is label-by,
				// 3 is label location, 4 is folders and 6 is extrude. Boundaries (5), time (7) and
				// export options (8) stay visible. Reordering the Add calls changes which pages
				// are toggled.
				_pageVMList[2].Visible = !isSpecialInputSelected;
				_pageVMList[3].Visible = !isSpecialInputSelected;
				_pageVMList[4].Visible = !isSpecialInputSelected;
				_pageVMList[6].Visible = !isSpecialInputSelected;
			}
		}
	}
}
