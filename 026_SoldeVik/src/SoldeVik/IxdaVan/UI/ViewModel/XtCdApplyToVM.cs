/*
 * Wraps an XtApplyToTocVM and adds workspace filtering. It reads the search and original workspace
 * paths from the excluded element's current and original data sources. A chosen
 * XtFilterByOriginalWorkspaceType is turned into a predicate and passed to the tree model, and the
 * filter popup is then closed. Disposing this object also disposes the tree model.
 */
using System;
using System.Collections.Generic;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtCdApplyToVM : XtBaseVM, IDisposable
    {
        private readonly XtDataSource _originalDataSource;
        private readonly XtDataSource _dataSource;
        private readonly Dictionary<XtFilterByOriginalWorkspaceType, Func<XtDataSource, bool>> _filtersByOriginalWorkspace;
        private XtFilterByOriginalWorkspaceType _filterByWorkspace;
        private bool _isFilterByWorkspacePopupOpen;
        private bool _disposed;

        public XtCdApplyToVM(IEnumerable<XtCdTocElement> tocElements, XtCdTocElement excludeTocElement)
        {
            TocVM = new XtApplyToTocVM(tocElements, excludeTocElement);
            // When excludeTocElement is null, both data sources are null and both path properties
            // return empty strings.
            _originalDataSource = excludeTocElement?.ChangesHistory.OriginalDataSource;
            _dataSource = excludeTocElement?.DataSource;
            // None maps to a null predicate, which the tree model treats as no workspace filter. A
            // value missing from this map leaves the tree's current filter unchanged.
            _filtersByOriginalWorkspace = new Dictionary<XtFilterByOriginalWorkspaceType, Func<XtDataSource, bool>>
            {
                {XtFilterByOriginalWorkspaceType.None, null},
                {XtFilterByOriginalWorkspaceType.In, IsInOriginalWorkspace},
                {XtFilterByOriginalWorkspaceType.NotIn, IsNotInOriginalWorkspace},
            };
        }

        public string SearchWorkspacePath => _dataSource?.WorkspacePath ?? string.Empty;

        public string OriginalWorkspacePath => _originalDataSource?.WorkspacePath ?? string.Empty;

        public XtApplyToTocVM TocVM { get; }

        public IEnumerable<XtCdTocElement> ElementsToFix => TocVM.ElementsToFix;

        public string LayersFilter { set => TocVM.LayersFilter = value; }

        public XtFilterByOriginalWorkspaceType FilterByWorkspace
        {
            get => _filterByWorkspace;
            set
            {
                if(value == _filterByWorkspace)
                    return;
                // The change notifications are raised before the predicate is pushed to the tree.
                OnPropertyChanging(nameof(FilterByWorkspace));
                _filterByWorkspace = value;
                OnPropertyChanged(nameof(FilterByWorkspace));
                if (_filtersByOriginalWorkspace.TryGetValue(_filterByWorkspace, out var filter))
                    TocVM.FilterByOriginalWorkspace = filter;
                // The popup closes only after a real change, because setting the same value
                // returns early and leaves it open.
                IsFilterByWorkspacePopupOpen = false;
            }
        }

        public bool IsFilterByWorkspacePopupOpen
        {
            get => _isFilterByWorkspacePopupOpen;
            set
            {
                if (value == _isFilterByWorkspacePopupOpen)
                    return;
                OnPropertyChanging(nameof(IsFilterByWorkspacePopupOpen));
                _isFilterByWorkspacePopupOpen = value;
                OnPropertyChanged(nameof(IsFilterByWorkspacePopupOpen));
            }
        }

        /// <summary>
        /// This is a case-insensitive prefix match. For example, with an original path of
        /// "C:\Data", a data source at "c:\data\roads.gdb" counts as inside.
        /// </summary>
        private bool IsInOriginalWorkspace(XtDataSource dataSource)
        {
            if (dataSource == null)
                return false;
            return dataSource.WorkspacePath.StartsWith(OriginalWorkspacePath, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// A null data source counts as outside the original workspace.
        /// </summary>
        private bool IsNotInOriginalWorkspace(XtDataSource dataSource) =>
            !IsInOriginalWorkspace(dataSource);

        /// <summary>
        /// Repeated calls do nothing. Disposing TocVM detaches its selection handler.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                TocVM?.Dispose();
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
