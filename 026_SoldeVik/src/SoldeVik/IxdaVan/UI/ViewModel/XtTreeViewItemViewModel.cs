/*
 * A tree node view model that can defer building its children until the node is first expanded. A
 * node created with lazy loading holds one shared placeholder child, so the tree shows an expander
 * before any real child exists. Expanding the node removes the placeholder and calls the
 * overridable LoadChildren, which derived classes use to fill Children. Expanding a node also
 * expands each ancestor up to the root. Reset collapses the node and, for lazy nodes, restores the
 * placeholder so children load again on the next expansion.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtTreeViewItemViewModel : XtBaseVM
    {
        #region Data

        /// <summary>
        /// One placeholder instance shared by every node; HasDummyChild finds it by reference
        /// comparison.
        /// </summary>
        private static readonly XtTreeViewItemViewModel DummyChild = new XtTreeViewItemViewModel();

        private readonly ObservableCollection<XtTreeViewItemViewModel> _children;

        private readonly XtTreeViewItemViewModel _parent;

        private bool _isExpanded;
        private bool _isSelected;
        private bool _isLoading;

        private readonly bool _lazyLoadChildren;
        #endregion // Data

        #region Constructors

        /// <summary>
        /// Used only to build the placeholder, whose _children and _parent therefore stay null.
        /// </summary>
        private XtTreeViewItemViewModel()
        {
        }

        protected XtTreeViewItemViewModel(XtTreeViewItemViewModel parent, bool lazyLoadChildren)
        {
            _parent = parent;

            _lazyLoadChildren = lazyLoadChildren;
            _children = new ObservableCollection<XtTreeViewItemViewModel>();

            // Lazy nodes start with exactly one child, the placeholder, so HasDummyChild is true
            // until the first expansion.
            if (lazyLoadChildren)
                _children.Add(DummyChild);
        }

        #endregion // Constructors

        #region Presentation Members

        #region Children

        /// <summary>
        /// Contract to derived classes to implement the LazyLoad
        /// </summary>
        protected virtual void LoadChildren()
        {
        }

        public ObservableCollection<XtTreeViewItemViewModel> Children
        {
            get { return _children; }
        }

        public bool HasDummyChild
        {
            // True only when the placeholder is the sole child; a placeholder sitting beside real
            // children reads as false.
            get { return Children.Count == 1 && Children[0] == DummyChild; }
            private set
            {
                if (value == HasDummyChild)
                    return;

                OnPropertyChanging(() => HasDummyChild);

                if (value)
                {
                    // Clearing first discards any children already loaded, so the placeholder ends
                    // up alone.
                    Children.Clear();
                    Children.Add(DummyChild);
                }
                else
                {
                    // Removes only the placeholder and leaves any other children in place.
                    Children.Remove(DummyChild);
                }

                OnPropertyChanged(() => HasDummyChild);
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    this.OnPropertyChanging(() => IsExpanded);

                    _isExpanded = value;

                    this.OnPropertyChanged(() => IsExpanded);
                }

                // Runs even when the value did not change, so setting true on an already expanded
                // node still expands the parents and loads children if the placeholder is back.
                if (_isExpanded)
                {
                    // Expand all the way up to the root.
                    if (_parent != null)
                        _parent.IsExpanded = true;

                    // Lazy load the child items, if necessary.
                    if (HasDummyChild)
                    {
                        // Removing the placeholder before LoadChildren hands the derived class an
                        // empty collection: a lazy node holding only the placeholder ends up with
                        // no children until LoadChildren adds some.
                        HasDummyChild = false;

                        LoadChildren();
                    }
                }

            }
        }

        #endregion

        #region IsSelected

        /// <summary>
        /// Gets/sets whether the TreeViewItem 
        /// associated with this object is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    this.OnPropertyChanging(() => IsSelected);
                    _isSelected = value;
                    this.OnPropertyChanged(() => IsSelected);
                }
            }
        }
        #endregion

        #region IsLoading

        /// <summary>
        /// Gets/sets whether the TreeViewItem 
        /// associated with this object is loading.   Useful for a 'busy' indicator while children are loaded
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            // Protected so derived classes can raise a busy state while LoadChildren runs.
            protected set
            {
                if (_isLoading != value)
                {
                    this.OnPropertyChanging(() => IsLoading);
                    _isLoading = value;
                    this.OnPropertyChanged(() => IsLoading);
                }
            }
        }
        #endregion

        #region Parent

        public XtTreeViewItemViewModel Parent
        {
            get { return _parent; }
        }

        #endregion // Parent

        #endregion // Presentation Members

        public void Reset()
        {
            bool toExpand = false;

            // Collapsing affects only this node; the expand block does not run, so parents and
            // children are left as they are.
            IsExpanded = toExpand;

            // Lazy load the child items later...
            if (_lazyLoadChildren)
                HasDummyChild = true;

        }


    }
}
