/*
 * Models one node of a scale-range editing tree built over map table-of-contents items. A node is
 * a layer, a group layer or a label class, and it holds a minimum and maximum scale, the kind of
 * each bound, and a display position for each bound in the base of the shared IScaleRange.
 * Children are created lazily from sub-items or label classes, and each element handles its
 * parent's and the global range's events, so an edit moves downward: a stored-scale change is
 * re-raised to subscribed children, and unspecified bounds follow the parent's or the global
 * display bound. Setting either a scale or its display position keeps the pair in step through the
 * global range's converter. Initialize records the current real bounds as a baseline, Changes
 * compares against it, and Save writes the differences through XtMapScaleManagerTool, recurses
 * into changed children and moves the baseline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager
{
    public sealed partial class TocElement : XtBaseVM, IDisposable
    {
        #region Fields

        /// <summary>
        /// SetMinimumScale and SetMaximumScale raise these, and they are raised again when the
        /// parent's matching event fires, so one edit is passed on from element to element down the
        /// tree.
        /// </summary>
        public event EventHandler MinimumScaleChanged;
        public event EventHandler MaximumScaleChanged;
        /// <summary>
        /// Raised when a display position changes; a child's handler fits its own unspecified bound
        /// to the element that raised the event.
        /// </summary>
        public event EventHandler DisplayMinimumScaleChanged;
        public event EventHandler DisplayMaximumScaleChanged;

        private bool _disposed;
        private ICollectionView _children;
        private readonly IXtTocItem _tocItem;
        private readonly string _labelClassName;

        private double _minimumScale;
        /// <summary>
        /// Real minimum recorded at the last Initialize or Save; Changes and Save compare
        /// GetRealMinimumScale against it.
        /// </summary>
        private double _minimumScaleSaved;
        /// <summary>
        /// Position of the minimum in the global range's display base. When the minimum is
        /// unspecified this holds a fitted or global value instead of a converted _minimumScale.
        /// </summary>
        private double _displayMinimumScale;

        private ScaleRangeBoundKind _minimumScaleKind;

        private double _maximumScale;
        private double _maximumScaleSaved;
        private double _displayMaximumScale;

        private ScaleRangeBoundKind _maximumScaleKind;

        /// <summary>
        /// Shared range that converts between scale values and display positions, and is notified
        /// of every stored-scale change made through SetMinimumScale or SetMaximumScale.
        /// </summary>
        private IScaleRange _globalScaleRange;

        private bool _isExpanded;
        private bool _isHighlighed;
        private ScaleRangeBoundKind _maximumScaleDefaultKind;
        private ScaleRangeBoundKind _minimumScaleDefaultKind;

        /// <summary>
        /// Only ever set to true in this class; while set, an opened bound reads one unit outward
        /// in GetRealMinimumScale or GetRealMaximumScale.
        /// </summary>
        private bool _applyMinimumScaleOffset;
        private bool _applyMaximumScaleOffset;

        /// <summary>
        /// Set while SetMinimumScaleKind or SetMaximumScaleKind runs, so the scale write they
        /// trigger does not reassign the kind through SetMinimumScale or SetMaximumScale.
        /// </summary>
        private bool _preventMaximumScaleKindChanging;
        private bool _preventMinimumScaleKindChanging;

        /// <summary>
        /// Read once when the type initializes; every statistics counter in this class is filed
        /// under this name.
        /// </summary>
        private static readonly string StatisticsName = Core.Utilities.XtSingleton<XtMapScaleManagerTool>.Instance.Name;
        #endregion

        /// <summary>
        /// Builds an element for a layer or group item. Scales are copied from the item only when
        /// it is an IXtLayer; other items get no scales here.
        /// </summary>
        public TocElement(IXtTocItem tocItem, IScaleRange globalScaleRange, TocElement parentTocElement)
            : this(globalScaleRange, parentTocElement)
        {
            if (tocItem == null)
                throw new ArgumentNullException("tocItem");

            _tocItem = tocItem;

            var tocLayer = tocItem as IXtLayer;
            // SetScales goes through the public setters, so display positions, kinds and
            // GlobalScaleRange notifications are produced just as for a user edit;
            // GlobalScaleRange must already be set whenever a value differs from the current one.
            if (tocLayer != null)
                SetScales(tocLayer.MaximumScale, tocLayer.MinimumScale);
        }

        /// <summary>
        /// Builds a label-class element. It holds its owning layer's item in _tocItem and is told
        /// apart only by the non-empty label class name, which IsLabelClass, Type and Save depend
        /// on.
        /// </summary>
        public TocElement(XtMapScaleManagerTool.LabelClass labelClass, IXtTocItem tocItem, IScaleRange globalScaleRange, TocElement parentTocElement)
            : this(globalScaleRange, parentTocElement)
        {
            if (labelClass == null)
                throw new ArgumentNullException("labelClass");

            if (tocItem == null)
                throw new ArgumentNullException("tocItem");

            _labelClassName = labelClass.Name;
            _tocItem = tocItem;

            SetScales(labelClass.MaximumScale, labelClass.MinimumScale);
        }

        #region properties

        public bool HasMaximumScaleWarning
        {
            // True when some ancestor's maximum lies beyond this element's, when the range falls
            // outside its ancestors' offending bounds, or when both bounds coincide; the last two
            // checks also drive the minimum warning, so a crossed or zero range flags both bounds.
            get { return OutOfParentMaximumScaleValues.Any() || IsCompletelyOutOfParentScales || IsRangeZero; }
        }

        public bool HasMinimumScaleWarning
        {
            get { return OutOfParentMinimumScaleValues.Any() || IsCompletelyOutOfParentScales || IsRangeZero; }

        }

        public TocElement Parent { get; }

        /// <summary>
        /// Walks up the parents on each read: an element with no parent is level 0, its children
        /// are level 1, and so on.
        /// </summary>
        public int Level
        {
            get
            {
                var parent = Parent;
                return (parent == null ? -1 : parent.Level) + 1;
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value == _isExpanded)
                    return;
                OnPropertyChanging("IsExpanded");
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public bool IsHighlighted
        {
            get { return _isHighlighed; }
            set
            {
                if (value == _isHighlighed)
                    return;
                OnPropertyChanging("IsHighlighted");
                _isHighlighed = value;
                OnPropertyChanged("IsHighlighted");
            }
        }

        /// <summary>
        /// Reading this builds and caches the children on first use.
        /// </summary>
        public bool IsExpandable { get { return SourceChildren.Any(); } }

        /// <summary>
        /// Lazy sequence that is recomputed on every enumeration. It yields one ScaleChange per
        /// bound whose real value differs from the saved baseline, then a TocElementChange for each
        /// direct child that has changes at any depth. Example: saved minimum 5000, edited to
        /// 10000, gives ScaleChange(5000, 10000, Minimum).
        /// </summary>
        public IEnumerable<IMapScaleManagerChange> Changes
        {
            get
            {
                var realMin = GetRealMinimumScale();
                if (!XtMapScaleManagerTool.IsScaleEqual(_minimumScaleSaved, realMin))
                    yield return new ScaleChange(_minimumScaleSaved, realMin, ScaleRangeBound.Minimum);

                var realMax = GetRealMaximumScale();
                if (!XtMapScaleManagerTool.IsScaleEqual(_maximumScaleSaved, realMax))
                    yield return new ScaleChange(_maximumScaleSaved, realMax, ScaleRangeBound.Maximum);

                foreach (var child in SourceChildren.Where(c => c.Changes.Any()))
                    yield return new TocElementChange(child);
            }
        }

        public IScaleRange GlobalScaleRange
        {
            get { return _globalScaleRange; }
            // Handlers are detached from the old range before the swap, so the element never
            // listens to two ranges; assigning the same instance does nothing.
            private set
            {
                if (value == _globalScaleRange)
                    return;
                UnsubscribeFromGlobalScaleRangeEvents();
                _globalScaleRange = value;
                SubscribeToGlobalScaleRangeEvents();
            }
        }

        public ICommand SetMaximumScaleKindCommand { get; }

        public ICommand SetMinimumScaleKindCommand { get; }

        /// <summary>
        /// LabelClass is tested first because a label class holds its layer's item; any item that
        /// is not an XtGroupLayer is reported as a feature layer.
        /// </summary>
        public TocElementType Type
        {
            get
            {
                if (IsLabelClass)
                    return TocElementType.LabelClass;
                return _tocItem is XtGroupLayer ? TocElementType.GroupLayer : TocElementType.FeatureLayer;
            }
        }

        public string DisplayName
        {
            get { return IsLabelClass ? _labelClassName : (_tocItem == null ? null : _tocItem.Name); }
        }

        /// <summary>
        /// Label classes return null here even though _tocItem holds their layer; DisplayName
        /// carries their identity.
        /// </summary>
        public IXtTocItem TocItem
        {
            get { return IsLabelClass ? null : _tocItem; }
        }

        public bool ShowIcon
        {
            get { return true; }
        }

        /// <summary>
        /// Built once and cached; later reads return the same view, so later changes to the
        /// underlying items are not picked up.
        /// </summary>
        public ICollectionView Children
        {
            get
            {
                if (_children == null)
                {
                    // Label classes are leaves. An item with sub-items yields an element for each
                    // sub-item that passes FilterTocItem; an item without sub-items yields its
                    // label classes, each bound to this item. ToList makes each child element get
                    // created exactly once.
                    var children = (IsLabelClass
                        ? Enumerable.Empty<TocElement>()
                        : _tocItem.HasSubItems
                            ? _tocItem.SubItems.Where(y => FilterTocItem(y)).Select(x => new TocElement(x, GlobalScaleRange, this))
                            : XtMapScaleManagerTool.GetLabelClasses(_tocItem).Select(x => new TocElement(x, _tocItem, GlobalScaleRange, this)));
                    _children = CollectionViewSource.GetDefaultView(children.ToList());
                }

                return _children;
            }
        }

        /// <summary>
        /// Never null: a missing view or source collection gives an empty sequence. Reading it
        /// builds Children if needed.
        /// </summary>
        public IEnumerable<TocElement> SourceChildren
        {
            get
            {
                var children = Children;
                return (children == null
                    ? null
                    : children.SourceCollection.OfType<TocElement>()) ?? Enumerable.Empty<TocElement>();
            }
        }

        public double DisplayMinimumScale
        {
            get { return _displayMinimumScale; }
            // Sets the display position first, then derives the stored scale from it. A value
            // within 1e-08 of the global display minimum clears the bound (MinimumScale becomes 0)
            // and counts a mouse-clear statistic if a bound had been set; any other value is
            // converted back into a scale.
            set
            {
                SetDisplayMinimumScale(value);

                var isGlobalBound = Math.Abs(value - GlobalScaleRange.DisplayMinimumScale) < 1e-08;

                if (isGlobalBound &&
                    XtMapScaleManagerTool.IsScaleSpecified(MinimumScale))
                    global::IxdaVan.StatisticsRegistry.IncrementValue(StatisticsName, Statistics.StatisticsPropertyType.MinBoundClearWithMouse, 1);

                MinimumScale = isGlobalBound
                    ? 0d
                    : GlobalScaleRange.Scale.ConvertFromScaleBase(value);
            }
        }

        public double MinimumScale
        {
            get { return _minimumScale; }
            // Stores the value, recomputes the display position from it (or takes the global
            // display minimum when the bound is unspecified), then refits to the parent in case
            // the bound was cleared. The first test is exact, while SetMinimumScale uses a
            // tolerance, so a value within that tolerance still refreshes the display.
            set
            {
                if (value == _minimumScale)
                    return;

                SetMinimumScale(value);

                SetDisplayMinimumScale(XtMapScaleManagerTool.IsScaleSpecified(_minimumScale)
                    ? GlobalScaleRange.Scale.ConvertToScaleBase(_minimumScale)
                    : GlobalScaleRange.DisplayMinimumScale);

                FitUnspecifiedMinimumScaleToParent();
            }
        }

        public ScaleRangeBoundKind MinimumScaleKind
        {
            get { return _minimumScaleKind; }
            set
            {
                SetMinimumScaleKind(value);
            }
        }

        /// <summary>
        /// When the minimum is currently specified, changing the default kind also switches the
        /// current kind; an unspecified minimum keeps the Unspecified kind.
        /// </summary>
        public ScaleRangeBoundKind MinimumScaleDefaultKind
        {
            get { return _minimumScaleDefaultKind; }
            set
            {
                if (_minimumScaleDefaultKind == value)
                    return;
                OnPropertyChanging("MinimumScaleDefaultKind");
                _minimumScaleDefaultKind = value;
                OnPropertyChanging("MinimumScaleDefaultKind");

                if (XtMapScaleManagerTool.IsScaleSpecified(MinimumScale))
                    MinimumScaleKind = _minimumScaleDefaultKind;
            }
        }

        public double DisplayMaximumScale
        {
            get { return _displayMaximumScale; }
            // Mirrors DisplayMinimumScale: a value within 1e-08 of the global display maximum
            // clears MaximumScale to 0, and any other value is converted into a scale.
            set
            {
                SetDisplayMaximumScale(value);

                var isGlobalBound = Math.Abs(value - GlobalScaleRange.DisplayMaximumScale) < 1e-08;

                if (isGlobalBound &&
                    XtMapScaleManagerTool.IsScaleSpecified(MaximumScale))
                    global::IxdaVan.StatisticsRegistry.IncrementValue(StatisticsName, Statistics.StatisticsPropertyType.MaxBoundClearWithMouse, 1);

                MaximumScale = isGlobalBound
                    ? 0d
                    : GlobalScaleRange.Scale.ConvertFromScaleBase(value);
            }
        }

        public double MaximumScale
        {
            get { return _maximumScale; }
            // Mirrors MinimumScale: store, recompute the display position, then fit an unspecified
            // maximum to the parent.
            set
            {
                if (value == _maximumScale)
                    return;

                SetMaximumScale(value);

                SetDisplayMaximumScale(XtMapScaleManagerTool.IsScaleSpecified(_maximumScale)
                    ? GlobalScaleRange.Scale.ConvertToScaleBase(_maximumScale)
                    : GlobalScaleRange.DisplayMaximumScale);

                FitUnspecifiedMaximumScaleToParent();
            }
        }

        public ScaleRangeBoundKind MaximumScaleKind
        {
            get { return _maximumScaleKind; }
            set
            {
                SetMaximumScaleKind(value);
            }
        }

        /// <summary>
        /// When the maximum is currently specified, changing the default kind also switches the
        /// current kind.
        /// </summary>
        public ScaleRangeBoundKind MaximumScaleDefaultKind
        {
            get { return _maximumScaleDefaultKind; }
            set
            {
                if (_maximumScaleDefaultKind == value)
                    return;
                OnPropertyChanging("MaximumScaleDefaultKind");
                _maximumScaleDefaultKind = value;
                OnPropertyChanging("MaximumScaleDefaultKind");

                if (XtMapScaleManagerTool.IsScaleSpecified(MaximumScale))
                    MaximumScaleKind = _maximumScaleDefaultKind;
            }
        }

        /// <summary>
        /// Depends only on the stored label class name being non-empty.
        /// </summary>
        public bool IsLabelClass
        {
            get { return !string.IsNullOrEmpty(_labelClassName); }
        }

        /// <summary>
        /// Decided by kinds, not values: true only when neither bound has a kind.
        /// </summary>
        public bool IsRangeUnspecified
        {
            get
            {
                return MinimumScaleKind == ScaleRangeBoundKind.Unspecified &&
                       MaximumScaleKind == ScaleRangeBoundKind.Unspecified;
            }
        }

        /// <summary>
        /// This element's specified bounds come first, then those of all descendants in depth-first
        /// order; each point carries its element and which bound it marks.
        /// </summary>
        public IEnumerable<SnappingPoint> SnappingPoints
        {
            get
            {
                return new TocElementBoundSnappingPoint[]
                {
                    new TocElementBoundSnappingPoint(MinimumScale, this, ScaleRangeBound.Minimum),
                    new TocElementBoundSnappingPoint(MaximumScale, this, ScaleRangeBound.Maximum)
                }
                .Where(sp => XtMapScaleManagerTool.IsScaleSpecified(sp.Value))
                .Concat(
                    SourceChildren
                        .SelectMany(c => c.SnappingPoints)
                );
            }
        }

        /// <summary>
        /// Yields the real maximum of each ancestor, nearest first, that this element's maximum
        /// falls short of.
        /// </summary>
        public IEnumerable<double> OutOfParentMaximumScaleValues
        {
            get
            {
                var maximumScale = GetRealMaximumScale();
                var minimumScale = GetRealMinimumScale();

                // Nothing is yielded when neither of this element's bounds is set, whatever the
                // ancestors hold.
                if (!XtMapScaleManagerTool.IsScaleSpecified(maximumScale) && !XtMapScaleManagerTool.IsScaleSpecified(minimumScale))
                    yield break;

                var parent = Parent;

                while (parent != null)
                {
                    var parentMaximumScale = parent.GetRealMaximumScale();

                    // An ancestor is skipped when it has no maximum, when this maximum is
                    // specified and at least the ancestor's, or, with this maximum unspecified,
                    // when this display maximum is not below the ancestor's (within 1e-08).
                    // Example: own maximum 1000 and parent maximum 5000 gives 1000 < 5000, so 5000
                    // is yielded.
                    if (!XtMapScaleManagerTool.IsScaleSpecified(parentMaximumScale) ||
                        (XtMapScaleManagerTool.IsScaleSpecified(maximumScale) && XtMapScaleManagerTool.IsScaleEqualOrGreater(maximumScale, parentMaximumScale)) ||
                        (!XtMapScaleManagerTool.IsScaleSpecified(maximumScale) && IsDisplayScaleGreaterOrEqual(DisplayMaximumScale, parent.DisplayMaximumScale)))
                    {
                        parent = parent.Parent;
                        continue;
                    }

                    yield return parentMaximumScale;

                    parent = parent.Parent;
                }
            }
        }

        /// <summary>
        /// Mirror of OutOfParentMaximumScaleValues for minimums: an ancestor minimum is yielded
        /// when this minimum exceeds it. Example: own minimum 200000 and parent minimum 100000
        /// gives 100000.
        /// </summary>
        public IEnumerable<double> OutOfParentMinimumScaleValues
        {
            get
            {
                var maximumScale = GetRealMaximumScale();
                var minimumScale = GetRealMinimumScale();

                if (!XtMapScaleManagerTool.IsScaleSpecified(maximumScale) && !XtMapScaleManagerTool.IsScaleSpecified(minimumScale))
                    yield break;

                var parent = Parent;

                while (parent != null)
                {
                    var parentMinimumScale = parent.GetRealMinimumScale();

                    if (!XtMapScaleManagerTool.IsScaleSpecified(parentMinimumScale) ||
                        (XtMapScaleManagerTool.IsScaleSpecified(minimumScale) && XtMapScaleManagerTool.IsScaleEqualOrLess(minimumScale, parentMinimumScale)) ||
                        (!XtMapScaleManagerTool.IsScaleSpecified(minimumScale) && IsDisplayScaleLessOrEqual(DisplayMinimumScale, parent.DisplayMinimumScale)))
                    {
                        parent = parent.Parent;
                        continue;
                    }

                    yield return parentMinimumScale;

                    parent = parent.Parent;
                }
            }
        }

        public bool IsCompletelyOutOfParentScales
        {
            get
            {
                // DefaultIfEmpty supplies 0 when no ancestor bound is offending, so 0 stands for
                // none; otherwise the smallest offending minimum and the largest offending maximum
                // are used.
                var parentMinimumScale = (OutOfParentMinimumScaleValues ?? Enumerable.Empty<double>()).DefaultIfEmpty().Min();
                var parentMaximumScale = (OutOfParentMaximumScaleValues ?? Enumerable.Empty<double>()).DefaultIfEmpty().Max();
                var maximumScale = GetRealMaximumScale();
                var minimumScale = GetRealMinimumScale();

                // Zero checks exclude missing values. Example: largest offending ancestor maximum
                // 5000 and own minimum 2000 gives 2000 < 5000, so the range is out.
                var isMinimumBelowParentMaximum = parentMaximumScale != 0 && minimumScale != 0 && minimumScale < parentMaximumScale;
                var isMaximumAboveParentMinimum = parentMinimumScale != 0 && maximumScale != 0 && maximumScale > parentMinimumScale;
                // Ancestors' offending bounds cross when the maximum exceeds the minimum, for
                // example a maximum of 50000 against a minimum of 20000.
                var areParentBoundsCrossed = parentMaximumScale != 0 && parentMinimumScale != 0 && parentMaximumScale > parentMinimumScale;

                // Non-short-circuit | evaluates all three flags; the result is the same as with
                // ||.
                return isMinimumBelowParentMaximum | isMaximumAboveParentMinimum | areParentBoundsCrossed;
            }
        }

        /// <summary>
        /// A zero on either side means no bound, so there is no zero range; otherwise the bounds
        /// count as equal within 1e-05.
        /// </summary>
        public bool IsRangeZero
        {
            get
            {
                var realMin = GetRealMinimumScale();
                if (realMin == 0)
                    return false;

                var realMax = GetRealMaximumScale();
                if (realMax == 0)
                    return false;

                return Math.Abs(realMin - realMax) < 1e-05;
            }
        }

        public double RangeWidth
        {
            // An open side makes the width Double.MaxValue; otherwise it is the absolute
            // difference of the real bounds, for example 10000 and 1000 give 9000.
            get
            {
                var realMin = GetRealMinimumScale();
                if (!XtMapScaleManagerTool.IsScaleSpecified(realMin))
                    return Double.MaxValue;

                var realMax = GetRealMaximumScale();
                if (!XtMapScaleManagerTool.IsScaleSpecified(realMax))
                    return Double.MaxValue;

                return Math.Abs(realMin - realMax);
            }
        }

        /// <summary>
        /// Counts the opened bounds, giving 0, 1 or 2, which matches the one-unit outward offsets
        /// the real-scale getters can apply to opened bounds.
        /// </summary>
        public double MinimumRangeWidth
        {
            get
            {
                double width = 0;

                switch (MinimumScaleKind)
                {
                    case ScaleRangeBoundKind.SpecifiedOpened:
                        width ++;
                        break;
                }

                switch (MaximumScaleKind)
                {
                    case ScaleRangeBoundKind.SpecifiedOpened:
                        width ++;
                        break;
                }

                return width;
            }
        }

        /// <summary>
        /// When false, every FitUnspecified*ToParent call returns at once, so parent display events
        /// have no effect.
        /// </summary>
        public bool FitUnspecifiedScalesToParentEnabled { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Called after a kind is chosen through a command; from then on an opened bound reads one
        /// unit outward.
        /// </summary>
        public void TurnMinimumScaleOffsetOn()
        {
            _applyMinimumScaleOffset = true;
        }

        public void TurnMaximumScaleOffsetOn()
        {
            _applyMaximumScaleOffset = true;
        }

        /// <summary>
        /// Sets the baseline used by Changes and Save; it must run after the bounds are loaded, or
        /// loaded non-zero scales would be reported as changes.
        /// </summary>
        public void Initialize()
        {
            _maximumScaleSaved = GetRealMaximumScale();
            _minimumScaleSaved = GetRealMinimumScale();
        }

        /// <summary>
        /// Pre-order list of all descendants, not including tocElement itself; it builds every
        /// descendant's children along the way.
        /// </summary>
        public static IEnumerable<TocElement> FlattenChildren(TocElement tocElement)
        {
            return tocElement.SourceChildren.SelectMany(e =>
                new[] { e }.Concat(FlattenChildren(e))
            );
        }

        /// <summary>
        /// Highlighted when scale lies between realMax and realMin inclusive, with an unspecified
        /// side counting as open. Example: realMax 1000, realMin 50000 and scale 10000 gives true;
        /// scale 500 gives false.
        /// </summary>
        public void UpdateHighlightingByScale(double scale)
        {
            var realMin = GetRealMinimumScale();
            var realMax = GetRealMaximumScale();

            IsHighlighted = (XtMapScaleManagerTool.IsScaleEqualOrLess(realMax, scale) || !XtMapScaleManagerTool.IsScaleSpecified(realMax))
                            && (XtMapScaleManagerTool.IsScaleEqualOrGreater(realMin, scale) || !XtMapScaleManagerTool.IsScaleSpecified(realMin));
        }

        /// <summary>
        /// Example: an opened minimum of 10000 with the offset on reads 9999; other kinds, or no
        /// offset, return the stored value.
        /// </summary>
        public double GetRealMinimumScale()
        {
            var scale = MinimumScale;
            if (MinimumScaleKind == ScaleRangeBoundKind.SpecifiedOpened && _applyMinimumScaleOffset)
                scale--;

            return scale;
        }

        /// <summary>
        /// Example: an opened maximum of 1000 with the offset on reads 1001.
        /// </summary>
        public double GetRealMaximumScale()
        {
            var scale = MaximumScale;
            if (MaximumScaleKind == ScaleRangeBoundKind.SpecifiedOpened && _applyMaximumScaleOffset)
                scale++;

            return scale;
        }

        /// <summary>
        /// Raises with this element as sender, whatever is passed, so a child's handler sees its
        /// direct parent; the same holds for the three raisers below.
        /// </summary>
        private void OnMinimumScaleChanged(TocElement sender)
        {
            if (MinimumScaleChanged == null)
                return;

            MinimumScaleChanged(this, EventArgs.Empty);
        }

        private void OnMaximumScaleChanged(TocElement sender)
        {
            if (MaximumScaleChanged == null)
                return;

            MaximumScaleChanged(this, EventArgs.Empty);
        }

        private void OnDisplayMinimumScaleChanged(TocElement sender)
        {
            if (DisplayMinimumScaleChanged == null)
                return;

            DisplayMinimumScaleChanged(this, EventArgs.Empty);
        }

        private void OnDisplayMaximumScaleChanged(TocElement sender)
        {
            if (DisplayMaximumScaleChanged == null)
                return;

            DisplayMaximumScaleChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Real bounds are captured before any write, so the baseline moves to exactly the values
        /// written. Returns true when this element or any descendant wrote a scale.
        /// </summary>
        public bool Save()
        {
            var realMin = GetRealMinimumScale();
            var realMax = GetRealMaximumScale();

            bool returnValue = false;

            // The statistics count each element at most once per save, by its type, even when both
            // of its bounds changed.
            var hasChanges = Changes.Any();

            if (hasChanges)
            {
                if (IsLabelClass)
                    global::IxdaVan.StatisticsRegistry.IncrementValue(StatisticsName, Statistics.StatisticsPropertyType.SavedLabelClasses, 1);
                else
                    if (TocItem is XtGroupLayer)
                        global::IxdaVan.StatisticsRegistry.IncrementValue(StatisticsName, Statistics.StatisticsPropertyType.SavedGroupLayers, 1);
                    else
                        global::IxdaVan.StatisticsRegistry.IncrementValue(StatisticsName, Statistics.StatisticsPropertyType.SavedLayers, 1);
            }

            // Changes is lazy and is enumerated again here; it gives the same items as long as
            // nothing changes in between.
            foreach (var change in Changes)
            {
                var scaleChange = change as ScaleChange;
                if (scaleChange != null)
                {
                    returnValue = true;

                    var bound = scaleChange.Bound;
                    if (bound == ScaleRangeBound.Minimum)
                    {
                        // Label classes write through the overload taking the label class name,
                        // because their _tocItem is the owning layer.
                        if (IsLabelClass)
                            XtMapScaleManagerTool.SetMinimumScale(_tocItem, _labelClassName, realMin);
                        else
                            XtMapScaleManagerTool.SetMinimumScale(_tocItem, realMin);
                    }
                    else
                    {
                        if (IsLabelClass)
                            XtMapScaleManagerTool.SetMaximumScale(_tocItem, _labelClassName, realMax);
                        else
                            XtMapScaleManagerTool.SetMaximumScale(_tocItem, realMax);
                    }

                    XtMapScaleManagerTool.RefreshTocItem(TocItem);
                }

                var tocElementChange = change as TocElementChange;
                if (tocElementChange != null)
                    returnValue |= tocElementChange.TocElement.Save();
            }

            // The baseline moves even when nothing was written, so later Changes are measured from
            // this point.
            _minimumScaleSaved = realMin;
            _maximumScaleSaved = realMax;

            return returnValue;
        }

        /// <summary>
        /// Hooks the parent's four events; Dispose undoes this through
        /// UnsubscribeFromParentTocElementEvents.
        /// </summary>
        private void SubscribeToParentTocElementEvents()
        {
            var parent = Parent;
            if (parent == null)
                return;

            Parent.MinimumScaleChanged += OnParentTocElementMinimumScaleChanged;
            Parent.DisplayMinimumScaleChanged += OnParentDisplayMinimumScaleChanged;
            Parent.MaximumScaleChanged += OnParentTocElementMaximumScaleChanged;
            Parent.DisplayMaximumScaleChanged += OnParentDisplayMaximumScaleChanged;
        }

        private void UnsubscribeFromParentTocElementEvents()
        {
            var parent = Parent;
            if (parent == null)
                return;

            Parent.MinimumScaleChanged -= OnParentTocElementMinimumScaleChanged;
            Parent.DisplayMinimumScaleChanged -= OnParentDisplayMinimumScaleChanged;
            Parent.MaximumScaleChanged -= OnParentTocElementMaximumScaleChanged;
            Parent.DisplayMaximumScaleChanged -= OnParentDisplayMaximumScaleChanged;
        }

        private void OnParentTocElementMaximumScaleChanged(object sender, EventArgs e)
        {
            // The parent's stored maximum moved, so this element's warnings may change; re-raising
            // MaximumScaleChanged passes the notice on to this element's own subscribed children.
            NotifyOutOfParentScalesChanged();
            OnMaximumScaleChanged(sender as TocElement);
        }

        private void OnParentTocElementMinimumScaleChanged(object sender, EventArgs e)
        {
            // Same cascade as the maximum handler, for the parent's minimum.
            NotifyOutOfParentScalesChanged();
            OnMinimumScaleChanged(sender as TocElement);
        }

        /// <summary>
        /// Acts only when fitting is enabled, a reference element exists (the one given, else the
        /// parent), and this maximum is unspecified. The display maximum becomes the smaller of the
        /// reference's display maximum and this display minimum: reference 0.7 with own display
        /// minimum 0.5 gives 0.5, and reference 0.3 gives 0.3.
        /// </summary>
        public void FitUnspecifiedMaximumScaleToParent(TocElement tocElement = null)
        {
            if (!FitUnspecifiedScalesToParentEnabled)
                return;

            if (tocElement == null)
                tocElement = Parent;

            if (tocElement == null)
                return;

            if (XtMapScaleManagerTool.IsScaleSpecified(MaximumScale))
                return;

            var parentCeiling = tocElement.DisplayMaximumScale;
            SetDisplayMaximumScale(parentCeiling > DisplayMinimumScale ? DisplayMinimumScale : parentCeiling);
            NotifyOutOfParentScalesChanged();
        }

        /// <summary>
        /// Mirror for the minimum: the display minimum becomes the larger of the reference's
        /// display minimum and this display maximum. Example: reference 0.2 with own display
        /// maximum 0.4 gives 0.4.
        /// </summary>
        public void FitUnspecifiedMinimumScaleToParent(TocElement tocElement = null)
        {
            if (!FitUnspecifiedScalesToParentEnabled)
                return;

            if (tocElement == null)
                tocElement = Parent;

            if (tocElement == null)
                return;

            if (XtMapScaleManagerTool.IsScaleSpecified(MinimumScale))
                return;

            var parentFloor = tocElement.DisplayMinimumScale;

            SetDisplayMinimumScale(parentFloor < DisplayMaximumScale ? DisplayMaximumScale : parentFloor);
            NotifyOutOfParentScalesChanged();
        }

        public void FitUnspecifiedScalesToParent(TocElement tocElement = null)
        {
            FitUnspecifiedMaximumScaleToParent(tocElement);
            FitUnspecifiedMinimumScaleToParent(tocElement);
        }

        /// <summary>
        /// Each child is fitted before its own children, so grandchildren fit against the value
        /// just updated.
        /// </summary>
        public void FitUnspecifiedChildScales()
        {
            foreach (var child in SourceChildren)
            {
                child.FitUnspecifiedScalesToParent();
                child.FitUnspecifiedChildScales();
            }
        }

        private void OnParentDisplayMaximumScaleChanged(object sender, EventArgs e)
        {
            // sender is the element that raised DisplayMaximumScaleChanged, normally the parent;
            // its value is used for fitting.
            FitUnspecifiedMaximumScaleToParent(sender as TocElement);
        }

        private void OnParentDisplayMinimumScaleChanged(object sender, EventArgs e)
        {
            FitUnspecifiedMinimumScaleToParent(sender as TocElement);
        }

        private void SubscribeToGlobalScaleRangeEvents()
        {
            if (GlobalScaleRange == null)
                return;

            GlobalScaleRange.ScaleChanged += OnGlobalScaleChanged;
            GlobalScaleRange.MinimumScaleChanged += OnGlobalMinimumScaleChanged;
            GlobalScaleRange.MaximumScaleChanged += OnGlobalMaximumScaleChanged;
        }

        private void UnsubscribeFromGlobalScaleRangeEvents()
        {
            if (GlobalScaleRange == null)
                return;

            GlobalScaleRange.ScaleChanged -= OnGlobalScaleChanged;
            GlobalScaleRange.MinimumScaleChanged -= OnGlobalMinimumScaleChanged;
            GlobalScaleRange.MaximumScaleChanged -= OnGlobalMaximumScaleChanged;
        }

        private void OnGlobalMaximumScaleChanged(object sender, EventArgs e)
        {
            // An unspecified maximum tracks the global display maximum; a specified one keeps its
            // converted position.
            if (!XtMapScaleManagerTool.IsScaleSpecified(MaximumScale))
                SetDisplayMaximumScale(GlobalScaleRange.DisplayMaximumScale);
        }

        private void OnGlobalMinimumScaleChanged(object sender, EventArgs e)
        {
            if (!XtMapScaleManagerTool.IsScaleSpecified(MinimumScale))
                SetDisplayMinimumScale(GlobalScaleRange.DisplayMinimumScale);
        }

        /// <summary>
        /// The scale conversion changed, so both display positions are recomputed from the stored
        /// scales, with the global display bounds used for unspecified ones.
        /// </summary>
        private void OnGlobalScaleChanged(object sender, EventArgs e)
        {
            SetDisplayMinimumScale(XtMapScaleManagerTool.IsScaleSpecified(MinimumScale)
                    ? GlobalScaleRange.Scale.ConvertToScaleBase(MinimumScale)
                    : GlobalScaleRange.DisplayMinimumScale);

            SetDisplayMaximumScale(XtMapScaleManagerTool.IsScaleSpecified(MaximumScale)
                    ? GlobalScaleRange.Scale.ConvertToScaleBase(MaximumScale)
                    : GlobalScaleRange.DisplayMaximumScale);

            NotifyOutOfParentScalesChanged();
        }

        /// <summary>
        /// Maximum is set before minimum; each setter fits its own bound to the parent against the
        /// other display bound as it stands at that moment.
        /// </summary>
        private void SetScales(double maximumScale, double minimumScale)
        {
            MaximumScale = maximumScale;
            MinimumScale = minimumScale;
        }

        public void SetMinimumScale(double value)
        {
            // Tolerant comparison: a value that IsScaleEqual treats as unchanged raises nothing.
            if (XtMapScaleManagerTool.IsScaleEqual(value, _minimumScale))
                return;

            var oldValue = _minimumScale;

            OnPropertyChanging("MinimumScale");
            _minimumScale = value;
            OnPropertyChanged("MinimumScale", "IsExpandable", "HasMinimumScaleWarning", "HasMaximumScaleWarning");

            // Unless a kind change is in progress, a bound going from unset to set takes the
            // default kind and a cleared bound becomes Unspecified; a change from one set value to
            // another keeps the kind.
            if (!_preventMinimumScaleKindChanging)
                if (XtMapScaleManagerTool.IsScaleSpecified(_minimumScale))
                {
                    if (!XtMapScaleManagerTool.IsScaleSpecified(oldValue))
                        MinimumScaleKind = MinimumScaleDefaultKind;
                }
                else
                    MinimumScaleKind = ScaleRangeBoundKind.Unspecified;

            NotifyOutOfParentScalesChanged();

            // The event lets children refresh their warnings and pass it on; the global range is
            // told afterwards.
            OnMinimumScaleChanged(this);

            GlobalScaleRange.OnTocElementMinimumScaleChanged(this);
        }

        public void SetMaximumScale(double value)
        {
            // Mirrors SetMinimumScale for the maximum bound, including the kind rules and the
            // notice to the global range.
            if (XtMapScaleManagerTool.IsScaleEqual(value, _maximumScale))
                return;

            var oldValue = _maximumScale;

            OnPropertyChanging("MaximumScale");
            _maximumScale = value;
            OnPropertyChanged("MaximumScale", "IsExpandable", "HasMinimumScaleWarning", "HasMaximumScaleWarning");

            if (!_preventMaximumScaleKindChanging)
                if (XtMapScaleManagerTool.IsScaleSpecified(_maximumScale))
                {
                    if (!XtMapScaleManagerTool.IsScaleSpecified(oldValue))
                        MaximumScaleKind = MaximumScaleDefaultKind;
                }
                else
                    MaximumScaleKind = ScaleRangeBoundKind.Unspecified;

            NotifyOutOfParentScalesChanged();

            OnMaximumScaleChanged(this);

            GlobalScaleRange.OnTocElementMaximumScaleChanged(this);
        }

        public void SetDisplayMinimumScale(double value)
        {
            // Exact comparison; the event lets children fit their unspecified minimum to this
            // value.
            if (value == _displayMinimumScale)
                return;

            OnPropertyChanging("DisplayMinimumScale");
            _displayMinimumScale = value;
            OnPropertyChanged("DisplayMinimumScale");

            OnDisplayMinimumScaleChanged(this);
        }

        public void SetDisplayMaximumScale(double value)
        {
            // Exact comparison; the event lets children fit their unspecified maximum to this
            // value.
            if (value == _displayMaximumScale)
                return;

            OnPropertyChanging("DisplayMaximumScale");
            _displayMaximumScale = value;
            OnPropertyChanged("DisplayMaximumScale");

            OnDisplayMaximumScaleChanged(this);
        }

        public static bool FilterTocItem(IXtTocItem tocItem)
        {
            // Children uses this to filter the sub-items that get their own elements.
            return XtMapScaleManagerTool.IsTocItemAppropriate(tocItem);
        }

        public void NotifyOutOfParentScalesChanged()
        {
            // The warning properties are computed on read and hold no state, so raising these
            // notices is enough to refresh them.
            OnPropertyChanged(
                "OutOfParentMaximumScaleValues",
                "OutOfParentMinimumScaleValues",
                "IsCompletelyOutOfParentScales",
                "HasMaximumScaleWarning",
                "HasMinimumScaleWarning"
            );
        }

        private static bool IsDisplayScaleLessOrEqual(double scale, double reference)
        {
            // Treats values within 1e-08 as equal, so 0.5 and 0.500000000001 count as
            // less-or-equal both ways.
            return Math.Abs(scale - reference) < 1e-08 || scale < reference;
        }

        private static bool IsDisplayScaleGreaterOrEqual(double scale, double reference)
        {
            return Math.Abs(scale - reference) < 1e-08 || scale > reference;
        }

        private void SetMinimumScaleKind(ScaleRangeBoundKind kind, bool fromCommand = false)
        {
            if (kind == _minimumScaleKind)
                return;

            // Stops SetMinimumScale from reassigning the kind while this method writes
            // MinimumScale.
            _preventMinimumScaleKindChanging = true;

            var oldValue = _minimumScaleKind;
            OnPropertyChanging("MinimumScaleKind");
            _minimumScaleKind = kind;

            OnPropertyChanged(
                "MinimumScaleKind",
                "IsExpandable",
                "HasMinimumScaleWarning",
                "HasMaximumScaleWarning",
                "IsRangeUnspecified");

            // Unspecified clears the stored minimum. A kind set from code on a previously
            // unspecified bound adopts the scale at the current display position; a command leaves
            // the stored scale as it is.
            if (_minimumScaleKind == ScaleRangeBoundKind.Unspecified)
                MinimumScale = 0d;
            else
                if (!fromCommand && oldValue == ScaleRangeBoundKind.Unspecified)
                    MinimumScale = GlobalScaleRange.Scale.ConvertFromScaleBase(DisplayMinimumScale);

            NotifyOutOfParentScalesChanged();
            // Descendants' warnings depend on this bound, so all of them, not only direct
            // children, are notified, and then unspecified descendant bounds are refitted.
            foreach (var child in FlattenChildren(this))
                child.NotifyOutOfParentScalesChanged();

            FitUnspecifiedChildScales();

            _preventMinimumScaleKindChanging = false;
        }

        private void SetMaximumScaleKind(ScaleRangeBoundKind kind, bool fromCommand = false)
        {
            // Mirrors SetMinimumScaleKind for the maximum bound.
            if (kind == _maximumScaleKind)
                return;

            _preventMaximumScaleKindChanging = true;

            var oldValue = _maximumScaleKind;
            OnPropertyChanging("MaximumScaleKind");
            _maximumScaleKind = kind;

            OnPropertyChanged(
                "MaximumScaleKind",
                "IsExpandable",
                "HasMinimumScaleWarning",
                "HasMaximumScaleWarning",
                "IsRangeUnspecified");

            if (_maximumScaleKind == ScaleRangeBoundKind.Unspecified)
                MaximumScale = 0d;
            else
                if (!fromCommand && oldValue == ScaleRangeBoundKind.Unspecified)
                    MaximumScale = GlobalScaleRange.Scale.ConvertFromScaleBase(DisplayMaximumScale);

            NotifyOutOfParentScalesChanged();
            foreach (var child in FlattenChildren(this))
                child.NotifyOutOfParentScalesChanged();

            FitUnspecifiedChildScales();

            _preventMaximumScaleKindChanging = false;
        }

        private void ExecuteSetMaximumScaleKind(object parameter)
        {
            // The parameter must be a boxed ScaleRangeBoundKind, or the cast throws. The method
            // records a statistic, applies the kind without adopting the display position, then
            // turns the maximum offset on.
            var kind = (ScaleRangeBoundKind)parameter;

            global::IxdaVan.StatisticsRegistry.AppendValue(StatisticsName, Statistics.StatisticsPropertyType.SetMaxBoundKind, kind, 1);
            SetMaximumScaleKind(kind, true);
            TurnMaximumScaleOffsetOn();
        }

        private bool CanExecuteSetMaximumScaleKind(object parameter)
        {
            // Enabled only for a kind that differs from the current one.
            return MaximumScaleKind != (ScaleRangeBoundKind)parameter;
        }

        private void ExecuteSetMinimumScaleKind(object parameter)
        {
            // Same steps as ExecuteSetMaximumScaleKind, for the minimum bound.
            var kind = (ScaleRangeBoundKind)parameter;

            global::IxdaVan.StatisticsRegistry.AppendValue(StatisticsName, Statistics.StatisticsPropertyType.SetMinBoundKind, kind, 1);
            SetMinimumScaleKind(kind, true);
            TurnMinimumScaleOffsetOn();
        }

        private bool CanExecuteSetMinimumScaleKind(object parameter)
        {
            return MinimumScaleKind != (ScaleRangeBoundKind)parameter;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Detaches from the global range and the parent; children are not disposed here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Repeated calls return at once.
            if (_disposed)
                return;

            if (disposing)
            {
                UnsubscribeFromGlobalScaleRangeEvents();
                UnsubscribeFromParentTocElementEvents();
            }

            _disposed = true;
        }
        #endregion
    }
}
