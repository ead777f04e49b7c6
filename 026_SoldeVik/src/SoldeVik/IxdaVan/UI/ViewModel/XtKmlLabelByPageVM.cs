/*
 * Drives a page that chooses how KML labels are produced: by default, by a field, or not at all.
 * It uses a LabelBy enum parameter and, when the tool defines one, a field parameter that is
 * edited through a fields control. The fields control's selection is copied into the field
 * parameter. Setting LabelBy stores the value, notifies, passes the parameters to the tool and
 * asks the tool view model to refresh its errors. Parameter changes are raised again as LabelBy,
 * Complete and Error so the view recomputes them.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtKmlLabelByPageVM : XtBaseParamPageVM
    {
        public XtKmlLabelByPageVM(IXtTool tool, XtBaseToolVM toolVM) : base(tool, toolVM, XtKmlLabelByParams.LabelBy)
        {
            // The title comes from the LabelBy parameter, and the fields control is created only
            // when a field parameter exists, so FieldsControlVM stays null otherwise.
            _title = LabelByParameter.DisplayName;

            if (LabelByFieldParameter != null)
            {
                FieldsControlVM = new XtFieldsControlVM(tool, toolVM, false, LabelByFieldParameter, false);
                FieldsControlVM.SelectionChanged += OnFieldsControlVMSelectionChanged;
            }
        }

        protected override UserControl ConstructView()
        {
            return new XtKmlLabelByPage { DataContext = this };
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // The base handling runs first, then these page properties are raised again.
            base.OnParameterPropertyChanged(parameter, paramPropertyName);
            if (parameter.Name == XtKmlLabelByParams.LabelBy)
            {
                OnPropertyChanged(nameof(LabelBy));
                OnPropertyChanged(nameof(Complete));
                OnPropertyChanged(nameof(Error));
            }

            // A changed field selection affects only completeness here.
            if (parameter.Name == XtKmlLabelByParams.LabelByField)
            {
                OnPropertyChanged(nameof(Complete));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed && disposing)
            {
                if (FieldsControlVM != null)
                {
                    // The handler is removed before disposal so the control no longer holds a
                    // reference to this page.
                    FieldsControlVM.SelectionChanged -= OnFieldsControlVMSelectionChanged;
                    FieldsControlVM.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override string Error
        {
            get
            {
                switch (LabelBy)
                {
                    case KmlLabelByType.Field:
                        // Only the Field choice can produce an error; the other choices report an
                        // empty string.
                        return FieldsControlVM.Error;

                    default:
                        return string.Empty;
                }
            }
        }

        public override bool Complete
        {
            get
            {
                switch (LabelBy)
                {
                    case KmlLabelByType.Default:
                        return true;

                    case KmlLabelByType.Field:
                        // Both conditions are required: with no field chosen, the result is false
                        // even when Error is empty.
                        return string.IsNullOrWhiteSpace(Error) && !LabelByFieldParameter.IsEmpty;

                    case KmlLabelByType.None:
                        return true;

                    default:
                        // Values outside the three known choices defer to the base rule.
                        return base.Complete;
                }
            }
        }

        public bool Enabled => PrimaryParam.Enabled;

        private void OnFieldsControlVMSelectionChanged(object sender, EventArgs e)
        {
            // Only the first checked field is used; with none checked, FirstOrDefault assigns the
            // default value.
            LabelByFieldParameter.SelectedField = FieldsControlVM.CheckedFields.Select(f => f.Model).FirstOrDefault();
        }

        public XtEnumValueParameter<KmlLabelByType> LabelByParameter => (XtEnumValueParameter<KmlLabelByType>)_toolVM.Parameters[XtKmlLabelByParams.LabelBy];

        /// <summary>
        /// A missing field parameter yields null here, unlike LabelByParameter, whose indexer and
        /// cast would throw.
        /// </summary>
        public XtFieldParameter LabelByFieldParameter => _toolVM.Parameters.FirstOrDefault(x => x.Name == XtKmlLabelByParams.LabelByField) as XtFieldParameter;

        public XtFieldsControlVM FieldsControlVM { get; }

        /// <summary>
        /// True only when Field is among the parameter's allowed values.
        /// </summary>
        public bool IsFieldOptionAvailable => LabelByParameter.Values.Contains(KmlLabelByType.Field);

        public KmlLabelByType LabelBy
        {
            get => LabelByParameter.Value;
            // There is no equality guard, so even the same value notifies, updates the tool and
            // refreshes errors; the notifications come before the tool update.
            set
            {
                OnPropertyChanging(nameof(LabelBy));
                LabelByParameter.Value = value;
                OnPropertyChanged(nameof(LabelBy));

                _tool.UpdateParameters(_toolVM.Parameters);
                _toolVM.OnErrorPropertyChange();
            }
        }
    }
}
