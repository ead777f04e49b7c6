/*
 * Describes one data source by path, selection and total object counts, name, string key-value
 * details and an untyped data element. DataSourcePath is the only settable member.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtSingleDataSource
    {
        String DataSourcePath { get; set; }

        Boolean HasSelectedObjects { get; }

        Int32 SelectedObjectsCount { get; }

        Int32 TotalObjectsCount { get; }

        IDictionary<String, String> DatasetInfo { get; }

        String DatasetName { get; }

        Object DataElement { get; }
    }
}
