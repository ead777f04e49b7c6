/*
 * Sets up the near tool's six wizard pages and asks for confirmation before running when the tool
 * reports a parameter that needs it. It also keeps the extra-parameters page in step with the
 * tool. Whenever that parameter's display value changes, each additional parameter the tool lists
 * is selected on that page.
 */
using System;
using System.Linq;

using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI;
using SoldeVik.IxdaVan.UI.PageVM;
using SoldeVik.IxdaVan.Tools;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtNearVM : XtBaseToolVM
    {
        public XtNearVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58925), false));           

            var near = new XtDataSourceSelectorXPageVM(tool, this, StringLookup.Decrypt("", 58165));

            // Only the second selector has UseSelectedTocLayers turned off.
            near.DataContext.UseSelectedTocLayers = false;

            _pageVMList.Add(near);
            _pageVMList.Add(new XtNearOutputTypePageVM(tool, this, StringLookup.Decrypt("", 58236)));
            _pageVMList.Add(new XtNearDistancePageVM(tool, this, StringLookup.Decrypt("", 62355)));                       

            _pageVMList.Add(new XtParametersPageVM<NearParameter>(tool, this, StringLookup.Decrypt("", 63170))); 
            
            _pageVMList.Add(new XtNearOptionsPageVM(tool, this));

            CurrentPage = _pageVMList.FirstOrDefault();

            tool.UpdateParameters(Parameters);
        }

        /// <summary>
        /// A question is built only when the tool is an XtNearUITool and IsConfirmationNeeded
        /// reports a parameter. That parameter's name is formatted into the question, and the Yes
        /// button lets the run continue.
        /// </summary>
        protected override ConfirmationParameters NeedConfirmation(IXtTool tool, IXtParameters parameters)
        {
            var near = tool as XtNearUITool;

            if (near == null)
                return ConfirmationParameters.NoConfirmation;

            string parameterName;

            if (near.IsConfirmationNeeded(parameters, out parameterName))
                return new ConfirmationParameters
                {
                    Caption = Title,
                    Question = string.Format(Properties.Resources.XtNear_Confirmation, parameterName),
                    AffirmativeButtonText = Core.Properties.Resources.Yes,
                    NegativeButtonText = Core.Properties.Resources.No,
                    ContinueOnAffirmativeButtonClick = true,
                };

            return ConfirmationParameters.NoConfirmation;
        }

        /// <summary>
        /// This relies on the constructor's page order, where index 4 is the NearParameter
        /// parameters page. For example, with all six pages added, Count is 6 and the cast at index
        /// 4 succeeds. The name check uses the same lookup key, 63170, as that page.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, parameterPropertyName);

            if (parameter.Name != StringLookup.Decrypt("", 63170))
                return;

            if (_pageVMList.Count <= 4)
                return;

            if (parameterPropertyName != Core.ParameterPropertyNames.Parameter.DisplayValue)
                return;

            var pageVM = (XtParametersPageVM<NearParameter>)_pageVMList[4];

            var selector = pageVM.ParametersSelectorVM;

            foreach (var value in (_tool as XtNearUITool).GetAdditionalParameters())
                selector.SelectParameter(value);
        }
    }
}
