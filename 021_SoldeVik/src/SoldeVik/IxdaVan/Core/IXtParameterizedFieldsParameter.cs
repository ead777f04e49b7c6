/*
 * Pairs each selected field with an optional TEnum value; TEnum must be a struct.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtParameterizedFieldsParameter<TEnum> : IXtOutputProperties, IXtFieldsParameter where TEnum : struct {
        IEnumerable<Tuple<IXtField, TEnum?>> SelectedParameterizedFields { get; set; }
    }
}
