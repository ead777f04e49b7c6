/*
 * Contract for types that raise PropertyValidationError with ValidationErrorEventArgs.
 */
using System;

namespace SoldeVik.Utils.Configurator.PropertyValidation {
    public interface IPropertyValidationErrorOccurred {
        event EventHandler<ValidationErrorEventArgs> PropertyValidationError;
    }
}
