/*
 * Builds the KML export dialog from eight pages and hides or shows some of them as the input
 * changes. Whenever the input features' display value changes, the tool is asked whether the input
 * is special. Four of the pages depend on that answer, and the handler reaches them by their
 * position in the page list.
 */
using System;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel.Parameters;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtExport2KmlVM : XtBaseToolVM
    {
        public XtExport2KmlVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.InputFeatures));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.Layer) { ToolNameToGenerateDefaultPath = Constants.Tools.XtCreateFishnetTool });
            _pageVMList.Add(new XtKmlLabelByPageVM(tool, this));
            _pageVMList.Add(new XtEnumValuePageVM<KmlLabelPointLocation>(tool, this, ToolParameterNames.LabelPointLocation));
            _pageVMList.Add(new XtKmlFoldersPageVM(tool, this));
            _pageVMList.Add(new XtKmlBoundariesPageVM(tool, this));
            _pageVMList.Add(new XtKmlExtrudePageVM(tool, this));
            _pageVMList.Add(new XtKmlExportOptionsPageVM(tool, this));
            
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters, null);
        }

        /// <summary>
        /// Calls the base handler first, then acts only when the InputFeatures parameter changes
        /// its DisplayValue. Any other parameter, or any other property, returns early.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, String parameterPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, parameterPropertyName);

            if ((parameter.Name != ToolParameterNames.InputFeatures))
            {
                return;
            }
            if (parameterPropertyName != ParameterPropertyNames.Parameter.DisplayValue)
            {
                return;
            }

            // The cast throws InvalidCastException if the view model was built with a tool that is
            // not an XtExport2KmlSingleTool.
            bool isInputSpecial = ((XtExport2KmlSingleTool)_tool).IsInputSpecial(Parameters);
            // The indexes follow the order in which the constructor adds pages: 2 is label-by, 3
            // is label point location, 4 is folders and 6 is extrude. Boundaries (5) and export
            // options (7) always stay visible. If pages are reordered in the constructor, these
            // indexes must change with them.
            _pageVMList[2].Visible = !isInputSpecial;
            _pageVMList[3].Visible = !isInputSpecial;
            _pageVMList[4].Visible = !isInputSpecial;
            _pageVMList[6].Visible = !isInputSpecial;
        }
    }
}
