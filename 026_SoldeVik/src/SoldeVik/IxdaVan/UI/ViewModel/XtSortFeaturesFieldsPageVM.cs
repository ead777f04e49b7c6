/*
 * Backs the field-selection page of the sort tool. It creates a sort-specific fields control and
 * subscribes to that control's selection and sort-order events. Either event writes the checked
 * fields back into the primary parameter. In multi-select mode a parameterized-fields parameter
 * receives field and sort-order pairs, and a plain fields parameter receives the fields alone. In
 * single-select mode the first checked field is stored, or the typed field name as text when none
 * is checked. Wire and unwire must be called in pairs so handlers are not attached twice or left
 * behind.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Tools;
    using Utils.Configurator.Configs;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core.Utilities;
    using SoldeVik.IxdaVan.UI.Common;
    using SoldeVik.IxdaVan.UI.View;

    public sealed class XtSortFeaturesFieldsPageVM : XtFieldsPageVM
    {
        public XtSortFeaturesFieldsPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
            : base(tool, toolVM, primaryParamName, true)
        {
        }

        protected override XtFieldsControlVM CreateViewModel(bool supportMultiselect)
        {
            // supportMultiselect is ignored. The sort-specific control is always created, which
            // the casts in the wiring methods and UpdateParameter depend on.
            return new XtSortFeaturesFieldsControlVM(_tool, _toolVM, PrimaryParam);
        }

        protected override void WireViewModelEvents(XtFieldsControlVM viewModel)
        {
            if (viewModel != null)
            {
                viewModel.SelectionChanged += ViewModel_SelectionChanged;
                (viewModel as XtSortFeaturesFieldsControlVM).SortOrderChanged += ViewModel_SortOrderChanged;
            }
        }

        protected override void UnwireViewModelEvents(XtFieldsControlVM viewModel)
        {
            if (viewModel != null)
            {
                viewModel.SelectionChanged -= ViewModel_SelectionChanged;
                (viewModel as XtSortFeaturesFieldsControlVM).SortOrderChanged -= ViewModel_SortOrderChanged;
            }
        }

        protected override UserControl ConstructView()
        {
            // The view binds to the fields control view model, not to this page.
            return new XtSortFeaturesFieldsPage { DataContext = this.ViewModel };
        }

        private void ViewModel_SelectionChanged(object sender, EventArgs e)
        {
            UpdateParameter();
        }

        void ViewModel_SortOrderChanged(object sender, EventArgs e)
        {
            UpdateParameter();
        }

        /// <summary>
        /// Both events lead here, so a sort-order change rewrites the whole selection, not just the
        /// order.
        /// </summary>
        private void UpdateParameter()
        {
            if (IsMultiSelect)
            {
                var parameter = PrimaryParam as IXtParameterizedFieldsParameter<SortOrder>;
                if (parameter != null)
                {
                    // OfType drops any checked entry that is not a sort field view model. Each
                    // remaining entry becomes a (field model, sort order) tuple. The value
                    // assigned is a deferred LINQ query over CheckedFields.
                    parameter.SelectedParameterizedFields = (ViewModel as XtSortFeaturesFieldsControlVM).CheckedFields
                        .OfType<XtSortFeaturesFieldViewModel>()
                        .Select(f => Tuple.Create(f.Model, (SortOrder?)f.SortOrder));
                }
                else
                {
                    // A fields parameter without sort orders receives only the checked field
                    // models.
                    var fieldsParameter = PrimaryParam as IXtFieldsParameter;
                    if (fieldsParameter != null)
                    {
                        fieldsParameter.SelectedFields = this.ViewModel.CheckedFields.Select(f => f.Model);
                    }
                }
            }
            else
            {
                // Takes the first checked field, or null when nothing is checked.
                var field = this.ViewModel.CheckedFields.Select(f => f.Model).FirstOrDefault();
                if (field != null)
                {
                    (PrimaryParam as XtFieldParameter).SelectedField = field;
                }
                else
                {
                    // With no field checked, the control's field name text is written instead, so
                    // a typed name still reaches the parameter.
                    PrimaryParam.ValueAsText = this.ViewModel.FieldName;
                }
            }
        }
    }
}
