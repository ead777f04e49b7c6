/*
 * Contract for types that raise LicenseValidationError with LicenceValidationErrorEventArgs.
 */
using System;

namespace SoldeVik.Utils.Configurator.LicenseValidation {
    public interface IUseLicenceValidation
    {
        event EventHandler<LicenceValidationErrorEventArgs> LicenseValidationError;
    }
}
