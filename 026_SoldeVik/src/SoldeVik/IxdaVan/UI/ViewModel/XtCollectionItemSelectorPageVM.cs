/*
 * Presents one collection parameter as a parameter page. The constructor casts the page's primary
 * parameter to XtCollectionParameter and wraps it in an XtCollectionItemSelectorVM. The page
 * passes its Error, Warning, completeness and tooltip setting through to that selector, and its
 * view is an XtEnumValueControl bound directly to it.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtCollectionItemSelectorPageVM : XtBaseParamPageVM
    {
        private readonly XtCollectionItemSelectorVM _collectionItemSelectorVM;

        public XtCollectionItemSelectorPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
            : base(tool, toolVM, primaryParamName)
        {
            // PrimaryParam comes from the base constructor, so it is already resolved here; the
            // cast throws if it is some other parameter type.
            _collectionItemSelectorVM = new XtCollectionItemSelectorVM(tool, toolVM, (XtCollectionParameter)PrimaryParam);
        }

        public bool ShowItemsToolTip
        {
            get { return _collectionItemSelectorVM.ShowItemsToolTip; }
            set { _collectionItemSelectorVM.ShowItemsToolTip = value; }
        }

        public override string Error
        {
            get
            {
                return _collectionItemSelectorVM.Error;
            }
        }

        public override string Warning
        {
            get
            {
                return _collectionItemSelectorVM.Warning;
            }
        }

        public override bool Complete
        {
            get
            {
                // The page is complete only when the base checks and the selector both agree.
                return base.Complete && _collectionItemSelectorVM.Complete;
            }
        }

        protected override UserControl ConstructView()
        {
            return new XtEnumValueControl { DataContext = _collectionItemSelectorVM };
        }

        /// <summary>
        /// The inner selector is disposed only on the explicit dispose path and only once, while
        /// base disposal runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (_collectionItemSelectorVM != null)
                        _collectionItemSelectorVM.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
