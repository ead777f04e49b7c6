/*
 * Builds a tool parameter page for a string value parameter around a string control view model
 * made from the page's primary parameter. The autocomplete list, clear-text button and
 * select-all-on-focus settings pass straight through to that control view model, as do error and
 * warning. The page's view binds to the control view model, and disposing the page disposes it.
 * Completeness is decided by the page itself, not by the control.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    using SoldeVik.Utils;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.UI.View;

    /// <summary>A string parameter page.</summary>
    public class XtStringPageVM : XtBaseParamPageVM
    {
        private XtStringControlVM _stringControlVM;

        /// <summary>The constructor.</summary>
        public XtStringPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
            : base(tool, toolVM, primaryParamName)
        {
            // Cast with as, so a primary parameter that is not a string value parameter reaches
            // the control as null.
            _stringControlVM = new XtStringControlVM(tool, toolVM, PrimaryParam as XtStringValueParameter);
        }

        public IReadOnlyList<string> AutoCompleteList
        {
            get
            {
                return _stringControlVM.AutoCompleteList;
            }
            set
            {
                _stringControlVM.AutoCompleteList = value;
            }
        }

        public override string Error
        {
            get
            {
                return _stringControlVM.Error;
            }
        }

        public override string Warning
        {
            get
            {
                return _stringControlVM.Warning;
            }
        }

        public override bool Complete
        {
            get
            {
                // The base check must pass first. After that, an input parameter must be
                // non-empty, while any other parameter type, or no primary parameter, counts as
                // complete. For example, an empty value on an input parameter gives false, but the
                // same empty value on an output parameter gives true.
                if (base.Complete == false)
                    return false;

                var primaryParam = PrimaryParam;
                if (primaryParam != null)
                {
                    if (primaryParam.ParamType == XtParameterType.Input)
                        return !primaryParam.IsEmpty;
                }
                return true;
            }
        }

        public bool ShowClearTextButton
        {
            get { return _stringControlVM.ShowClearTextButton; }
            set { _stringControlVM.ShowClearTextButton = value; }
        }

        public bool SelectAllOnFocus
        {
            get { return _stringControlVM.SelectAllOnFocus; }
            set { _stringControlVM.SelectAllOnFocus = value; }
        }

        /// <summary>The ConstructView method.</summary>
        protected override UserControl ConstructView()
        {
            return new XtStringPage { DataContext = _stringControlVM };
        }

        protected override void Dispose(bool disposing)
        {
            // to avoid repeat dispose
            if (!IsDisposed && disposing)
            {
                if (_stringControlVM != null)
                    _stringControlVM.Dispose();
            }
            // Base disposal runs in every case, after the owned control view model has been
            // released.
            base.Dispose(disposing);
        }
    }
} //end of namespace SoldeVik.IxdaVan.UI.ViewModel
