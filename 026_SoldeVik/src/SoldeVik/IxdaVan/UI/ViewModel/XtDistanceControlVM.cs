/*
 * Adapts the generic measure control to distance units, reading and writing the selected unit on
 * either a length parameter that carries a number with its units or an enum parameter that holds a
 * unit alone. The overrides tell the base which parts can show and which units are selectable.
 * When the bound parameter reports a change, the current unit is pushed back into the selection,
 * and a change to the enum's list of values re-runs initialization.
 */
using System.Collections.Generic;
using SoldeVik.IxdaVan.Core;
using Units = SoldeVik.Utils.AL.Units;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtDistanceControlVM : XtMeasureControlVM<Units>
    {
        #region Data members

        /// <summary>
        /// Fixed list of nine units; static readonly, so one array is shared by all instances and
        /// the reference cannot be replaced.
        /// </summary>
        private static readonly Units[] DefaultQuickAccessUnits = {
            Units.CENTIMETERS,
            Units.FEET,
            Units.INCHES,
            Units.KILOMETERS,
            Units.METERS,
            Units.MILES_US,
            Units.MILLIMETERS,
            Units.NAUTICAL_MILES_US,
            Units.YARDS
        };

        private XtLengthValueParameter _lengthValueParameter;
        private XtEnumValueParameter<Units> _enumValueParameter;

        #endregion

        /// <summary>
        /// Units can show for either parameter kind, but a value only for a length parameter, since
        /// an enum parameter carries a unit and no number.
        /// </summary>
        protected override bool CanShowUnits => (_lengthValueParameter != null || _enumValueParameter != null);
        protected override bool CanShowValue => (_lengthValueParameter != null);

        protected override Units UnitsFromParameter
        {
            get
            {
                // The getter tests the base's bound parameter, trying the length type first; if it
                // is neither type, the enum's default member is returned.
                var lengthValueParameter = _parameter as XtLengthValueParameter;
                if (lengthValueParameter != null)
                    return lengthValueParameter.XtUnits;

                var enumValueParameter = _parameter as XtEnumValueParameter<Units>;
                if (enumValueParameter != null)
                    return enumValueParameter.Value;

                return default(Units);
            }
            set
            {
                // The setter writes to at most one parameter, preferring the length one; with
                // neither set, the value is dropped.
                if (_lengthValueParameter != null)
                    _lengthValueParameter.XtUnits = value;
                else if (_enumValueParameter != null)
                    _enumValueParameter.Value = value;
            }
        }

        /// <summary>
        /// Only an enum parameter supplies an explicit list of units; otherwise this is null.
        /// </summary>
        protected override IEnumerable<Units> UnitsDomain => (_enumValueParameter == null ? null : _enumValueParameter.Values);

        protected override void OnParameterPropertyChanged(IXtParameter parameter,
                                                           string paramPropertyName)
        {
            // Base handling runs first, so the selection sync below acts after it.
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            if (parameter == _lengthValueParameter)
            {
                // A units change, or any change counted as a value change, resyncs the selected
                // unit.
                if (paramPropertyName == XtLengthValueParameter.PropertyNames.Units || paramPropertyName == XtLengthValueParameter.PropertyNames.XtUnits ||
                    ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName))
                    ChangeSelectedUnits(_lengthValueParameter.XtUnits);
            }
            else if (parameter == _enumValueParameter)
            {
                // A new value resyncs the selection, while a new Values list calls Initialize
                // instead, because the set of choices itself changed.
                if (paramPropertyName == XtEnumValueParameter<Units>.PropertyNames.Value ||
                    ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName))
                    ChangeSelectedUnits(_enumValueParameter.Value);
                else if (paramPropertyName == XtEnumValueParameter<Units>.PropertyNames.Values)
                    Initialize();
            }
        }
    }
}
