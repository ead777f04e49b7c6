/*
 * Hook that receives the field validation results as a read-only list.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtFieldsCustomValidator {
        void Validate(IReadOnlyList<XtFieldValidationResult> fieldValidationResults);
    }
}
