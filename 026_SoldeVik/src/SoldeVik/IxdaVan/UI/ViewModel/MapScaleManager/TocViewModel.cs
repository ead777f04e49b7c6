/*
 * Builds and drives the tree of TocElement objects that the map scale manager shows for a map. The
 * constructor wraps the map's TocItems that pass TocElement.FilterTocItem and exposes them through
 * a WPF default collection view. Every other member reaches the tree through SourceTocElements and
 * walks down it recursively via SourceChildren. Initialize runs the setup passes in a fixed order:
 * expansion, fitting open bounds to parents, applying bound default kinds, then per-element
 * initialization. Highlighting, saving, change collection and disposal then act on the same
 * element objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager
{
    public sealed class TocViewModel : XtBaseVM, IDisposable
    {
        /// <summary>
        /// Set by the first Dispose call so that later calls return without disposing the elements
        /// again.
        /// </summary>
        private bool _disposed;

        public TocViewModel(IXtMap map, IScaleRange globalScaleRange)
        {
            // A null map makes the whole null-conditional chain null, so the view is then built
            // over an empty list.
            var tocElements = map?.TocItems
                                 .Where(x => TocElement.FilterTocItem(x))
                                 .Select(a => new TocElement(a, globalScaleRange)) ??
                              Enumerable.Empty<TocElement>();
            // ToList fixes the element objects once, so every later enumeration of the view sees
            // the same instances rather than re-running Select.
            TocElements = CollectionViewSource.GetDefaultView(tocElements.ToList());
        }

        public ICollectionView TocElements { get; }

        /// <summary>
        /// Yields only the top-level elements of the underlying list; descendants are reached
        /// through SourceChildren.
        /// </summary>
        public IEnumerable<TocElement> SourceTocElements =>
            TocElements?.SourceCollection.OfType<TocElement>() ?? Enumerable.Empty<TocElement>();

        /// <summary>
        /// Lazy, and built from top-level elements only: each element with at least one change
        /// gives one new TocElementChange on every enumeration.
        /// </summary>
        public IEnumerable<IMapScaleManagerChange> Changes =>
            SourceTocElements.Where(element => element.Changes.Any())
                             .Select(element => new TocElementChange(element));

        public IEnumerable<SnappingPoint> SnappingPoints =>
            SourceTocElements.SelectMany(e => e.SnappingPoints);

        public void Initialize(Tools.MapScaleManager.ScaleRangeBoundDefaultKind kind)
        {
            if (!Enum.IsDefined(typeof(Tools.MapScaleManager.ScaleRangeBoundDefaultKind), kind))
            {
                throw new ArgumentException(string.Format("Argument {0} express bound default kind is undefined in {1}.", (object) kind, "XtMapScaleManagerTool.ScaleRangeBoundDefaultKind"), nameof(kind));
            }
            // Expansion runs before FitOpenBoundsToParent, so the specified-scale check sees the
            // scales before that pass touches them.
            ExpandTocElementsToSpecifiedScaleRanges();
            FitOpenBoundsToParent();
            SetBoundDefaultKind(kind);
            // Unlike the earlier passes, this loop reaches every element at every depth through
            // the flattened sequence.
            foreach (var element in FlattenTocElements())
            {
                element.Initialize();
            }
        }

        public void SetBoundDefaultKind(Tools.MapScaleManager.ScaleRangeBoundDefaultKind kind)
        {
            if (!Enum.IsDefined(typeof(Tools.MapScaleManager.ScaleRangeBoundDefaultKind), kind))
            {
                throw new ArgumentException(string.Format("Argument {0} express bound default kind is undefined in {1}.", (object)kind, "XtMapScaleManagerTool.ScaleRangeBoundDefaultKind"), nameof(kind));
            }

            // A defined enum value with no dictionary entry falls back to both bounds
            // SpecifiedClosed.
            if (!BoundDefaultKinds.TryGetValue(kind, out var kinds))
            {
                kinds = Tuple.Create(ScaleRangeBoundKind.SpecifiedClosed, ScaleRangeBoundKind.SpecifiedClosed);
            }
            foreach (var element in FlattenTocElements(SourceTocElements))
            {
                // Item1 is the minimum and Item2 the maximum; for example
                // ClosedMaximumOpenedMinimum gives a SpecifiedOpened minimum and a SpecifiedClosed
                // maximum.
                element.MinimumScaleDefaultKind = kinds.Item1;
                element.MaximumScaleDefaultKind = kinds.Item2;
            }
        }

        public IEnumerable<TocElement> FlattenTocElements()
        {
            return FlattenTocElements(SourceTocElements);
        }

        /// <summary>
        /// Lazily yields the given elements first, then each element's flattened subtree in turn.
        /// For roots A and B, where A has children A1 and A2 and A1 has A1a, the order is A, B, A1,
        /// A2, A1a, followed by B's descendants.
        /// </summary>
        private IEnumerable<TocElement> FlattenTocElements(IEnumerable<TocElement> tocElements)
        {
            return tocElements.Concat(
                tocElements.SelectMany(e =>
                FlattenTocElements(e.SourceChildren)));
        }

        public void HighlightAll()
        {
            HighlightAll(SourceTocElements);
        }

        public void ChangeHighlightingByScale(double scale)
        {
            ChangeHighlightingByScale(SourceTocElements, scale);
        }

        /// <summary>
        /// If the element is not highlighted after its update, its whole subtree is forced off;
        /// otherwise its children are judged by scale in the same way.
        /// </summary>
        public void ChangeHighlightingByScale(TocElement tocElement, double scale)
        {
            if (tocElement == null)
            {
                throw new ArgumentNullException(nameof(tocElement));
            }

            tocElement.UpdateHighlightingByScale(scale);
            IEnumerable<TocElement> tocElements = tocElement.SourceChildren;
            if (tocElement.IsHighlighted)
            {
                ChangeHighlightingByScale(tocElements, scale);
            }
            else
            {
                ChangeHighlighting(tocElements, false);
            }
        }

        private void HighlightAll(IEnumerable<TocElement> tocElements)
        {
            if (tocElements == null)
            {
                return;
            }

            foreach (var tocElement in tocElements)
            {
                tocElement.IsHighlighted = true;
                HighlightAll(tocElement.SourceChildren);
            }
        }

        private void ChangeHighlightingByScale(IEnumerable<TocElement> tocElements, double scale)
        {
            if (tocElements == null)
            {
                return;
            }

            foreach (var tocElement in tocElements)
            {
                tocElement.UpdateHighlightingByScale(scale);
                IEnumerable<TocElement> children = tocElement.SourceChildren;
                if (tocElement.IsHighlighted)
                {
                    ChangeHighlightingByScale(children, scale);
                }
                else
                {
                    ChangeHighlighting(children, false);
                }
            }
        }

        private void ChangeHighlighting(IEnumerable<TocElement> tocElements, bool isHighlighted)
        {
            if (tocElements == null)
            {
                return;
            }

            foreach (var tocElement in tocElements)
            {
                tocElement.IsHighlighted = isHighlighted;
                ChangeHighlighting(tocElement.SourceChildren, isHighlighted);
            }
        }

        /// <summary>
        /// The non-short-circuiting |= makes every top-level element save even after an earlier one
        /// has reported an edit.
        /// </summary>
        public bool Save()
        {
            var isEdited = false;
            foreach (var tocViewModel in SourceTocElements)
            {
                isEdited |= tocViewModel.Save();
            }
            return isEdited;
        }

        public void ExpandTocElementsToSpecifiedScaleRanges()
        {
            ExpandTocElementsToSpecifiedScaleRanges(SourceTocElements);
        }

        private void ExpandTocElementsToSpecifiedScaleRanges(IEnumerable<TocElement> tocElements)
        {
            if (tocElements == null)
            {
                return;
            }

            foreach (var element in tocElements)
            {
                var children = element.SourceChildren;
                // A leaf has nothing to show, so it is always collapsed.
                if (!children.Any())
                {
                    element.IsExpanded = false;
                    continue;
                }

                // An element opens only when some descendant, not the element itself, has a
                // specified minimum or maximum scale.
                element.IsExpanded = ContainsTocElementWithSpecifiedScaleRange(children);
                ExpandTocElementsToSpecifiedScaleRanges(children);
            }
        }

        /// <summary>
        /// Searches depth first and returns true at the first element found with either scale
        /// specified; a null or empty sequence gives false.
        /// </summary>
        private bool ContainsTocElementWithSpecifiedScaleRange(IEnumerable<TocElement> tocElements)
        {
            if (tocElements == null)
            {
                return false;
            }

            foreach (var tocElement in tocElements)
            {
                if (XtMapScaleManagerTool.IsScaleSpecified(tocElement.MaximumScale) ||
                    XtMapScaleManagerTool.IsScaleSpecified(tocElement.MinimumScale))
                {
                    return true;
                }
                if (ContainsTocElementWithSpecifiedScaleRange(tocElement.SourceChildren))
                {
                    return true;
                }
            }
            return false;
        }

        public void FitOpenBoundsToParent()
        {
            FitOpenBoundsToParent(SourceTocElements);
        }

        private void FitOpenBoundsToParent(IEnumerable<TocElement> tocElements)
        {
            if (tocElements == null)
            {
                return;
            }

            foreach (var tocElement in tocElements)
            {
                // Each parent is processed before its children, so a child is fitted after its
                // parent's own pass.
                tocElement.FitUnspecifiedScalesToParent();
                FitOpenBoundsToParent(tocElement.SourceChildren);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the top-level elements are disposed here; the flag is set even when disposing is
        /// false.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                foreach (var item in SourceTocElements)
                {
                    item.Dispose();
                }
            }
            _disposed = true;
        }

        /// <summary>
        /// Maps each defined bound default kind to a pair of (minimum, maximum) bound kinds, with
        /// three entries.
        /// </summary>
        private static readonly Dictionary<Tools.MapScaleManager.ScaleRangeBoundDefaultKind, Tuple<ScaleRangeBoundKind, ScaleRangeBoundKind>> BoundDefaultKinds = new Dictionary<Tools.MapScaleManager.ScaleRangeBoundDefaultKind, Tuple<ScaleRangeBoundKind, ScaleRangeBoundKind>>{
            [Tools.MapScaleManager.ScaleRangeBoundDefaultKind.ClosedMaximumClosedMinimum] = Tuple.Create(ScaleRangeBoundKind.SpecifiedClosed, ScaleRangeBoundKind.SpecifiedClosed),
            [Tools.MapScaleManager.ScaleRangeBoundDefaultKind.ClosedMaximumOpenedMinimum] = Tuple.Create(ScaleRangeBoundKind.SpecifiedOpened, ScaleRangeBoundKind.SpecifiedClosed),
            [Tools.MapScaleManager.ScaleRangeBoundDefaultKind.OpenedMaximumClosedMinimum] = Tuple.Create(ScaleRangeBoundKind.SpecifiedClosed, ScaleRangeBoundKind.SpecifiedOpened),
        };
    }
}
