/*
 * Wraps a boolean configurator property so that a new value is stored only after a time-limited
 * licence check passes. SetValue skips unchanged values, runs the check, and on failure or
 * exception sends a message to LicenseValidationError subscribers, or throws when there are none.
 * On success it stores the value and raises the value-changed notification.
 */
using System;
using System.ComponentModel;
using SoldeVik.Utils.Configurator.LicenseValidation;
using SoldeVik.Utils.Configurator.PropertyDescriptors;

namespace IxdaVan
{
    internal class LicensedBoolProperty : BoolPropertyDescriptor, IUseLicenceValidation
    {
        public LicensedBoolProperty(string name, Attribute[] attributes)
            : base(name, attributes)
        {
        }

        public LicensedBoolProperty(string name, bool value, Attribute[] attributes)
            : base(name, value, attributes)
        {
        }

        public LicensedBoolProperty(PropertyDescriptor descriptor)
            : base(descriptor)
        {
        }

        public LicensedBoolProperty(PropertyDescriptor descriptor, bool value)
            : base(descriptor, value)
        {
        }

        public event EventHandler<LicenceValidationErrorEventArgs> LicenseValidationError;

        public override Type ComponentType
        {
            get { return typeof(LicensedBoolProperty); }
        }

        public override void SetValue(object component, object value)
        {
            bool oldValue = base.Value;
            // A null or non-bool value throws InvalidCastException here, before the licence check
            // runs.
            bool newValue = (bool)value;
            // Setting the value it already holds returns without checking the licence or raising
            // any event.
            if (oldValue == newValue)
            {
                return;
            }

            try
            {
                if (!global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, true))
                {
                    OnLicenseValidationError(StringLookup.Decrypt("", 59894));
                    return;
                }
            }
            catch (Exception ex)
            {
                // An exception from the check is reported like a failed check, with that exception
                // passed along as the inner one.
                OnLicenseValidationError(StringLookup.Decrypt("", 59894), ex);
                return;
            }

            base.Value = (bool)value;
            OnValueChanged(component, new PropertyChangedEventArgs(Name));
        }

        private void OnLicenseValidationError(string message, Exception exception = null)
        {
            EventHandler<LicenceValidationErrorEventArgs> handler = LicenseValidationError;
            if (handler != null)
            {
                handler(this, new LicenceValidationErrorEventArgs(message, exception));
                return;
            }

            // With no subscriber, the failure is not ignored: the caller of SetValue gets an
            // ApplicationException carrying the message and any inner exception.
            throw new ApplicationException(message, exception);
        }
    }
}
