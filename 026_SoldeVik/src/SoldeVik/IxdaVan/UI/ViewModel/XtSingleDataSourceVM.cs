/*
 * Wraps a single data source for the UI and mirrors its element and path into fields that raise
 * change notifications. Replacing DataSource refreshes the element and path, clears the cached
 * dataset info and notifies the properties that depend on it. Dataset info is fetched from the
 * source only when the info popup opens, and then kept until the source changes. DeleteCommand
 * does not remove anything itself: it only sets ShouldBeDeleted, a flag that other code can
 * observe.
 */
using System.Collections.Generic;
using System.Windows.Input;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtSingleDataSourceVM : XtBaseVM
    {
        private IXtSingleDataSource _dataSource;
        private bool _isFavorite;
        private bool _isDatasetInfoPopupOpen;
        private bool _shouldBeDeleted;
        
        private string _dataSourcePath;
        private object _dataElement;
        private bool _showSelectedObjectsOption;
        private IDictionary<string, string> _datasetInfo;

        /// <summary>
        /// dataSource must not be null: the setter skips a null value, and reading DataElement on
        /// the next line would then throw.
        /// </summary>
        public XtSingleDataSourceVM(IXtSingleDataSource dataSource, bool fromCatalog = false)
        {
            DataSource = dataSource;
            DataElement = dataSource.DataElement;

            // Starts at -1 until a caller assigns an index.
            IndexInParameter = -1;
            FromCatalog = fromCatalog;

            // Setting the flag twice raises no second notification, because the setter ignores an
            // unchanged value.
            DeleteCommand = new RelayCommand(p => ShouldBeDeleted = true);

            _datasetInfo = null;
        }

        public IXtSingleDataSource DataSource
        {
            get => _dataSource;
            set
            {
                if (value == _dataSource)
                    return;

                OnPropertyChanging(nameof(DataSource));

                _dataSource = value;
                // Clearing the cache here makes the next popup opening fetch info from the new
                // source.
                _datasetInfo = null; // reset DatasetInfo. It will be refreshed when the flyout is opened.

                OnPropertyChanged(nameof(DataSource), nameof(DatasetInfo),
                    nameof(SelectedObjectsContent), nameof(ShowSelectedObjectsOption));

                DataElement = _dataSource?.DataElement;
                // A null source leaves an empty path rather than null. The field is written
                // directly, so no DataSourcePath notification is raised.
                _dataSourcePath = _dataSource == null ? string.Empty : _dataSource.DataSourcePath;
            }
        }

        public string DataSourcePath
        {
            get => _dataSourcePath;
            set
            {
                if (value == _dataSourcePath)
                    return;

                OnPropertyChanging(nameof(DataSourcePath));

                _dataSourcePath = value;

                OnPropertyChanged(nameof(DataSourcePath));
            }
        }

        public IDictionary<string, string> DatasetInfo
        {
            get
            {
                // An uncached value yields a new empty dictionary on every read, so callers never
                // receive null.
                return _datasetInfo ?? new Dictionary<string, string>();
            }
            private set
            {
                // If the source returns null, the cache stays null and the next popup opening
                // tries again.
                if (_datasetInfo != value)
                {
                    _datasetInfo = value;
                    OnPropertyChanged(nameof(DatasetInfo));
                    OnPropertyChanged("HasDatasetInfo");
                }
            }
        }

        public object DataElement
        {
            get => _dataElement;
            private set
            {
                if (value == _dataElement)
                    return;

                OnPropertyChanging(nameof(DataElement));
                _dataElement = value;
                OnPropertyChanged(nameof(DataElement));
                OnPropertyChanged("Icon");
                OnPropertyChanged("HasDatasetInfo");
            }
        }

        public int IndexInParameter { get; set; }

        public bool FromCatalog { get; }

        public bool IsFavorite
        {
            get => _isFavorite;
            set
            {
                if (value == _isFavorite)
                    return;

                OnPropertyChanging(nameof(IsFavorite));
                _isFavorite = value;
                OnPropertyChanged(nameof(IsFavorite));
            }
        }

        public bool ShouldBeDeleted
        {
            get => _shouldBeDeleted;
            set
            {
                if (value == _shouldBeDeleted)
                    return;

                OnPropertyChanging(nameof(ShouldBeDeleted));
                _shouldBeDeleted = value;
                OnPropertyChanged(nameof(ShouldBeDeleted));
            }
        }

        public ICommand DeleteCommand { get; }

        public bool IsDatasetInfoPopupOpen
        {
            get => _isDatasetInfoPopupOpen;
            set
            {
                if (value == _isDatasetInfoPopupOpen)
                    return;

                OnPropertyChanging(nameof(IsDatasetInfoPopupOpen));
                _isDatasetInfoPopupOpen = value;
                // Info is loaded only when the popup opens with nothing cached; closing the popup
                // keeps the cache.
                if (value && _datasetInfo == null)
                    DatasetInfo = DataSource?.DatasetInfo;

                OnPropertyChanged(nameof(IsDatasetInfoPopupOpen));
            }
        }

        public bool ShowSelectedObjectsOption
        {
            get
            {
                // The stored flag only permits the option; the option is shown only if the current
                // source also reports selected objects.
                if (!_showSelectedObjectsOption)
                    return false;

                var dataSource = DataSource;
                return dataSource != null && DataSource.HasSelectedObjects;
            }
            set => _showSelectedObjectsOption = value;
        }

        public string SelectedObjectsContent
        {
            get
            {
                if (!ShowSelectedObjectsOption || DataElement == null)
                    return string.Empty;

                // Layers use the features wording and other elements use the rows wording.
                var onFeatures = DataElement is IXtLayer;
                var template = onFeatures
                    ? Resources.XtMultipleDataSourceSelector_SelectedFeaturesContent
                    : Resources.XtMultipleDataSourceSelector_SelectedRowsContent;

                // The selected count is passed as the first argument and the total as the second.
                // For example, 3 selected of 10 formats the template with 3 and 10, and a missing
                // source gives 0 for both.
                return string.Format(template, DataSource?.SelectedObjectsCount ?? 0, DataSource?.TotalObjectsCount ?? 0);
            }
        }

        /// <summary>
        /// Group layers are excluded, as is the case where there is no element.
        /// </summary>
        public bool CanAddToFavorites => DataElement != null && !(DataElement is IXtGroupLayer);

        public bool HasDatasetInfo => DataElement != null && !(DataElement is IXtGroupLayer);

        public void UpdateMessages(Core.Validation.IXtValidationResult validationResult)
        {
            // Validation messages are attached under the DataSourcePath key, so they show against
            // the path input.
            Messages.SetMessages(nameof(DataSourcePath), validationResult);
        }
    }
}
