/*
 * Wraps a table-of-contents item as a node for a WPF tree. Each node builds its children lazily
 * the first time Children is read, creating them through the overridable CreateTocElement.
 * Children get the same initial filter, live filter and group-selection flag as their parent. The
 * initial filter prunes sub-items once, when the children are built. The live filter is applied
 * through the default collection view and reapplied by Refresh. The static Filter method judges
 * nodes by name substring, layer content type and selectability. GetChildren and HasChildren
 * expose the same filtered children to a tree control.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public class TocElement : XtBaseVM, ITreeModel
	{
		private ObservableCollection<TocElement> _childrenSource;
		private ICollectionView _children;
		/// <summary>
		/// Used only in LoadChildren to decide which sub-items become children; null keeps every
		/// sub-item.
		/// </summary>
		private readonly Func<IXtTocItem, bool> _initialFilter;
		/// <summary>
		/// Passed unchanged to every child made by CreateTocElement, so the whole tree shares one
		/// live filter.
		/// </summary>
		private readonly Predicate<object> _liveFilter;
		private IXtTocItem _tocItem;
		private TocElement _parent;
		private bool _canSelectGroup;

		public TocElement(IXtTocItem tocItem, TocElement parent,
			Func<IXtTocItem, bool> initialFilter = null, Predicate<object> liveFilter = null,
			bool canSelectGroup = false)
		{
			_tocItem = tocItem;
			_parent = parent;
			_initialFilter = initialFilter;
			_liveFilter = liveFilter;
			_canSelectGroup = canSelectGroup;

			// Check validity
			IsValid = tocItem is XtGroupLayer || XtDataSource.IsTocItemValid(tocItem);
		}

		public string DisplayName => _tocItem.Name;

		public bool IsValid { get; }

		public string ElementType
		{
			get
			{
				var fl = _tocItem as XtFeatureLayer;
				// Items that are not XtFeatureLayer fall to esriGeometryNull and so to the empty
				// string, which makes HasIcon false.
				XtGeometryType gt = fl != null ? fl.GeometryType : XtGeometryType.esriGeometryNull;
				switch (gt)
				{
					case XtGeometryType.esriGeometryPoint:
					case XtGeometryType.esriGeometryMultipoint: return "pack://application:,,,/IxdaVan;component/Images/Point_Layer.png";
					case XtGeometryType.esriGeometryPolyline: return "pack://application:,,,/IxdaVan;component/Images/Line_Layer.png";
					case XtGeometryType.esriGeometryPolygon: return "pack://application:,,,/IxdaVan;component/Images/Poly_Layer.png";
					default: return string.Empty;
				}
			}
		}

		public bool HasIcon
		{
			get { return !string.IsNullOrWhiteSpace(ElementType); }
		}

		public IXtTocItem Value
		{
			get { return _tocItem; }
			set { _tocItem = value; }
		}

		/// <summary>
		/// Reading Children loads them, and OfType enumerates the filtered view, so a group whose
		/// children are all hidden by the live filter counts as a selectable leaf.
		/// </summary>
		public bool Selectable => _canSelectGroup || !Children.OfType<TocElement>().Any();

		internal void Refresh()
		{
			// Leaves are skipped. SourceCollection walks every child, hidden ones included, and
			// each child is refreshed before this view so that FilterLayers judges them on their
			// current state.
			if (Value?.HasSubItems ?? false)
			{
				foreach (var child in Children.SourceCollection)
				{
					((TocElement)child).Refresh();
				}
				Children.Refresh();
			}
		}

		public ICollectionView Children
		{
			get
			{
				if (_children == null) LoadChildren();
				return _children;
			}
		}

		protected virtual TocElement CreateTocElement(IXtTocItem tocItem, TocElement parent, Func<IXtTocItem, bool> initialFilter, bool canSelectGroup)
		{
			return new TocElement(tocItem, parent, initialFilter, _liveFilter, canSelectGroup);
		}

		public static bool Filter(TocElement tocElement, string nameSubstring, IReadOnlyList<LayerContentType> layerTypes, bool filterBySelectable, bool applyToGroup)
		{
			if (tocElement?.Value == null) return false;

			bool hasNameFilter = !string.IsNullOrEmpty(nameSubstring);
			bool hasTypeFilter = layerTypes != null && layerTypes.Count > 0;

			// Do not filter if no filters exist
			if (!hasNameFilter && !hasTypeFilter && !filterBySelectable) return true;

			// Reading Children loads the children, so filtering walks and builds the whole
			// subtree. A node with at least one child is judged only by its children, ignoring any
			// live filter, and its own name, type and selectability are never checked. Example:
			// group "Roads" with child "Highways" and filter "high" passes because the child
			// passes. A node with no children falls through to its own checks.
			var tocElementChildren = tocElement.Children?.SourceCollection?.OfType<TocElement>();
			if (tocElementChildren != null)
			{
				if (tocElementChildren.Any())
				{
					return tocElementChildren.Any(x => Filter(x, nameSubstring, layerTypes, filterBySelectable, applyToGroup));
				}
			}

			if (hasNameFilter && !FilterByNameSubstring(tocElement, nameSubstring))
			{
				// With applyToGroup, a leaf whose own name misses still passes when any ancestor's
				// name matches. For example, leaf "Lines" under group "Roads" passes for "road".
				if (!applyToGroup || !FilterParents(tocElement, nameSubstring))
				{
					return false;
				}
			}

			// Limit by layer type
			if (hasTypeFilter && !FilterByType(tocElement, layerTypes))
			{
				return false;
			}

			// Limit by IXtFeatureLayer.Selectable
			if (filterBySelectable && !FilterBySelectable(tocElement))
			{
				return false;
			}

			return true;
		}

		private static bool FilterByNameSubstring(TocElement tocElement, string nameSubstring)
		{
			// The substring is trimmed and compared case-insensitively, so " ROAD " matches
			// "Roads".
			return tocElement.DisplayName.IndexOf(nameSubstring.Trim(), StringComparison.InvariantCultureIgnoreCase) >= 0;
		}

		private static bool FilterBySelectable(TocElement tocElement)
		{
			var fl = tocElement.Value as IXtFeatureLayer;
			// Items that are not feature layers, such as rasters or groups, never pass the
			// selectable filter.
			if (fl == null) return false;
			return fl.Selectable;
		}

		private static bool FilterByType(TocElement tocElement, IReadOnlyList<LayerContentType> layerTypes)
		{
			var l = tocElement?.Value as IXtLayer;
			if (l == null) return false;

			LayerContentType? ldt = GetLayerContentType(l);
			if (!ldt.HasValue) return false;

			return layerTypes.Contains(ldt.Value);
		}

		/// <summary>
		/// Dimension and group layers, and geometries not listed here, map to null, which
		/// FilterByType treats as matching no requested type.
		/// </summary>
		private static LayerContentType? GetLayerContentType(IXtLayer layer)
		{
			switch (layer.LayerType)
			{
				case XtLayerType.Annotation: return LayerContentType.Annotation;
				case XtLayerType.Dimension: return null;
				case XtLayerType.Feature:
					var flt = ((XtFeatureLayer) layer).GeometryType;
					switch (flt)
					{
						case XtGeometryType.esriGeometryMultipatch: return LayerContentType.Multipatch;
						case XtGeometryType.esriGeometryMultipoint: return LayerContentType.Multipoint;
						case XtGeometryType.esriGeometryPoint: return LayerContentType.Point;
						case XtGeometryType.esriGeometryPolygon: return LayerContentType.Polygon;
						case XtGeometryType.esriGeometryPolyline: return LayerContentType.Polyline;
						default: return null;
					}
				case XtLayerType.Group: return null;
				case XtLayerType.Raster: return LayerContentType.Raster;
				default: return null;
			}
		}

		private static bool FilterParents(TocElement tocElement, string nameSubstring)
		{
			var parent = tocElement._parent;
			while (parent != null)
			{
				if (parent.DisplayName.IndexOf(nameSubstring.Trim(), StringComparison.InvariantCultureIgnoreCase) >= 0) return true;
				parent = parent._parent;
			}
			return false;
		}

		// ReSharper disable once InconsistentNaming
		private bool FilterLayers(object obj)
		{
			var te = obj as TocElement;
			// The view passes items as object; anything that is not a TocElement is hidden.
			if (te == null) return false;

			return _liveFilter(te);
		}

		public System.Collections.IEnumerable GetChildren(object parent)
		{
			if (parent == null)
			{
				// A null parent means the tree root, answered with this node's own children.
				return Children;
			}

			if (parent is TocElement)
			{
				return ((TocElement)parent).Children;
			}

			return null;
		}

		public bool HasChildren(object parent)
		{
			var children = GetChildren(parent);
			// Enumerates the filtered view, so a node whose children are all hidden reports no
			// children.
			return children != null && children.Cast<object>().Any();
		}

		private void LoadChildren()
		{
			// Where runs before Select, so excluded sub-items never get a TocElement. The
			// ObservableCollection constructor runs the query once.
			var childItems = _tocItem.HasSubItems ?
				_tocItem.SubItems.Where(y => _initialFilter == null || _initialFilter(y))
				.Select(x => CreateTocElement(x, this, _initialFilter, _canSelectGroup)) :
				Enumerable.Empty<TocElement>();
			_childrenSource = new ObservableCollection<TocElement>(childItems);
			_children = CollectionViewSource.GetDefaultView(_childrenSource);
			// The default view is shared per collection, and setting Filter here makes
			// FilterLayers decide which children the view shows.
			_children.Filter = FilterLayers;
		}

		internal void DropChildren()
		{
			// Loading before clearing leaves the view bound to an empty collection, so a later
			// read of Children does not rebuild it from SubItems.
			if (_childrenSource == null) LoadChildren();
			_childrenSource?.Clear();
		}
	}
}
