/*
 * Extends IXtParameter with a data source chosen by path. It reports whether the source exists,
 * its dataset name and string-to-string details, total and selected object counts, and an option
 * to use only selected objects. CanUseSelectedObjects receives an XtGpEnvManager to make that
 * decision.
 */
using System.Collections.Generic;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using System.Collections;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtDataSourceParameter : IXtParameter {
        object AoRef { get;}
        string DataSourcePath { get; set; }

        bool HasSelectedObjects { get; }
        bool UseSelectedObjects { get; set; }
        int SelectedObjectsCount { get; }
        int TotalObjectsCount { get; }
        IDictionary<string, string> DatasetInfo { get; }
        string DatasetName { get; }
        IEnumerable Filters { get; }
        bool DataSourceExists { get; }
        XtDataSourceDescriptor DataSourceType { get; }
        bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor);
        bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager);
    }
}
