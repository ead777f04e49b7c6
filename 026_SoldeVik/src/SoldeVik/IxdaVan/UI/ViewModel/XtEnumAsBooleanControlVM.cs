using System;
using System.ComponentModel;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Presents an enum option as a Boolean value.
    /// </summary>
    public sealed class XtEnumAsBooleanControlVM<TEnum> : XtBaseControlVM where TEnum : struct
    {
        #region Fields

        /// <summary>
        /// The observed Enum option.
        /// </summary>
        private readonly XtEnumValueParameter<TEnum> _enumParameter;
        /// <summary>
        /// What enum value should be treated as <c>true</c>?
        /// </summary>
        private TEnum _trueValue;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Constructs an instance of <see cref="XtEnumAsBooleanControlVM{TEnum}"/>.
        /// </summary>
        /// <param name="tool">The <see cref="IXtTool"/> that this instance is for.</param>
        /// <param name="toolVM">The <see cref="XtBaseToolVM"/> that contains this instance.</param>
        /// <param name="enumParameter">An <see cref="XtEnumValueParameter{TEnum}"/> representing the Enum value
        /// to wrap with this instance.</param>
        /// <param name="trueValue">What <paramref name="enumParameter"/> values should this instance treat as <c>true</c>?</param>
        /// <param name="defaultFalseValue">Which <paramref name="enumParameter"/> value should be used as the
        /// <c>false</c> value?  If <c>null</c>, the first non-<paramref name="trueValue"/> value defined for the
        /// enum type is used as the <c>false</c> value.</param>
        public XtEnumAsBooleanControlVM(IXtTool tool, XtBaseToolVM toolVM, XtEnumValueParameter<TEnum> enumParameter,
            TEnum trueValue, TEnum? defaultFalseValue = null)
            : base(tool, toolVM)
        {
            if (enumParameter == null)
            {
                throw new ArgumentNullException("enumParameter");
            }

            _enumParameter = enumParameter;
            _trueValue = trueValue;
            DefaultFalseValue = defaultFalseValue;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the value of the observed <see cref="XtEnumValueParameter{TEnum}"/> that indicates a <c>true</c>
        /// value when this instance is considered as a Boolean value.
        /// </summary>
        public TEnum TrueValue
        {
            get { return _trueValue; }
            set
            {
                if (!Enum.IsDefined(typeof(TEnum), value))
                {
                    throw new InvalidEnumArgumentException("value", Convert.ToInt32(value), typeof(TEnum));
                }

                if (Object.Equals(_trueValue, value))
                {
                    return;
                }

                _trueValue = value;
                OnPropertyChanged(PropertyNames.ValueAsBoolean);

                ValidateValue();
            }
        }

        /// <summary>
        /// Gets the value of the observed <see cref="XtEnumValueParameter{TEnum}"/> that indicates a <c>false</c>
        /// value when this instance is considered as a Boolean value.
        /// </summary>
        public TEnum? DefaultFalseValue { get; }

        #endregion // Properties

        #region Wrapped parameter proxy properties

        #region By reference

        /// <summary>
        /// Gets the "tooltip" text of the observed option.
        /// </summary>
        public string Tooltip
        {
            get { return _enumParameter.Tooltip; }
        }

        /// <summary>
        /// Gets the description of the observed option.
        /// </summary>
        public string Description
        {
            get { return _enumParameter.Description; }
        }

        /// <summary>
        /// Gets or sets whether the observed option is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return _enumParameter.Enabled; }
            set { _enumParameter.Enabled = value; }
        }

        /// <summary>
        /// Gets the user-facing display name for the observed option.
        /// </summary>
        public string DisplayName
        {
            get { return _enumParameter.DisplayName; }
        }

        /// <summary>
        /// Gets the UI control label for the observed option.
        /// </summary>
        public string Label
        {
            get { return _enumParameter.DisplayName; }
        }

        #endregion // By reference

        #region By value

        /// <summary>
        /// Gets or sets a Boolean representation of the observed enum option.
        /// </summary>
        public bool ValueAsBoolean
        {
            get { return Object.Equals(_enumParameter.Value, _trueValue); }
            set
            {
                TEnum newValue;
                if (value)
                {
                    newValue = _trueValue;
                }
                else if (DefaultFalseValue != null)
                {
                    newValue = DefaultFalseValue.Value;
                }
                else
                {
                    newValue = Enum.GetValues(typeof(TEnum)).Cast<TEnum>().FirstOrDefault(x => !Object.Equals(x, _trueValue));
                }

                if (Object.Equals(_enumParameter.Value, newValue))
                {
                    return;
                }

                OnPropertyChanging(PropertyNames.ValueAsBoolean);
                OnPropertyChanging(PropertyNames.Value);
                _enumParameter.Value = newValue;
                OnPropertyChanged(PropertyNames.ValueAsBoolean);
                OnPropertyChanged(PropertyNames.Value);
                _tool.UpdateParameters(_toolVM.Parameters);

                ValidateValue();
            }
        }

        /// <summary>
        /// Gets or sets the value of the observed <see cref="XtEnumValueParameter{TEnum}"/>.
        /// </summary>
        public TEnum Value
        {
            get { return _enumParameter.Value; }
            set
            {
                if (Object.Equals(_enumParameter.Value, value))
                {
                    return;
                }

                OnPropertyChanging(PropertyNames.Value);
                OnPropertyChanging(PropertyNames.ValueAsBoolean);
                _enumParameter.Value = value;
                OnPropertyChanged(PropertyNames.Value);
                OnPropertyChanged(PropertyNames.ValueAsBoolean);
                _tool.UpdateParameters(_toolVM.Parameters);

                ValidateValue();
            }
        }

        #endregion // By value

        #endregion // Wrapped parameter proxy properties

        #region Event handlers

        protected override void OnParameterPropertyChanged(Core.IXtParameter parameter, string paramPropertyName)
        {
            if (parameter != _enumParameter)
            {
                return;
            }

            if (paramPropertyName == Core.ParameterPropertyNames.Parameter.Enabled)
            {
                OnPropertyChanged(PropertyNames.Enabled);
            }
            else if (paramPropertyName == Core.ParameterPropertyNames.Parameter.ValueAsText)
            {
                OnPropertyChanged(String.Empty);
            }

            ValidateValue();
        }

        #endregion // Event handlers

        /// <summary>
        /// Validates the wrapped parameter's value.
        /// </summary>
        private void ValidateValue()
        {
            Validation.IXtValidationResult result =
                Enabled ?
                _tool.ValidateParameter(_enumParameter, _toolVM.Parameters, null)
                : null;

            SetMessages(PropertyNames.Value, result);
        }
    }

}
