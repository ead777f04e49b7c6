/*
 * Presents an extent parameter as a page by wrapping an XtExtentControlVM built from the page's
 * primary parameter. The view binds to that inner model rather than to the page, and Error,
 * Complete and every binding property read or write straight through to it. The page owns the
 * inner model and disposes it before the base cleanup runs.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtExtentPageVM : XtBaseParamPageVM
    {
        private XtExtentControlVM _extentControlVM;

        public XtExtentPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
            : base(tool, toolVM, primaryParamName)
        {
            // The primary parameter is cast with as, so a parameter of another type reaches the
            // control model as null instead of throwing here.
            _extentControlVM = new XtExtentControlVM(tool, toolVM, PrimaryParam as XtExtentParameter);
        }

        protected override UserControl ConstructView()
        {

            // The view's DataContext is the inner control model, so its bindings resolve against
            // XtExtentControlVM members and not against this page's own properties.
            return new XtExtentPage { DataContext = _extentControlVM };
        }

        /// <summary>Gets null if all input is ok, or a non-empty string if input is invalid</summary>
        public override string Error => _extentControlVM.Error;

        /// <summary>Gets true if all required fields are filled</summary>
        public override bool Complete => _extentControlVM.Complete;

        protected override void Dispose(bool disposing)
        {
            // IsDisposed keeps the inner model from being disposed twice; when disposing is false
            // only the base cleanup runs.
            if (!IsDisposed && disposing)
            {
                if (_extentControlVM != null)
                    _extentControlVM.Dispose();
            }

            base.Dispose(disposing);
        }
    
        #region BINDING PROPERTY

        /// <summary>
        /// These forwarding setters raise no change notification from the page itself.
        /// </summary>
        public StatisticsPropertyType? ChangedByStatisticsProperty
        {
            get { return _extentControlVM.ChangedByStatisticsProperty; }
            set { _extentControlVM.ChangedByStatisticsProperty = value; }
        }

        /// <summary>
        /// Exposes the same inner instance that ConstructView sets as the view's DataContext.
        /// </summary>
        public XtExtentControlVM DataContext { get { return _extentControlVM; } }

        public bool UseExtent
        {
            get { return _extentControlVM.UseExtent; }
            set { _extentControlVM.UseExtent = value; }
        }

        public bool ShowCustomOption
        {
            get { return _extentControlVM.ShowCustomOption; }
            set { _extentControlVM.ShowCustomOption = value; }
        }

        public bool ShowFullOption
        {
            get { return _extentControlVM.ShowFullOption; }
            set { _extentControlVM.ShowFullOption = value; }
        }

        public bool ShowCurrentOption
        {
            get { return _extentControlVM.ShowCurrentOption; }
            set { _extentControlVM.ShowCurrentOption = value; }
        }

        public bool ShowLayerOrDatasetOption
        {
            get { return _extentControlVM.ShowLayerOrDatasetOption; }
            set { _extentControlVM.ShowLayerOrDatasetOption = value; }
        }

        public bool ShowGraphicsOption
        {
            get { return _extentControlVM.ShowGraphicsOption; }
            set { _extentControlVM.ShowGraphicsOption = value; }
        }

        public bool ShowSelectedGraphicsOption
        {
            get { return _extentControlVM.ShowSelectedGraphicsOption; }
            set
            {
                _extentControlVM.ShowSelectedGraphicsOption = value;
            }
        }

        public bool ShowUseExtentOption
        {
            get { return _extentControlVM.ShowUseExtentOption; }
            set { _extentControlVM.ShowUseExtentOption = value; }
        }

        public string UseExtentTooltip
        {
            get { return _extentControlVM.UseExtentTooltip; }
            set { _extentControlVM.UseExtentTooltip = value; }
        }

        #endregion
    }
    }
