using System;

namespace SoldeVik.Utils.Configurator.PropertyValidation {
    /// <summary>
    /// Tells which property failed validation, why, and the exception that caused it (if any).
    /// </summary>
    public class ValidationErrorEventArgs : EventArgs {
        public ValidationErrorEventArgs(string propertyName, string message, Exception exception) {
            PropertyName = propertyName;
            Message = message;
            Exception = exception;
        }

        public string PropertyName { get; private set; }
        public string Message { get; private set; }
        public Exception Exception { get; private set; }
    }
}
