/*
 * Builds the multipart-search dialog and keeps the extent page's "use extent" choice in step with
 * the tool. The choice is copied from the tool into the page when the dialog is built and when UI
 * values load, and back to the tool when they are saved. At run time, the document's focus map is
 * handed to the tool.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtFindMultiPartVM : XtBaseToolVM
    {
        public XtFindMultiPartVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.InputFeatures));

            // The extent page is stored in a field as it is added, so that the save, load and run
            // overrides can reach it without searching the page list.
            _pageVMList.Add(_extentVM = new XtExtentPageVM(tool, this, ToolParameterNames.Extent)
            {
                ShowUseExtentOption = true,
                UseExtent = ((XtFindMultipartFeaturesTool)tool).UseExtent
            });

            _pageVMList.Add(new XtFindMultiPartOptionsPageVM(tool, this));

            CurrentPage = _pageVMList.FirstOrDefault();

            tool.UpdateParameters(Parameters, null);
        }

        /// <summary>
        /// Runs the base handling first, then gives the tool the map that has focus in the
        /// document.
        /// </summary>
        protected override void OnRunTool(XtToolParametersEventArgs e)
        {
            base.OnRunTool(e);

            ((XtFindMultipartFeaturesTool)_tool).XtMap = Document.FocusMap;
        }

        /// <summary>
        /// Stores the page's checkbox state on the tool after the base save.
        /// </summary>
        protected override void SaveUIValues()
        {
            base.SaveUIValues();

            ((XtFindMultipartFeaturesTool)_tool).UseExtent = _extentVM.UseExtent;
        }

        protected override void LoadUIValues()
        {
            base.LoadUIValues();

            _extentVM.UseExtent = ((XtFindMultipartFeaturesTool)_tool).UseExtent;
        }

        /// <summary>
        /// Set once in the constructor and read by the load and save overrides.
        /// </summary>
        private XtExtentPageVM _extentVM;
    }
}
