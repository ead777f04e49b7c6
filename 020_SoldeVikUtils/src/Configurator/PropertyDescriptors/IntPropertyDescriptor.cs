namespace SoldeVik.Utils.Configurator.PropertyDescriptors
{
    using System;
    using System.ComponentModel;
    using PropertyValidation;

    /// <summary>
    /// Describes an integer property that is not negative, or lies within given bounds.
    /// </summary>
    public class IntPropertyDescriptor : CustomPropertyDescriptor<int>, IPropertyValidationErrorOccurred
    {
        private readonly int? _minimum;
        private readonly int? _maximum;

        public IntPropertyDescriptor(PropertyDescriptor propertyDescriptor, int value)
            : base(propertyDescriptor, value)
        {
        }

        public IntPropertyDescriptor(PropertyDescriptor propertyDescriptor, int value, int minimum, int maximum)
            : base(propertyDescriptor, value)
        {
            _minimum = minimum;
            _maximum = maximum;
        }

        public override Type ComponentType
        {
            get { return typeof(IntPropertyDescriptor); }
        }

        /// <summary>
        /// Sets the value unless it is negative or out of the bounds; then raises PropertyValidationError instead.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            var val = (int)value;
            if (Value == val)
                return;
            if (_minimum.HasValue && (val < _minimum.Value || val > _maximum.Value))
            {
                OnPropertyValidationError(Name, string.Format(Resource.IntPropertyRangeError, DisplayName, _minimum, _maximum));
                return;
            }
            if (!_minimum.HasValue && val < 0)
            {
                OnPropertyValidationError(Name, string.Format(Resource.IntPropertyIsNegativeError, DisplayName));
                return;
            }
            Value = val;
            OnValueChanged(component, new PropertyChangedEventArgs(Name));
        }

        public event EventHandler<ValidationErrorEventArgs> PropertyValidationError;

        protected virtual void OnPropertyValidationError(string propertyName, string message)
        {
            var tmp = PropertyValidationError;
            if (tmp != null)
            {
                tmp(this, new ValidationErrorEventArgs(propertyName, message, null));
            }
        }
    }
}
