/*
 * Shows table-of-contents elements as a filterable tree and turns the user's selection into the
 * flat list of layers to fix. Changes to the selected-node collection set or clear each node's
 * element IsSelected flag. The name filter and the workspace filter are each copied to every root
 * element before the view is refreshed. ElementsToFix expands selected groups down to their leaf
 * layers. GetChildren and HasChildren let a tree control walk the model, with a null parent
 * standing for the root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using SoldeVik.IxdaVan.Framework;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.View;
using TreeNode = SoldeVik.IxdaVan.UI.View.TreeNode;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtApplyToTocVM : XtBaseVM, IDisposable, ITreeModel
    {
        private string _layersFilter;
        private Func<XtDataSource, bool> _filterByOriginalWorkspace;
        private bool _disposed;

        /// <summary>
        /// Add sets IsSelected on each node's tag and Remove clears it; other actions such as Reset
        /// or Replace are ignored, so flags stay as they were. Every node's Tag must be an
        /// XtApplyToTocElement for the cast to succeed.
        /// </summary>
        private void OnSelectedNodesCollectionChanged(
            object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A null NewItems becomes an empty sequence, and items that are not TreeNode
                    // are skipped.
                    foreach (var n in e.NewItems?.OfType<TreeNode>() ?? Enumerable.Empty<TreeNode>())
                    {
                        ((XtApplyToTocElement) n.Tag).IsSelected = true;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var n in e.OldItems?.OfType<TreeNode>() ?? Enumerable.Empty<TreeNode>())
                    {
                        ((XtApplyToTocElement) n.Tag).IsSelected = false;
                    }
                    break;
            }
        }

        private XtCdTocElement ExcludeTocElement { get; }

        public ICollectionView TocElements { get; }

        public ObservableCollection<TreeNode> SelectedNodes { get; }

        /// <summary>
        /// For example, if group G (children A and B) and A are both selected, expansion gives A,
        /// B, A, and Distinct reduces this to A, B. The excluded element is removed even when it
        /// was reached through a group.
        /// </summary>
        public IEnumerable<XtCdTocElement> ElementsToFix =>
            GetElementsToFix(SelectedNodes.Select(n => n.Tag)
                .OfType<XtApplyToTocElement>()
                .Select(e => e.SourceTocElement))
                .Where(e => e != ExcludeTocElement)
                .Distinct();

        public string LayersFilter
        {
            // The getter never returns null, although the setter stores whatever it is given.
            get => _layersFilter ?? string.Empty;
            set
            {
                if(value == _layersFilter)
                    return;
                _layersFilter = value;
                // Each element receives the filter as well as the view, because the filter is
                // applied to that element's own children too.
                if (TocElements != null)
                {
                    foreach (var x in TocElements.SourceCollection)
                        ((XtApplyToTocElement) x).LayersFilter = value;
                    TocElements.Refresh();
                }
            }
        }

        public Func<XtDataSource, bool> FilterByOriginalWorkspace
        {
            get => _filterByOriginalWorkspace;
            set
            {
                // Delegates are compared by target and method, so assigning an equal delegate
                // again does not trigger a refresh.
                if(value == _filterByOriginalWorkspace)
                    return;
                _filterByOriginalWorkspace = value;
                if (TocElements != null)
                {
                    foreach (var x in TocElements.SourceCollection)
                        ((XtApplyToTocElement) x).FilterByOriginalWorkspace = _filterByOriginalWorkspace;
                    TocElements.Refresh();
                }
            }
        }

        /// <summary>
        /// Group layers are never returned themselves; only their non-group descendants are, at any
        /// depth. An empty group contributes nothing.
        /// </summary>
        private IEnumerable<XtCdTocElement> GetElementsToFix(IEnumerable<XtCdTocElement> rootElements)
        {
            foreach (var element in rootElements)
            {
                if (!element.IsGroupLayer)
                {
                    yield return element;
                }
                else
                {
                    foreach (var child in GetElementsToFix(element.SourceChildren))
                        yield return child;
                }
            }
        }

        /// <summary>
        /// Items that are not elements are rejected. An element passes only if it matches the
        /// trimmed name filter and the workspace check also passes. When no workspace filter is
        /// set, the predicate accepts every element.
        /// </summary>
        private bool FilterLayers(object obj)
        {
            var element = obj as XtApplyToTocElement;
            if (element == null)
                return false;
            return 
                XtApplyToTocElement.FilterByNameSubstring(element, (LayersFilter ?? string.Empty).Trim()) &&
                XtApplyToTocElement.ContainsChild(element, e => FilterByOriginalWorkspace?.Invoke(e.SourceTocElement.DataSource) ?? true);
        }

        /// <summary>
        /// For the root, this returns the filtered view rather than the raw list. Any object that
        /// is not an element, and any element with null SourceChildren, yields an empty sequence.
        /// </summary>
        public System.Collections.IEnumerable GetChildren(object parent)
        {
            if (parent == null)
                return TocElements;
            if (!(parent is XtApplyToTocElement element))
                return Enumerable.Empty<XtApplyToTocElement>();
            return element.SourceChildren ?? Enumerable.Empty<XtApplyToTocElement>();
        }

        public bool HasChildren(object parent) =>
            GetChildren(parent)?.Cast<XtApplyToTocElement>().Any() ?? false;

        /// <summary>
        /// A second call does nothing. The handler is detached only on an explicit Dispose.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                CollectionChangedEventManager.RemoveHandler(
                    SelectedNodes, OnSelectedNodesCollectionChanged);
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
