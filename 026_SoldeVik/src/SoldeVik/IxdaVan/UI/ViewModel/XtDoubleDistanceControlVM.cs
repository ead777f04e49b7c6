/*
 * A view model for a pair of distance values, minimum and maximum, each with its own unit, built
 * on the generic measure control base. The first value and unit go through base members,
 * `_parameter` and the Min fields; the second go through `_secparameter`, `_secnumericParameter`
 * and the Max fields. Each setter writes into the parameter, asks `_tool` to update the tool view
 * model's parameters, revalidates both values and raises change notifications. Choosing the first
 * unit also sets the second one. Changes raised by the parameters come back through
 * `OnParameterPropertyChanged`, which reselects units or reinitializes the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.Tools;
using System.Linq.Expressions;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    #region Public Classes

    public sealed class XtDoubleDistanceControlVM : XtMeasureControlVM<Units>
    {
        #region Constants

        private static readonly Units[] DefaultQuickAccessUnits =
            XtArcLength.Units.Where(x => (int)x <= 12).ToArray();

        #endregion

        #region Members

        /// <summary>
        /// Each bound is held either as a length parameter or as an enum-of-units parameter. The
        /// units setters write to the length one when it exists and otherwise to the enum one.
        /// </summary>
        private XtLengthValueParameter _lengthValueParameterMin;
        private XtLengthValueParameter _lengthValueParameterMax;
        private XtEnumValueParameter<Units> _enumValueParameterMin;
        private XtEnumValueParameter<Units> _enumValueParameterMax;

        /// <summary>
        /// While `_secnumericParameter` is null, `ValueMax` returns null and ignores writes.
        /// </summary>
        private IXtParameter _secparameter;
        private IXtNumericParameter _secnumericParameter;
        private bool _secIsOtherUnitsPopupOpen;
        /// <summary>
        /// Backing field for `SecSelectedItem`, the highlighted entry in the second units list.
        /// </summary>
        private EnumUIItem<Units> _selectedItem;

        #endregion

        #region Accessible Properties

        public ICommand SecSelectItemByEnterOrMouseLeftButtonCommand { get; }

        public string MinTooltip => _lengthValueParameterMin.Description;

        public string MaxTooltip => _lengthValueParameterMax.Description;

        public Units SelectedUnits
        {
            get
            {
                return UnitsFromParameter;
            }
            set
            {
				// `PreventSelectUnits` skips everything below, including the copy to
				// `SecSelectedUnits`.
				if (PreventSelectUnits)
					return;

				var unit = value;

#pragma warning disable 0618
                ChangeSelectedUnits(unit);
#pragma warning restore 0618

                // The unit is written into the parameter before the tool updates the parameters,
                // and validation runs after that update, so the messages reflect the new unit.
                OnPropertyChanging("UnitsFromParameter");
                UnitsFromParameter = unit;

                var tool = _tool;
                tool?.UpdateParameters(_toolVM.Parameters, null);

                OnPropertyChanged("UnitsFromParameter");

                ValidateValues();
                // `FirstOrDefault` leaves `SelectedItem` null when no entry in `AllUnits` matches.
                SelectedItem = AllUnits.FirstOrDefault(a => a.RealValue.Equals(unit));
                // The second unit follows the first: picking X here sets the maximum's unit to X
                // as well. Setting `SecSelectedUnits` never changes the first unit.
                SecSelectedUnits=SelectedUnits;
            }
        }
        public Units SecSelectedUnits
        {
            get
            {
                return UnitsFromParameterMax;
            }
            set
            {
				if (PreventSelectUnits)
					return;

				var unit = value;

                // Same sequence as `SelectedUnits`, applied to the maximum's parameter, without
                // `ChangeSelectedUnits` or any copy back.
                OnPropertyChanging("UnitsFromParameterMax");
                UnitsFromParameterMax = unit;

                var tool = _tool;
                tool?.UpdateParameters(_toolVM.Parameters, null);

                OnPropertyChanged("UnitsFromParameterMax");

				ValidateValues();
				SecSelectedItem = AllUnits.FirstOrDefault(a => a.RealValue.Equals(unit));
            }
        }
        public EnumUIItem<Units> SecSelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // The reference-equality guard skips notifications when the same item is assigned
                // again.
                if (value == _selectedItem)
                    return;

                OnPropertyChanging(() => SecSelectedItem);
                _selectedItem = value;
                OnPropertyChanged(() => SecSelectedItem);
            }
        }
        public bool SecIsOtherUnitsPopupOpen
        {
            get { return _secIsOtherUnitsPopupOpen; }
            set
            {
                if (value == _secIsOtherUnitsPopupOpen)
                    return;

                // Opening the popup re-highlights the entry for the current second unit. Closing
                // it leaves the highlight as it is.
                if (value)
                    SecSelectedItem = AllUnits.FirstOrDefault(i => i.RealValue.Equals(SecSelectedUnits));
                OnPropertyChanging("SecIsOtherUnitsPopupOpen");
                _secIsOtherUnitsPopupOpen = value;
                OnPropertyChanged("SecIsOtherUnitsPopupOpen");
            }
        }
        /// <summary>
        /// Hides the base `ValueMax` so that bindings through this type reach the second numeric
        /// parameter.
        /// </summary>
        public new double? ValueMax
        {
            get
            {
                if (_secnumericParameter == null) 
				{
					return null;
				}
                return _secnumericParameter.Value;
            }
            set
            {
                var numericValueParameter = _secnumericParameter;
                // A missing parameter or an unchanged value returns before any notification or
                // tool update.
                if (numericValueParameter == null
                    || numericValueParameter.Value.Equals(value))
                {
                    return;
                }

                OnPropertyChanging("ValueMax");
                _secnumericParameter.Value = value;

                // Entering a non-null value while an item is highlighted also commits that item's
                // unit to the maximum. Clearing the value leaves the unit untouched.
                if (SecSelectedItem != null && value != null)
                {
                    UnitsFromParameterMax = SecSelectedItem.RealValue;
                }

                var tool = _tool;
                tool?.UpdateParameters(_toolVM?.Parameters, null);

                ValidateValues();
				// `ValidateValues` rewrites the messages of both properties, so both are notified.
				OnPropertyChanged("Value");
                OnPropertyChanged("ValueMax");
			}
        }
		/// <summary>
		/// Storage stays in the base property; hiding it adds revalidation and a notification for
		/// both bounds.
		/// </summary>
		public new double? Value
		{
			get
			{
				return base.Value;
			}
			set
			{
				base.Value = value;

				ValidateValues();

				OnPropertyChanged("Value");
				OnPropertyChanged("ValueMax");
			}
		}
		#endregion

		#region Private Methods

		private void ValidateValues()
        {
            // When the control is disabled or hides its value, both results are null and the tool
            // is not asked.
            var validationResult = !Enabled || !ShowValue ? null : _tool.ValidateParameter(_parameter, _toolVM.Parameters);
            var secondValidationResult = !Enabled || !ShowValue ? null : _tool.ValidateParameter(_secparameter, _toolVM.Parameters);

            // Errors are cleared before the new messages are set, so messages from an earlier
            // validation do not remain.
            ClearErrors("Value");
            ClearErrors("ValueMax");
            SetMessages("Value", validationResult, true);
            SetMessages("ValueMax", secondValidationResult, true);
        }

        #endregion

        #region Overriden Methods

        protected override bool CanShowUnits
        {
            get
            {
                // Units can be shown when any of the four parameters exists. `CanShowValue`
                // requires the minimum's length parameter.
                return _lengthValueParameterMin != null || _enumValueParameterMin != null || _enumValueParameterMax!=null || _lengthValueParameterMax != null;
            }
        }

        protected override bool CanShowValue
        {
            get
            {
                return _lengthValueParameterMin != null;
            }
        }

        protected override Units UnitsFromParameter
        {
            get
            {
                // Reads from `_parameter`: a length parameter gives its `XtUnits`, an enum
                // parameter gives its `Value`, and anything else gives the enum's zero value.
                var lengthParameter = _parameter as XtLengthValueParameter;
                if (lengthParameter != null)
                    return lengthParameter.XtUnits;

                var enumParameter = _parameter as XtEnumValueParameter<Units>;
                return enumParameter != null ? enumParameter.Value : 0;
            }
            set
            {
                if (_lengthValueParameterMin != null)
                {
                    _lengthValueParameterMin.XtUnits = value;
                }
                else if (_enumValueParameterMin != null)
                {
                    _enumValueParameterMin.Value = value;
                }
            }
        }
        public  Units UnitsFromParameterMax
        {
            get
            {
                // Same lookup as `UnitsFromParameter`, read from `_secparameter`.
                var lengthParameter = _secparameter as XtLengthValueParameter;
                if (lengthParameter != null)
                    return lengthParameter.XtUnits;

                var enumParameter = _secparameter as XtEnumValueParameter<Units>;
                return enumParameter != null ? enumParameter.Value : 0;
            }
            set
            {
                if (_lengthValueParameterMax!= null)
                {
                    _lengthValueParameterMax.XtUnits = value;
                }
                else if (_enumValueParameterMax != null)
                {
                    _enumValueParameterMax.Value = value;
                }
            }
        }

        protected override IEnumerable<Units> UnitsDomain
        {
            get
            {
                // The domain comes only from the minimum's enum parameter, and is null when the
                // minimum is a length parameter.
                return _enumValueParameterMin == null ? null : _enumValueParameterMin.Values;
            }
        }

		private void OnSelectItemByEnterOrMouseLeftButton(object item)
		{
            // The cast requires an `EnumUIItem<Units>`; any other item throws
            // `InvalidCastException`. The unit is committed before the popup closes, and closing
            // does not re-highlight.
            SecSelectedUnits = ((EnumUIItem<Units>)item).RealValue;
            SecIsOtherUnitsPopupOpen = false;
		}
		protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // The base handles its own notifications first; the branches below only add unit
            // handling.
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            if(parameter== _lengthValueParameterMax)
            {
                // For the maximum's length parameter, only unit-name changes or value-changed
                // names pass. The `return` below keeps the minimum branches from being tested.
                if (paramPropertyName != XtLengthValueParameter.PropertyNames.Units &&
                    paramPropertyName != XtLengthValueParameter.PropertyNames.XtUnits &&
                    !ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName))
                {
                    return;
                }

                ChangeSelectedUnits(_lengthValueParameterMax.XtUnits);
                return;
            }
            if (parameter == _lengthValueParameterMin)
            {
                if (paramPropertyName != XtLengthValueParameter.PropertyNames.Units &&
                    paramPropertyName != XtLengthValueParameter.PropertyNames.XtUnits &&
                    !ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName))
                {
                    return;
                }

                ChangeSelectedUnits(_lengthValueParameterMin.XtUnits);
            }
            else if (parameter == _enumValueParameterMin)
            {
                // For enum parameters, a change of the value re-reads the unit. A change of the
                // `Values` list, the available units, rebuilds the control through `Initialize`.
                if (paramPropertyName == XtEnumValueParameter<Units>.PropertyNames.Value ||
                    ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName))
                {
                    ChangeSelectedUnits(_enumValueParameterMin.Value);
                }
                else if (paramPropertyName == XtEnumValueParameter<Units>.PropertyNames.Values)
                {
                    Initialize();
                }
            }
            else if (parameter == _enumValueParameterMax)
            {
                // Same handling as the minimum's enum parameter, reading the unit from the
                // maximum's parameter.
                if (paramPropertyName == XtEnumValueParameter<Units>.PropertyNames.Value ||
                    ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName))
                {
                    ChangeSelectedUnits(_enumValueParameterMax.Value);
                }
                else if (paramPropertyName == XtEnumValueParameter<Units>.PropertyNames.Values)
                {
                    Initialize();
                }
            }
        }

        #endregion
    }

    #endregion
}
