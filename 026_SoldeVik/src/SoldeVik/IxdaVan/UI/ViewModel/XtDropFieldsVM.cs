/*
 * Sets up a two-page tool dialog for dropping fields: an input page for choosing the table, then a
 * fields page that allows several fields. The first page is shown first, the tool's parameters are
 * refreshed from the pages, and the user must answer a Yes/No prompt before the run.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Logging;
using SoldeVik.IxdaVan.UI.View.Customization;
using SoldeVik.IxdaVan.UI.ViewModel.Customization;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.Tools;
using ESRI.ArcGIS.Catalog;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtDropFieldsVM : XtBaseToolVM
    {
        /// <summary>
        /// When a table is given, it goes to the input page. The pages must be added before
        /// CurrentPage and UpdateParameters use them.
        /// </summary>
        public XtDropFieldsVM(IXtTool tool, IXtDocument document, IXtTocItem table = null)
            : base(tool, document)
        {
            // data sources page
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, Keywords.XtDropFields_InputPageCaption, false, table)
            {
                ShowSelectedObjectsOption = false,
                ShowNoRecordsWarning = false
            });

            // fields page 
            _pageVMList.Add(new XtFieldsPageVM(tool, this, Keywords.XtDropFields_FieldsParameterPageCaption));

            // set current page as the first page in the list.
            CurrentPage = _pageVMList.FirstOrDefault();

            // set tool parameters
            tool.UpdateParameters(Parameters);
        }

        #region Overridden Routines
        /// <summary>
        /// Yes lets the tool continue. The question text comes from the UI resources and the button
        /// texts from Core resources.
        /// </summary>
        protected override ConfirmationParameters NeedConfirmation(IXtTool tool, IXtParameters parameters)
        {
            return new ConfirmationParameters()
            {
                Caption = Title,
                Question = Resources.XtDropFields_Confirmation,
                AffirmativeButtonText = Core.Properties.Resources.Yes,
                NegativeButtonText = Core.Properties.Resources.No,
                ContinueOnAffirmativeButtonClick = true
            };
        }
        #endregion
    }
}
