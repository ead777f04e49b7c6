/*
 * Declares a file filter, made of a caption and its extensions, and a file parameter. The
 * parameter holds a full file name and a desired extension, gathers filters through AddFilter, and
 * exposes them both typed and untyped.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtFileFilter {
        string Caption { get; }
        IEnumerable<string> Extensions { get; }
    }

    public interface IXtFileParameter : IXtParameter {
        bool AppendAllFilesFilter { get; set; }
        string FullName { get; set; }

        System.Collections.IEnumerable Filters { get; }

        IEnumerable<IXtFileFilter> FileFilters { get; }

        /// <summary>
        /// The extensions are a params array, so AddFilter(caption) with no extensions also
        /// compiles.
        /// </summary>
        void AddFilter(string caption, params string[] extensions);
        string FileFilterText { get; }

        XtDataSourceDescriptor DataSourceType { get; }
        bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor);

        string DesiredExtension { get; set; }
    }
}
