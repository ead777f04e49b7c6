using System;
using SoldeVik.Utils.Configurator.PropertyValidation;

namespace SoldeVik.Utils.Configurator.LicenseValidation {
    /// <summary>
    /// Carries the result of a failed licence validation: its message and the exception that caused it (if any).
    /// </summary>
    public class LicenceValidationErrorEventArgs : EventArgs {
        public LicenceValidationErrorEventArgs(string message, Exception exception) {
            ValidationResult = new ValidationErrorEventArgs(null, message, exception);
        }

        public ValidationErrorEventArgs ValidationResult { get; private set; }
    }
}
