/*
 * Parameter whose value is a settable sequence of selected fields.
 */
using System.Collections;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtFieldsParameter : IXtParameter {
        IEnumerable<IXtField> SelectedFields { get; set; }
    }
}
