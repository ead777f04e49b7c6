/*
 * Wraps an XtDataSourceSelectorXVM as a parameter page for a tool's multiple-data-source
 * parameter. The constructor builds the inner selector from the primary parameter, and most
 * members forward to it. The view is bound to the selector directly, and the page takes its
 * Warning and Error from it. Initialize and Refresh go straight to the selector, and disposing the
 * page disposes it too.
 */
using System;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Exceptions;
using SoldeVik.IxdaVan.Helpers;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel.Pages;
using SoldeVik.IxdaVan.UI.ViewModel.ToolViews;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtDataSourceSelectorXPageVM : XtBaseParamPageVM
    {
        private readonly XtDataSourceSelectorXVM _multipleDataSourceSelectorVM;

        /// <summary>
        /// Constructs an instance of XtDataSourceSelectorXPageVM. Raises XtParameterMissingException if primaryParamName param does not exist.
        /// </summary>
        public XtDataSourceSelectorXPageVM(IXtTool tool, XtBaseToolVM toolVM,
            string primaryParamName)
            : base(tool, toolVM, primaryParamName)
        {
            // The as cast gives null when the primary parameter does not implement
            // IXtMultipleDataSourceParameter, and that null is still passed to the inner selector.
            var param = PrimaryParam as IXtMultipleDataSourceParameter;
            _multipleDataSourceSelectorVM = new XtDataSourceSelectorXVM(_tool, _toolVM, param);
            // The selection option starts visible on every new page, and callers can turn it off
            // afterwards.
            ShowUseSelection = true;
        }

        /// <summary>
        /// Whether to show an option to restrict input to selected features only.
        /// </summary>
        public bool ShowUseSelection
        {
            get
            {
                // With no inner selector the option reads as true, and setting it does nothing.
                if (_multipleDataSourceSelectorVM is null) { return true; }
                return _multipleDataSourceSelectorVM.ShowUseSelection;
            }
            set
            {
                if (!(_multipleDataSourceSelectorVM is null))
                {
                    _multipleDataSourceSelectorVM.ShowUseSelection = value;
                    // One flag drives two inner settings, so through this property the selection
                    // restriction and the selected-objects option are shown or hidden together.
                    _multipleDataSourceSelectorVM.ShowSelectedObjectsOption = value;
                }
            }
        }

        public StatisticsPropertyType? ChangedByStatisticsProperty
        {
            get { return _multipleDataSourceSelectorVM.ChangedByStatisticsProperty; }
            set { _multipleDataSourceSelectorVM.ChangedByStatisticsProperty = value; }
        }

        protected override UserControl ConstructView()
        {
            // The view's DataContext is the inner selector, not this page, so bindings in the view
            // resolve against XtDataSourceSelectorXVM members.
            return new XtDataSourceSelectorX { DataContext = _multipleDataSourceSelectorVM };
        }

        public XtDataSourceSelectorXVM DataContext
        {
            get
            {
                return _multipleDataSourceSelectorVM;
            }
        }

        public override string Warning
        {
            get { return _multipleDataSourceSelectorVM.Warning; }
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // disposing = True; means this code running because of Dispose call, not GC
                    if (_multipleDataSourceSelectorVM != null) { _multipleDataSourceSelectorVM.Dispose(); }
                }
            }

            base.Dispose(disposing);
        }

        public override bool Complete
        {
            get
            {
                // The page is complete only when both the base page's check and the inner selector
                // report complete.
                return base.Complete && _multipleDataSourceSelectorVM.Complete;
            }
        }

        public override string Error
        {
            get { return _multipleDataSourceSelectorVM.Error; }
        }

        public override void Initialize()
        {
            // Only the inner selector is initialized, and the base Initialize is not called here.
            _multipleDataSourceSelectorVM.Initialize();
        }

        public void Refresh()
        {
            // An empty property name raises PropertyChanged on the inner selector without naming a
            // property, which WPF bindings treat as a change to all of its properties.
            _multipleDataSourceSelectorVM.OnPropertyChanged(string.Empty);
        }
    }
}
