/*
 * Turns a field-selection control into a wizard page for one primary parameter. The constructor
 * builds the control's view model through an overridable factory and subscribes to its
 * SelectionChanged event. Each selection change copies the checked fields into the parameter: as a
 * list in multi-select mode, otherwise as one field or as the typed name. The filter and display
 * options, Error and part of Complete are forwarded to that inner view model, which is also the
 * view's DataContext. Dispose unsubscribes from it and disposes it.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtFieldsPageVM : XtBaseParamPageVM
    {
        private XtFieldsControlVM _fieldsControlVM;

        /// <summary>
        /// CreateViewModel and WireViewModelEvents are virtual and are called here, so an override
        /// runs before a derived class's constructor body and cannot rely on fields that body sets.
        /// </summary>
        public XtFieldsPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName, bool supportMultiselect = true)
            : base(tool, toolVM, primaryParamName)
        {
            _fieldsControlVM = CreateViewModel(supportMultiselect);
            WireViewModelEvents(_fieldsControlVM);
        }

        #region Properties
        protected XtFieldsControlVM ViewModel { get { return _fieldsControlVM; } }
        public StatisticsPropertyType? FieldsChangedByStatisticsProperty
        {
            get { return _fieldsControlVM.ChangedByStatisticsProperty; }
            set { _fieldsControlVM.ChangedByStatisticsProperty = value; }
        }
        public bool IsMultiSelect
        {
            get { return ViewModel.IsMultiselect; }
        }
        public string TextFilterWatermark
        {
            get { return _fieldsControlVM.TextFilterWatermark; }
            set { _fieldsControlVM.TextFilterWatermark = value; }
        }
        public string TextFilterDescription
        {
            get { return _fieldsControlVM.TextFilterDescription; }
            set { _fieldsControlVM.TextFilterDescription = value; }
        }
        public bool ShowNumericFilterButton 
        { 
            get { return _fieldsControlVM.ShowNumericFilterButton; } 
            set { _fieldsControlVM.ShowNumericFilterButton = value; } 
        }
        public bool ShowOtherFilterButton
        {
            get { return _fieldsControlVM.ShowOtherFilterButton; }
            set { _fieldsControlVM.ShowOtherFilterButton = value; }
        }
        public bool ShowTextFilterButton 
        { 
            get { return _fieldsControlVM.ShowTextFilterButton; } 
            set { _fieldsControlVM.ShowTextFilterButton = value; } 
        }
        public bool ShowDateFilterButton 
        { 
            get { return _fieldsControlVM.ShowDateFilterButton; } 
            set { _fieldsControlVM.ShowDateFilterButton = value; } 
        }
        public bool ShowSelectedOnlyFilterButton 
        { 
            get { return _fieldsControlVM.ShowSelectedOnlyFilterButton; } 
            set { _fieldsControlVM.ShowSelectedOnlyFilterButton = value; } 
        }
        public bool ShowAutoCompleteBox
        {
            get { return _fieldsControlVM.ShowAutoCompleteBox; }
            set { _fieldsControlVM.ShowAutoCompleteBox = value; }
        }
        public override string Error 
        { 
            get { return ViewModel.Error; }
        }
        /// <summary>
        /// The page is complete only when both the base page and the fields control report
        /// completion.
        /// </summary>
        public override bool Complete
        { 
            get { return base.Complete && ViewModel.Complete; }
        }
        public string CustomTitle 
        { 
            get 
            { 
                return _title; 
            }
            set 
            {
                OnPropertyChanging(Title);
                _title = value;
                OnPropertyChanged(Title);
            }
        }
        #endregion

        #region Overridden Routines
        protected override UserControl ConstructView()
        {
            // The view binds to the inner fields view model, not to this page.
            return new XtFieldsControl() { DataContext = this.ViewModel };
        }
        #endregion

        #region Virtual methods
        protected virtual XtFieldsControlVM CreateViewModel(bool supportMultiselect)
        {
            return new XtFieldsControlVM(_tool, _toolVM, supportMultiselect, PrimaryParam);
        }
        /// <summary>
        /// Only a call with disposing true on a not-yet-disposed page releases the control view
        /// model. Events are removed before disposing it so it no longer calls back into this page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (_fieldsControlVM != null)
                    {
                        UnwireViewModelEvents(_fieldsControlVM);
                        _fieldsControlVM.Dispose();
                    }
                }
            }

            base.Dispose(disposing);
        }
        protected virtual void WireViewModelEvents(XtFieldsControlVM viewModel)
        {
            viewModel.SelectionChanged += new System.EventHandler(ViewModel_SelectionChanged);
        }
        protected virtual void UnwireViewModelEvents(XtFieldsControlVM viewModel)
        {
            // A new delegate over the same target and method compares equal to the one that was
            // added, so this removes the subscription.
            viewModel.SelectionChanged -= new System.EventHandler(ViewModel_SelectionChanged);
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// In multi-select mode with fields A and B checked, SelectedFields receives their models.
        /// In single mode with nothing checked and the text "Pop" typed, ValueAsText becomes "Pop".
        /// </summary>
        private void ViewModel_SelectionChanged(object sender, EventArgs e)
        {
            if (IsMultiSelect)
            {
                // Multi-select requires the primary parameter to be an IXtFieldsParameter;
                // otherwise the cast throws.
                var fieldsParam = (IXtFieldsParameter)PrimaryParam;
                fieldsParam.SelectedFields = this.ViewModel.CheckedFields.Select(f => f.Model);
            }
            else
            {
                // Only the first checked field counts in single mode.
                var field = this.ViewModel.CheckedFields.Select(f => f.Model).FirstOrDefault();

                if (field == null)
                {
                    // With no checked field, the text typed in the control becomes the parameter's
                    // value.
                    PrimaryParam.ValueAsText = this.ViewModel.FieldName;
                }
                else
                {
                    ((XtFieldParameter)PrimaryParam).SelectedField = field;
                }    
            }
        }
        #endregion
    }
}
