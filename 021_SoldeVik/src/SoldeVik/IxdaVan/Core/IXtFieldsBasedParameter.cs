/*
 * Parameter holding a field list that can be filtered. Filters are added or removed by a field
 * type, by a batch of types, or as a Predicate, and Filter tests one field at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtFieldsBasedParameter : IXtParameter {
        void AddFilter(XtFieldType type);
        void AddFilters(IEnumerable<XtFieldType> types);
        void AddFilter(Predicate<IXtField> filter);

        void RemoveFilter(XtFieldType type);
        void RemoveFilters(IEnumerable<XtFieldType> types);
        void RemoveFilter(Predicate<IXtField> filter);

        bool Filter(IXtField field);
        IEnumerable<IXtField> Fields { get; set; }
    }
}
