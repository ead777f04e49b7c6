/*
 * Describes a data source selector's settings, namely system dialog, open mode, filters and
 * multiselect, and receives the selected paths.
 */
using System.Collections;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public interface IDataSourceSelectorCatalog
    {
        bool SystemFileDialog { get; }
        bool IsOpenMode { get; }
        IEnumerable Filters { get; }
        string SystemFileDialogFilter { get; }
        bool Multiselect { get; }

        void SetSelectedDataSources(IEnumerable<string> pathes);
    }
}
