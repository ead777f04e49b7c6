using System;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// An enumeration listing the potential severities of a validation error.
    /// </summary>
    [Flags]
    public enum ValidationErrorSeverity
    {
        /// <summary>
        /// The data context is valid.
        /// </summary>
        None = 0,
        /// <summary>
        /// The data context is invalid and the error is a warning.
        /// </summary>
        Warning = 1,
        /// <summary>
        /// The data context is invalid and the error is an error.
        /// </summary>
        Error = 2
    }
}
