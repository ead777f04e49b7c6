/*
 * Page for a style selector parameter whose view binds to the page itself, giving it access to
 * both StyleSelectorVM and StylesVM. Error, Warning, completeness and the tooltip flag come from
 * StyleSelectorVM. When the parameter carrying the common STYLE_SELECTOR name changes, StylesVM is
 * told that its caption and DisplayValue changed, so the styles button re-reads them. Disposing
 * the page disposes StyleSelectorVM before base disposal.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using AppGlobals = SoldeVik.IxdaVan.Core.Globals;
using Properties = SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtMetadataStyleSelectorPageVM : XtBaseParamPageVM
    {
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            // The match is by parameter name, so the refresh runs for any property change on that
            // parameter.
            if (parameter.Name == AppGlobals.ParameterNames.Common.STYLE_SELECTOR)
            {
                if (StylesVM != null)
                    StylesVM.OnPropertyChanged(Properties.Resources.ParamNameCaption);
                if (StylesVM != null)
                    StylesVM.OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }


        public override string Error
        {
            get
            {
                return StyleSelectorVM.Error;
            }
        }

        public override string Warning
        {
            get
            {
                return StyleSelectorVM.Warning;
            }
        }

        public override bool Complete
        {
            get
            {
                // Both the base checks and the selector must report complete.
                return base.Complete && StyleSelectorVM.Complete;
            }
        }

        protected override UserControl ConstructView()
        {
            // Unlike pages that bind to an inner view model, this view binds to the page itself
            // and reaches the selectors through its properties.
            return new XtMetadataStyleSelectorPage { DataContext = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (StyleSelectorVM != null)
                        StyleSelectorVM.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        public bool ShowItemsToolTip
        {
            get { return StyleSelectorVM.ShowItemsToolTip; }
            set { StyleSelectorVM.ShowItemsToolTip = value; }
        }

        /// <summary>
        /// This backs Error, Warning, Complete and ShowItemsToolTip, and its private setter limits
        /// assignment to this class.
        /// </summary>
        public XtCollectionItemSelectorVM StyleSelectorVM { get; private set; }

        public XtCollectionValuesButtonVM StylesVM { get; private set; }
    }
}
