/*
 * Presents a tool's point-count settings as one page, reading and writing four tool parameters
 * looked up by key: numberSource, pointsNumber, number and numberField. An embedded fields
 * control, with all its filter buttons hidden, supplies the field choice, and its SelectionChanged
 * handler copies the first checked field into numberField. Setters push each change to the tool
 * through UpdateParameters, while parameter change callbacks become property notifications for the
 * view. Error and Complete depend on the chosen number source, and Dispose unsubscribes and
 * disposes the inner control.
 */
using System.Linq;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtRandomPointsNumberPageVM : XtBaseParamPageVM
    {
        /// <summary>
        /// "pointsNumber" becomes the page's primary parameter, so the base class ties the page to
        /// the number-type parameter.
        /// </summary>
        public XtRandomPointsNumberPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, "pointsNumber")
        {
            // INNER CONTROL
            FieldsControlVM = new XtFieldsControlVM(tool, toolVM, false, NumberFieldParameter, false)
            {
                ShowNumericFilterButton = false,
                ShowTextFilterButton = false,
                ShowDateFilterButton = false,
                ShowOtherFilterButton = false
            };

            // This subscription is removed in Dispose; without that the page would stay reachable
            // from the inner control.
            FieldsControlVM.SelectionChanged += OnFieldsControlVMSelectionChanged;
        }

        #region GENERAL METHODS

        private void OnFieldsControlVMSelectionChanged(object sender, System.EventArgs e)
        {
            // Only the first checked field is kept; with nothing checked FirstOrDefault yields
            // null, which Complete then reports as incomplete.
            NumberFieldParameter.SelectedField = FieldsControlVM.CheckedFields.Select(f => f.Model).FirstOrDefault();
        }

        protected override UserControl ConstructView()
        {
            return new XtRandomPointsNumberPage { DataContext = this };
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            // A change to the allowed Values of pointsNumber refreshes the option visibility
            // bindings, while a change to its current Value refreshes NumberType.
            if (parameter.Name == "pointsNumber")
            {
                if (paramPropertyName == XtEnumValueParameter<RandomPointsNumberType>.PropertyNames.Values)
                    OnPropertyChanged("IsFieldOptionVisible", "IsTotalOptionVisible", "IsPercentageOptionVisible");
                else if (paramPropertyName == XtEnumValueParameter<RandomPointsNumberType>.PropertyNames.Value)
                    OnPropertyChanged("NumberType");
            }
            else if (parameter.Name == "numberSource")
            {
                OnPropertyChanged("NumberSource");
                // Any change to numberSource refreshes both NumberSource and IsValueOptionVisible,
                // whatever property of the parameter changed.
                OnPropertyChanged("IsValueOptionVisible");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The null check covers a dispose reached before the constructor assigned
            // FieldsControlVM.
            if (!IsDisposed && disposing && FieldsControlVM != null)
            {
                FieldsControlVM.SelectionChanged -= OnFieldsControlVMSelectionChanged;
                FieldsControlVM.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>Event handler called when statistics selected layer gets updated</summary>
        public void SelectedTOCLayerUpdate()
        {
            // Replays a change of the allowed Values so the option visibility bindings re-read the
            // parameter after the layer changes.
            OnParameterPropertyChanged(_toolVM.Parameters["pointsNumber"], XtEnumValueParameter<RandomPointsNumberType>.PropertyNames.Values);
        }

        /// <summary>Gets an empty string if all input is ok, or a non-empty string if input is invalid</summary>
        public override string Error
        {
            get
            {
                // A fixed value never reports an error here; only the field source defers to the
                // fields control's own validation.
                switch (NumberSource)
                {
                    case RandomPointsNumberSource.ParameterValue: return string.Empty;
                    case RandomPointsNumberSource.Field: return FieldsControlVM.Error;
                }
                return string.Empty;
            }
        }
        
        /// <summary>Gets true if all required fields are filled</summary>
        public override bool Complete
        {
            get
            {
                switch (NumberSource)
                {
                    // A fixed value needs a non-empty parameter holding a number; the field source
                    // needs a selected field. For example, Field with no checked field returns
                    // false.
                    case RandomPointsNumberSource.ParameterValue: return !NumberParameter.IsEmpty && NumberParameter.Value.HasValue;
                    case RandomPointsNumberSource.Field: return !NumberFieldParameter.IsEmpty && NumberFieldParameter.SelectedField != null;
                }

                // Any other source value is treated as complete.
                return true;
            }
        }

        #endregion

        #region BINDING PROPERTIES

        public XtFieldsControlVM FieldsControlVM { get; }

        /// <summary>
        /// Each accessor casts the dictionary entry on every read, so it always reflects the
        /// current parameter object in _toolVM.Parameters.
        /// </summary>
        public XtEnumValueParameter<RandomPointsNumberSource> NumberSourceParameter => (XtEnumValueParameter<RandomPointsNumberSource>)_toolVM.Parameters["numberSource"];
        public XtEnumValueParameter<RandomPointsNumberType> NumberTypeParameter => (XtEnumValueParameter<RandomPointsNumberType>)_toolVM.Parameters["pointsNumber"];
        public XtDoubleValueParameter NumberParameter => (XtDoubleValueParameter)_toolVM.Parameters["number"];
        public XtFieldParameter NumberFieldParameter => (XtFieldParameter)_toolVM.Parameters["numberField"];

        public RandomPointsNumberSource NumberSource
        {
            get { return NumberSourceParameter.Value; }
            set
            {
                // The notification is raised before the tool update; the final call then refreshes
                // the tool's error state, since Error and Complete switch on this value.
                OnPropertyChanging("NumberSource");
                NumberSourceParameter.Value = value;
                OnPropertyChanged("NumberSource");
                _tool.UpdateParameters(_toolVM.Parameters);
                _toolVM.OnErrorPropertyChange();
            }
        }

        public bool IsFieldOptionVisible => NumberSourceParameter.Values.Contains(RandomPointsNumberSource.Field);

        public bool IsTotalOptionVisible => NumberTypeParameter.Values.Contains(RandomPointsNumberType.Total);

        public bool IsPercentageOptionVisible => NumberTypeParameter.Values.Contains(RandomPointsNumberType.Percentage);

        public bool IsMaxPerFeatureOptionVisible => NumberTypeParameter.Values.Contains(RandomPointsNumberType.MaxPerFeature);

        public RandomPointsNumberType NumberType
        {
            get { return NumberTypeParameter.Value; }
            set
            {
                OnPropertyChanging("NumberType");
                NumberTypeParameter.Value = value;
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged("NumberType");
            }
        }

        public double? NumberValue
        {
            get { return NumberParameter.Value; }
            set
            {
                OnPropertyChanging("NumberValue");
                NumberParameter.Value = value;
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged("NumberValue");
                // Validation runs after the tool has the new value and records its messages under
                // NumberValue.
                ValidateNumberValue();
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// The tool validates the number against the full parameter set, so the result can depend
        /// on the other parameters.
        /// </summary>
        private void ValidateNumberValue()
        {
            var validationResult = _tool.ValidateParameter(NumberParameter, _toolVM.Parameters);
            SetMessages("NumberValue", validationResult);
        }

        #endregion
    }
}
