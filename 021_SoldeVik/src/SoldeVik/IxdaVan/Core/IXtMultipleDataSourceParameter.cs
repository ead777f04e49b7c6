/*
 * Parameter holding several data sources, reached by index. It supports adding or replacing
 * sources by path, layer and group-layer support flags, selected-object options and filters.
 */
using System.Collections.Generic;
using SoldeVik.IxdaVan.Core.Geoprocessing;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtMultipleDataSourceParameter : IXtParameter {
        int DataSourcesCount { get; }
        IXtSingleDataSource this[int i] { get; }
        /// <summary>
        /// Both AddDataSource and ReplaceDataSource take an index defaulting to -1 and return a
        /// bool.
        /// </summary>
        bool AddDataSource(string path, int index = -1);
        bool ReplaceDataSource(string path, int index = -1);

        bool SupportLayers { get; }
        bool SupportGroupLayers { get; }
        bool HasSelectedObjects { get; }
        bool UseSelectedObjects { get; set; }
        bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager);
        System.Collections.IEnumerable Filters { get; }
        bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor);

        /// <summary>
        /// Compares two IXtSingleDataSource values and returns a bool.
        /// </summary>
        bool IsDataSourcesEquals(IXtSingleDataSource dataSource1, IXtSingleDataSource dataSource2);
    }
}
