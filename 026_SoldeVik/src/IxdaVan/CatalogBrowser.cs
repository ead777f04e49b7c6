using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Catalog;
using SoldeVik.Common.UI;
using SoldeVik.Common.UI.GxObjectFilters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
    /// <summary>
    /// Shows the catalog dialogs for opening and saving datasets.
    /// </summary>
    internal class CatalogBrowser
    {
        #region Fields
        private readonly GxDialogProvider _dialogProvider;
        private readonly bool _useAddDataSettings;
        private string _firstSelectedPath;
        private IEnumerable<string> _selectedPaths;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the CatalogBrowser class.
        /// </summary>
        /// <param name="title">The dialog title.</param>
        /// <param name="buttonText">The text of the accept button.</param>
        /// <param name="filters">The catalog filters to use; the default filters are used when none are given.</param>
        /// <param name="multiselect">Whether more than one item can be selected.</param>
        /// <param name="useAddDataSettings">Whether the Add Data dialog settings are used and connections are kept open.</param>
        public CatalogBrowser(string title, string buttonText, IEnumerable filters = null, bool multiselect = false, bool useAddDataSettings = true)
        {
            _dialogProvider = new GxDialogProvider(useAddDataSettings ? XtSingleton<XtBehaviorTool>.Instance.ShowSmartAddDataDialog : false)
            {
                ButtonText = buttonText,
                Title = title,
                Multiselect = multiselect
            };
            _useAddDataSettings = useAddDataSettings;

            if (filters != null)
            {
                bool filterAdded = false;
                foreach (IGxObjectFilter filter in filters)
                {
                    _dialogProvider.Filters.AddFilter(filter, false);
                    filterAdded = true;
                }

                if (filterAdded)
                    return;
            }

            _dialogProvider.Filters.AddFilter(new ShapefileFilter(), true);
            _dialogProvider.Filters.AddFilter(new FeatureClassFilter(), false);
            _dialogProvider.Filters.AddFilter(new SdeFeatureClassFilter(), false);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the first selected path.
        /// </summary>
        public string FirstSelectedPath
        {
            get { return _firstSelectedPath; }
            private set { _firstSelectedPath = value; }
        }

        /// <summary>
        /// Gets the selected paths.
        /// </summary>
        public IEnumerable<string> SelectedPaths
        {
            get { return _selectedPaths; }
            private set { _selectedPaths = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows the open dialog.
        /// </summary>
        /// <param name="ownerHwnd">The Windows handle of the owner.</param>
        /// <returns>True if the user selected items; otherwise false.</returns>
        public bool BrowseForItems(IntPtr ownerHwnd)
        {
            bool result = false;
            var owner = Win32Window.From(ownerHwnd);
            IGxCatalog catalog;
            IEnumGxObject items = null;

            try
            {
                _dialogProvider.AllowAllFilter = true;
                if (_dialogProvider.ShowOpenDialog(owner, out catalog, out items))
                {
                    SelectedPaths = items.AsEnumerable().Select(x => catalog.ConstructFullName(x));
                    FirstSelectedPath = SelectedPaths.First();
                    result = true;
                }
            }
            finally
            {
                if (items != null && !_useAddDataSettings)
                {
                    items.Reset();
                    IGxObject item;
                    while ((item = items.Next()) != null)
                    {
                        var database = item.Parent as IGxDatabase;
                        if (database != null && !database.IsRemoteDatabase)
                        {
                            database.Disconnect();
                            Marshal.ReleaseComObject(database);
                        }
                    }
                    Marshal.ReleaseComObject(items);

                    try
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                    }
                    catch
                    {
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Shows the save dialog.
        /// </summary>
        /// <param name="ownerHwnd">The Windows handle of the owner.</param>
        /// <returns>True if the user chose a path; otherwise false.</returns>
        public bool BrowseForSavePath(IntPtr ownerHwnd)
        {
            bool result = false;

            var saveResult = new GxDatasetSaveResult
            {
                Owner = Win32Window.From(ownerHwnd),
                SearchChildren = false
            };
            _dialogProvider.AllowAllFilter = false;

            if (_dialogProvider.ShowSaveDialog(Win32Window.From(ownerHwnd), saveResult, ""))
            {
                SelectedPaths = new string[] { saveResult.DisplayPath };
                FirstSelectedPath = SelectedPaths.First();
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Replaces the filters with the geodatabase, feature dataset and folder filters.
        /// </summary>
        public void ResetFilters()
        {
            _dialogProvider.Filters.RemoveAllFilters();
            _dialogProvider.Filters.AddFilter(new GxFilterPersonalGeodatabasesClass(), false);
            _dialogProvider.Filters.AddFilter(new GxFilterFeatureDatasetsClass(), false);
            _dialogProvider.Filters.AddFilter(new SoldeVikFolderFilter(), false);
        }
        #endregion
    }
}
