namespace SoldeVik.IxdaVan.Core.Utilities
{
    public partial class XtGpUtilities
    {
        /// <summary>
        /// What <see cref="ValidateFieldName"/> found: the error message, or null where the field name is fine.
        /// </summary>
        public sealed class FieldValidationResult
        {
            public static readonly FieldValidationResult Ok = new FieldValidationResult(null, null);

            public FieldValidationResult(XtFieldValidationResult validationResult, string error)
            {
                Error = error;
            }

            public string Error { get; }
        }
    }
}
