/*
 * Wraps a table-of-contents element as a tree node with a tri-state check box and filtering, used
 * to pick layers. Children are built lazily from the source element's children, and each child
 * carries the same excluded element. Each child reports its selection changes to its parent, which
 * recomputes its own tri-state value and passes the change upward. Setting the value through the
 * property pushes it down the whole subtree without raising events there. Filters set on a group
 * are copied to its children, and its child view is refreshed. The tree-model methods expose the
 * nodes to a tree control, and disposing unhooks the handlers on the direct children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Data;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.View;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// TOC item for selecting layers to be repathed in the table of content.
    /// </summary>
    /// <remarks>Most of the code is serving for a hierarchical layout (layers nest groups) with check boxes (check all - uncheck all). It possible to filter by substring and Workspace Type.</remarks>
    public sealed class XtApplyToTocElement : XtBaseVM, IDisposable, ITreeModel
    {
        /// <summary>
        /// Raised by SetIsSelected only when raiseEvent is true; each parent subscribes to it on
        /// every child it creates.
        /// </summary>
        public event EventHandler IsSelectedChanged;

        private ICollectionView _children;
        /// <summary>
        /// Tri-state: true, false, or null when the selectable children disagree.
        /// </summary>
        private Nullable<bool> _isSelected = false;
        private string _layersFilter;
        private Func<XtDataSource,bool> _filterByOriginalWorkspace;
        /// <summary>
        /// Set while SetIsSelected runs, so a nested call on the same instance during an update is
        /// ignored.
        /// </summary>
        private bool _preventSetIsSelected;
        private bool _disposed;


        /// <summary>
        /// excludeTocElement may be null; it is handed to every descendant and marks the one
        /// element that cannot be selected.
        /// </summary>
        public XtApplyToTocElement(XtCdTocElement tocElement, XtCdTocElement excludeTocElement)
        {
            if (tocElement == null) throw new ArgumentNullException("tocElement");

            this.SourceTocElement = tocElement;
            this.ExcludeTocElement = excludeTocElement;
        }


        public Nullable<bool> IsSelected
        {
            get { return _isSelected; }
            // The property setter updates the whole subtree and notifies the parent.
            set { SetIsSelected(value, true, true); }
        }

        public XtCdTocElement SourceTocElement { get; }
        private XtCdTocElement ExcludeTocElement { get; }

        public string DisplayName { get { return SourceTocElement.DisplayName; } }

        public string DataSourcePath
        {
            // Groups have no data source, so they report an empty path.
            get { return IsGroupLayer ? string.Empty : this.SourceTocElement.DataSource.FullPath; }
        }

        public XtDataSourceStateType DataSourceState { get { return SourceTocElement.DataSourceState; } }

        public IXtTocItem TocItem { get { return SourceTocElement.TocItem; } }

        public bool IsGroupLayer { get { return SourceTocElement.IsGroupLayer; } }

        public bool Selectable
        {
            // Reference comparison: false only for the excluded element itself.
            get { return SourceTocElement != ExcludeTocElement; }
        }

        public ICollectionView Children
        {
            get
            {
                // Built once, on first access; the child list is a snapshot taken by ToList.
                if (_children == null)
                {
                    var sourceChildrensCollection = SourceTocElement.SourceChildren.Select(e => new XtApplyToTocElement(e, ExcludeTocElement)).ToList();

                    foreach (XtApplyToTocElement child in sourceChildrensCollection)
                    {
                        // Lets this node recompute its tri-state value whenever a child's
                        // selection changes.
                        child.IsSelectedChanged += OnChildElementIsSelectedChanged;
                    }

                    _children = CollectionViewSource.GetDefaultView(sourceChildrensCollection);
                    // FilterLayers decides which children the view shows.
                    _children.Filter = FilterLayers;
                }

                return _children;
            }
        }

        public IEnumerable<XtApplyToTocElement> SourceChildren
        {
            // Unfiltered children, read through the view's source, so the first access also builds
            // the view.
            get { return Children.SourceCollection.Cast<XtApplyToTocElement>(); }
        }

        /// <summary>
        /// Gets or sets the filter string.
        /// <para/>
        /// Only those elements will be visible whose displayed name contains the given substring (case insensitive).
        /// If a group contains a matching layer, the group is also shown.
        /// </summary>
        /// <value>
        /// The filter string.
        /// </value>
        public string LayersFilter
        {
            // A null filter reads as empty, and FilterByNameSubstring treats an empty substring as
            // match-all.
            get { return _layersFilter ?? string.Empty; }
            set
            {
                if (value == _layersFilter)
                    return;

                _layersFilter = value;

                // A leaf only stores the value; whether it is visible is decided by its parent's
                // view.
                if (this.IsGroupLayer)
                {
                    foreach (XtApplyToTocElement element in this.SourceChildren)
                    {
                        element.LayersFilter = _layersFilter;
                    }
                    // Re-runs FilterLayers on each child after the children have received the new
                    // value.
                    this.Children.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the filter applied to the data source of the layers.
        /// <para />
        /// Only those elements will be visible whose data source is accepted by the filter.
        /// If a group contains a matching layer, the group is also shown.
        /// </summary>
        /// <value>
        /// The data source filter, or <c>null</c> to show all layers.
        /// </value>
        public Func<XtDataSource , bool> FilterByOriginalWorkspace
        {
            get { return _filterByOriginalWorkspace; }
            set
            {
                // Delegates with the same target and method compare equal, so assigning an
                // equivalent delegate does nothing.
                if (_filterByOriginalWorkspace == value)
                    return;

                _filterByOriginalWorkspace = value;

                if (this.IsGroupLayer)
                {
                    foreach (XtApplyToTocElement element in this.SourceChildren)
                    {
                        element.FilterByOriginalWorkspace = _filterByOriginalWorkspace;
                    }

                    this.Children.Refresh();
                }
            }
        }

        /// <summary>
        /// Example: for a group holding layers "Roads" and "Rivers", the substring "riv" matches
        /// "Rivers", so the group is kept; a null or empty substring keeps every element.
        /// </summary>
        public static bool FilterByNameSubstring(XtApplyToTocElement tocElement, string nameSubstring)
        {
            if (string.IsNullOrEmpty(nameSubstring))
                return true;

            if (tocElement == null)
                return false;

            // Only leaf names are tested: a group matches through its layers and never through its
            // own name.
            return ContainsChild(tocElement, a => a.DisplayName.IndexOf(nameSubstring.Trim(), StringComparison.InvariantCultureIgnoreCase) >= 0);
        }

        
        /// <summary>
        /// Sets the selection state of the element.
        /// </summary>
        /// <param name="isSelected">if set to true the element is selected</param>
        /// <param name="updateChildrenIsSelected">if set to true all children element hierarchy will be selected or deselected dependent on isSelected</param>
        /// <param name="raiseEvent">if set to <c>true</c> an <c>IsSelectedChanged</c> event is raised.</param>
        public void SetIsSelected(Nullable<bool> isSelected, bool updateChildrenIsSelected, bool raiseEvent)
        {
            // An unchanged value is a no-op, so the upward recomputation stops at the first parent
            // whose state does not change.
            if (isSelected == _isSelected)
                return;
            if (_preventSetIsSelected)
                return;

            _preventSetIsSelected = true;
            OnPropertyChanging("IsSelected");
            _isSelected = isSelected;
            OnPropertyChanged("IsSelected");
            if (raiseEvent)
                OnIsSelectedChanged();

            if (updateChildrenIsSelected)
            {
                foreach (XtApplyToTocElement element in this.SourceChildren)
                {
                    // Children are updated with raiseEvent false, so they do not trigger this
                    // node's recomputation once per child.
                    element.SetIsSelected(_isSelected, true, false);
                }
            }
            _preventSetIsSelected = false;
        }

        private void OnIsSelectedChanged()
        {
            var handler = IsSelectedChanged;
            if (handler == null)
                return;
            handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Recomputes this node from its selectable children. It is true if all of them are true
        /// and false if all are false. Any mix, any null child, or no selectable children gives
        /// null. Example: children true, true, false give null.
        /// </summary>
        private void OnChildElementIsSelectedChanged(object sender, EventArgs e)
        {
            bool trueFound = false;
            bool falseFound = false;
            bool noneFound = false;

            foreach (XtApplyToTocElement element in this.SourceChildren)
            {
                // The excluded element does not count toward the parent's state.
                if (element.SourceTocElement == ExcludeTocElement)
                    continue;
                switch (element.IsSelected)
                {
                    case true:
                        trueFound = true;
                        break;
                    case false:
                        falseFound = true;
                        break;
                    default:
                        noneFound = true;
                        break;
                }
                // Once two different states are seen, the result is null, so scanning stops early.
                if (trueFound && falseFound)
                    break;
                if (trueFound && noneFound)
                    break;
                if (falseFound && noneFound)
                    break;
            }

            Nullable<bool> isSelected = null;
            if (!(trueFound && falseFound) && !(trueFound && noneFound) && !(falseFound && noneFound))
            {
                if (trueFound)
                {
                    isSelected = true;
                }
                else if (falseFound)
                {
                    isSelected = false;
                }
            }

            // Children are left as they are, but the event is raised, so the change climbs to the
            // grandparent.
            this.SetIsSelected(isSelected, false, true);
        }



        private bool FilterLayers(object obj)
        {
            var tocElement = obj as XtApplyToTocElement;
            // Items that are not elements are hidden.
            if (tocElement == null)
                return false;

            // An element is visible only if both the name test and the workspace test pass. With
            // no workspace filter, ?.Invoke yields null, and null != false, so every layer is
            // accepted. Only an explicit false rejects a layer.
            return FilterByNameSubstring(tocElement, LayersFilter.Trim())
                &&
                (
                    ContainsChild(tocElement, c => FilterByOriginalWorkspace?.Invoke(c.SourceTocElement.DataSource) != false)
                );
        }

        public static bool ContainsChild(XtApplyToTocElement tocElement, Func<XtApplyToTocElement, bool> filter)
        {
            // A null filter matches everything.
            if (filter == null)
                return true;

            if (tocElement == null)
                return false;

            if (tocElement.IsGroupLayer)
            {
                // A group matches if any descendant layer matches, so an empty group never
                // matches.
                return tocElement.SourceChildren.Any(a => ContainsChild(a, filter));
            }

            return filter(tocElement);
        }


        
        #region Implementation of ITreeModel
        public IEnumerable GetChildren(object parent)
        {
            // A null parent means the root and returns this node's filtered view. An element
            // parent returns its unfiltered SourceChildren. Any other parent yields an empty
            // sequence.
            return parent == null
                ? (IEnumerable)this.Children
                : (
                   (parent is XtApplyToTocElement element) ? element.SourceChildren : null
                )
                ??
                Enumerable.Empty<XtApplyToTocElement>()
                ;
        }

        public bool HasChildren(object parent)
        {
            var children = GetChildren(parent);
            if (children == null)
                return false;

            // The result is true if the sequence yields at least one element, whether or not it is
            // filtered.
            return children.OfType<XtApplyToTocElement>().Any();
        }
        #endregion Implementation of ITreeModel



        /// <summary>
        /// Detaches this node's handler from its direct children only; _disposed makes repeated
        /// calls no-ops. Reading SourceChildren here builds the child view if it does not exist
        /// yet.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                foreach (var element in SourceChildren)
                {
                    element.IsSelectedChanged -= OnChildElementIsSelectedChanged;
                }
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
