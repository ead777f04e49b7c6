namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    using System;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.UI.WinFormsControls;

    /// <summary>
    /// This class handles selecting a TOC item (using the TOC as a selector).
    /// </summary>
    public sealed class XtTocItemManager : XtBaseVM, IDisposable
    {
        private IXtTocItem _tocItem;
        private bool _isMapContentPopupOpen;
        private bool _disposed;

        public event EventHandler TocItemChanged;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="map">Encapsulated ESRI ArcObjects map (MapDocument, SceneDocument, GlobeDocument...).</param>
        /// <param name="filter">A function to filter the items that are displayed (if null then all the items in the map are considered)</param>
        /// <param name="canSelectGroup"></param>
        public XtTocItemManager(IXtMap map, Func<IXtTocItem, bool> filter, bool canSelectGroup)
        {
            TocVM = new XtTocControlVM(map, filter, canSelectGroup) { CanFilterByName = true };
            TocVM.SelectionChangedByEnterOrLeftClick += OnTocVMSelectionChanged;
        }

        /// <summary>
        /// The TOC control VM used to filter TOC items by name and to select thme.
        /// </summary>
        public XtTocControlVM TocVM { get; }

        /// <summary>
        /// TOC item used as reference and to populate the fields in the fields tab. Can be null
        /// </summary>
        public IXtTocItem TocItem
        {
            get
            {
                return _tocItem;
            }

            set
            {
                if (value == _tocItem)
                {
                    return;
                }
                OnPropertyChanging(nameof(TocItem));
                _tocItem = value;
                OnPropertyChanged(nameof(TocItem), nameof(IsTocItemSpecified));
                TocItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// True if a TOC item is specifed (i.e. TocItem property is not null). Set when a TOC item is selected in the TOC control
        /// </summary>
        public bool IsTocItemSpecified
        {
            get
            {
                return TocItem != null;
            }
        }

        /// <summary>
        /// True if the popup with a map's layers hierarchy should be shown.
        /// </summary>
        public bool IsMapContentPopupOpen
        {
            get
            {
                return _isMapContentPopupOpen;
            }

            set
            {
                if (value == _isMapContentPopupOpen)
                {
                    return;
                }
                OnPropertyChanging(nameof(IsMapContentPopupOpen));
                _isMapContentPopupOpen = value;
                OnPropertyChanged(nameof(IsMapContentPopupOpen));
                TocVM.LayersFilter = string.Empty;

                if (_isMapContentPopupOpen == false)
                {
                    TocVM.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Takes over the TOC item selected in the TOC control.
        /// </summary>
        /// <param name="sender">Can be null</param>
        /// <param name="e">Not used</param>
        private void OnTocVMSelectionChanged(object sender, EventArgs e)
        {
            IXtTocItem selectedTocItem = TocVM?.SelectedElement?.Value;

            if (selectedTocItem != null)
            {
                IsMapContentPopupOpen = false;
            }

            if (selectedTocItem != null)
            {
                TocItem = selectedTocItem;
            }
        }

        #region IDisposable Support

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (TocVM != null)
                {
                    TocVM.SelectionChangedByEnterOrLeftClick -= OnTocVMSelectionChanged;
                }
            }

            _disposed = true;
        }

        /// <summary>
        /// disposes
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
