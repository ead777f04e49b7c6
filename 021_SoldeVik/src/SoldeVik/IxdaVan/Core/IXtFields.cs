/*
 * Enumerable field collection, reachable by index or by name. Find and FindByAliasName return an
 * index rather than a field.
 */
using System.Collections;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtFields : IEnumerable<IXtField> {
        int Count { get; }
        int Find(string name);
        int FindByAliasName(string name);
        IXtField this[int index] { get; }
        IXtField this[string name] { get; }

        IXtFields Clone();
        void Add(IEnumerable<IXtField> fields);
        void Add(IXtField field);

        IXtFieldsBridge Bridge { get; }

        /// <summary>
        /// Only the first workspace is required. The input workspace, custom validator and options
        /// default to null, and existingFieldsCount defaults to zero.
        /// </summary>
        IEnumerable<XtFieldValidationResult> Validate(IXtWorkspace validateWorkspace, IXtWorkspace inputWorkspace = null, int existingFieldsCount = 0, IXtFieldsCustomValidator customValidator = null, XtFieldsValidator.Options options = null);
    }
}
