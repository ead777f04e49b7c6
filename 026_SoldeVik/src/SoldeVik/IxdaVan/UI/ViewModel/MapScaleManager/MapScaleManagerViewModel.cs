/*
 * Implements the view model for a map scale manager: it tracks the focus map's current scale, a
 * global minimum/maximum scale window and many display and snapping options, and passes scale
 * changes on to a TocViewModel that owns the per-element scale ranges. Settings are loaded from
 * the XtMapScaleManagerTool singleton before anything else and written back by SaveSettings. The
 * current scale is stored twice, as a real value and as a display value in the base of the
 * selected IScale; the two setters convert between them. Each user-driven change records a
 * statistics value, and Save passes pending TOC changes on through TocVM.Save.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using Common;
    using Core;
    using Core.Utilities;
    using Properties;
    using Statistics;
    using Tools;
    using Tools.Customization;
    using Tools.Extensions;
    using Tools.MapScaleManager;
    using Tools.QueryManager;
    using Utilities;
    using StatisticsRegistry = global::IxdaVan.StatisticsRegistry;
    using ParameterStatistics = global::IxdaVan.ParameterStatistics;
    using HelpService = global::IxdaVan.HelpService;
    using ErrorCodeMap2 = global::IxdaVan.ErrorCodeMap2;


    /// <summary>
    /// Inside this view model, MaximumScale is numerically the smaller bound and MinimumScale the
    /// larger one: a current scale counts as out of range when it is below MaximumScale or above
    /// MinimumScale.
    /// </summary>
    public sealed
        class MapScaleManagerViewModel :
            XtBaseVM,
            IDisposable,
            INotifyPropertyChanged,
            IXtButtonListOptionalVM,
            IScaleRange
    {
        /// <summary>
        /// Static and shared by all instances; Scale looks up ScaleType here, so a ScaleType value
        /// without an entry makes Scale throw KeyNotFoundException.
        /// </summary>
        private static readonly
            Dictionary<ScaleType, IScale> Scales =
                new Dictionary<ScaleType, IScale>
                {
                    [ScaleType.Linear] = new LinearScale(),
                    [ScaleType.Logarithmic] = new LogarithmicScale(10.0)
                };

        /// <summary>
        /// Read once from the tool singleton's Name when the type is initialized, and used as the
        /// key for every statistics entry written by this class.
        /// </summary>
        private static readonly
            string StatisticsName =
                XtSingleton<XtMapScaleManagerTool>.Instance.Name;

        private bool _disposed;
        private readonly IXtMap _map;
        private double _maximumScale;
        private double _minimumScale;
        /// <summary>
        /// NaN marks "not read yet"; the constructor tests for NaN to detect that reading the map
        /// scale failed.
        /// </summary>
        private double _currentScale = Double.NaN;
        /// <summary>
        /// The current scale converted into the active scale's base, so it is stale whenever
        /// ScaleType changes until SetDisplayCurrentScale runs again.
        /// </summary>
        private double _displayCurrentScale;
        private bool _highlightVisibleElements;

        /// <summary>
        /// These field initializers are only defaults; LoadSettings overwrites them through the
        /// property setters at the start of the constructor.
        /// </summary>
        private
        SoldeVik.IxdaVan
        .Tools
        .MapScaleManager
        .ScaleType _scaleType =
            SoldeVik.IxdaVan
            .Tools
            .MapScaleManager
            .ScaleType
            .Logarithmic;

        private
        SoldeVik.IxdaVan
        .Tools
        .MapScaleManager
        .ScaleDirectionType _scaleDirection =
            SoldeVik.IxdaVan
            .Tools
            .MapScaleManager
            .ScaleDirectionType
            .MinimumToMaximum;

        private bool _showMapScales = true;
        private bool _showMapScalesLabels = true;
        /// <summary>
        /// Nullable so the UI can clear it; a null tolerance is stored and reported as 0.
        /// </summary>
        private double? _snappingTolerance = 5.0;
        private bool _snapToCurrentScale = true;
        private bool _snapToLayerOrLabelClassScales = true;
        private bool _snapToMapScales = true;

        private
        SoldeVik.IxdaVan
        .Tools
        .MapScaleManager
        .ScaleRangeBoundDefaultKind _scaleRangeBoundDefaultKind =
            SoldeVik.IxdaVan
            .Tools
            .MapScaleManager
            .ScaleRangeBoundDefaultKind
            .ClosedMaximumClosedMinimum;

        private bool _highlightCurrentGroup = true;
        private bool _showGroupBorder = true;
        private bool _showCurrentScale = true;
        private bool _moveChildRangesWithParent = true;


        public MapScaleManagerViewModel(IXtDocument document)
        {
            // Runs before _map and TocVM are assigned, which is why the ScaleType and
            // ScaleRangeBoundDefaultKind setters reach TocVM through ?. and ScaleType converts a
            // still-NaN current scale.
            LoadSettings();

            _map = document.FocusMap;
            TocVM = new TocViewModel(_map, this);
            ButtonListOptionsVM = new XtButtonListOptionsVM(this) {CanSendReport = false};

            // Any exception from reading MapScale is swallowed, leaving _currentScale NaN;
            // Math.Round rounds half to even, so 12344.5 becomes 12344.
            try
            { CurrentScale = Math.Round(_map.MapScale); }
            catch
            {
                // ignored
            }
            // These assignments go through the setters, so MaximumScaleChanged and
            // MinimumScaleChanged may already fire here if the values differ from 0.
            MaximumScale = XtMapScaleManagerTool.GetMaximumScale(_map);
            MinimumScale = XtMapScaleManagerTool.GetMinimumScale(_map);

            // Falls back to half the absolute difference between the bounds when the map scale is
            // unknown or outside the window; with bounds 1000 and 100000 that is 49500.
            if (Double.IsNaN(CurrentScale) || CurrentScale < MaximumScale || CurrentScale > MinimumScale)
                CurrentScale = Math.Abs(MaximumScale - MinimumScale) / 2;

            // Filled once from the map's scales; later changes to the map's scale list are not
            // picked up by this collection.
            MapScalesTicks = new DoubleCollection(XtMapScaleManagerTool.GetMapScales(_map));

            // Each of these three commands unboxes its parameter to the enum, so the parameter
            // must be a boxed value of exactly that enum type or Execute throws.
            SetScaleCommand =
                new RelayCommand(
                        p => ScaleType = (ScaleType) p);
            SetScaleDirectionCommand =
                new RelayCommand(
                        p => ScaleDirection = (ScaleDirectionType) p);
            SetScaleRangeBoundDefaultKindCommand =
                new RelayCommand(
                        p =>
                            ScaleRangeBoundDefaultKind =
                                (ScaleRangeBoundDefaultKind) p);

            // Records the save action, then Save records ApplyNewDefinition as well; the command
            // can execute only while TocVM reports at least one change.
            SaveCommand =
                new RelayCommand(
                        _ =>
                        {
                            StatisticsRegistry.IncrementValue(StatisticsName,
                                StatisticsPropertyType.ResultSave, 1);

                            Save();
                        },
                        _ => Changes.Any());

            FitGlobalBoundsToScaleRangesCommand =
                new RelayCommand(
                        _ => FitGlobalBoundsToScaleRanges(),
                        _ => CanFitGlobalBoundsToScaleRanges());
            ResetGlobalBoundsCommand =
                new RelayCommand(
                        _ => ResetGlobalBounds());

            // Raised unconditionally so listeners get one notification with the final values even
            // when the setters above found nothing changed.
            OnScaleChanged();
            OnMinimumScaleChanged();
            OnMaximumScaleChanged();

            // Comes last because initialization receives the loaded bound kind and runs after the
            // scales and commands are in place.
            TocVM.Initialize(ScaleRangeBoundDefaultKind);
        }

        public ICommand FitGlobalBoundsToScaleRangesCommand { get; }

        public ICommand ResetGlobalBoundsCommand { get; }

        public bool MoveChildRangesWithParent
        {
            get { return _moveChildRangesWithParent; }

            set
            {
                // All option setters here follow the same order: return on an equal value, record
                // the new value in statistics, raise PropertyChanging, assign, then raise
                // PropertyChanged.
                if (_moveChildRangesWithParent == value) return;

                StatisticsRegistry.AppendValue(StatisticsName,
                    StatisticsPropertyType.MoveChildRangesWithParent,
                    value, 1);

                OnPropertyChanging(nameof(MoveChildRangesWithParent));
                _moveChildRangesWithParent = value;
                OnPropertyChanged(nameof(MoveChildRangesWithParent));
            }
        }

        public bool ShowCurrentScale
        {
            get { return _showCurrentScale; }

            set
            {
                if (_showCurrentScale == value) return;

                StatisticsRegistry.AppendValue(StatisticsName,
                    StatisticsPropertyType.ShowCurrentScale,
                    value, 1);

                OnPropertyChanging(nameof(ShowCurrentScale));
                _showCurrentScale = value;
                OnPropertyChanged(nameof(ShowCurrentScale));
            }
        }

        public bool HighlightCurrentGroup
        {
            get { return _highlightCurrentGroup; }

            set
            {
                if (_highlightCurrentGroup == value) return;

                StatisticsRegistry.AppendValue(StatisticsName,
                    StatisticsPropertyType.HighlightGroupOnHover,
                    value, 1);

                OnPropertyChanging(nameof(HighlightCurrentGroup));
                _highlightCurrentGroup = value;
                OnPropertyChanged(nameof(HighlightCurrentGroup));
            }
        }

        public bool ShowGroupBorder
        {
            get { return _showGroupBorder; }

            set
            {
                if (_showGroupBorder == value) return;

                StatisticsRegistry.AppendValue(StatisticsName,
                    StatisticsPropertyType.ShowGroupBorders,
                    value, 1);

                OnPropertyChanging(nameof(ShowGroupBorder));
                _showGroupBorder = value;
                OnPropertyChanged(nameof(ShowGroupBorder));
            }
        }

        public ScaleRangeBoundDefaultKind ScaleRangeBoundDefaultKind
        {
            get { return _scaleRangeBoundDefaultKind; }

            set
            {
                if (_scaleRangeBoundDefaultKind == value) return;

                StatisticsRegistry.AppendValue(StatisticsName,
                    StatisticsPropertyType.ScaleBoundKind,
                    value, 1);

                OnPropertyChanging(nameof(ScaleRangeBoundDefaultKind));
                _scaleRangeBoundDefaultKind = value;
                OnPropertyChanged(nameof(ScaleRangeBoundDefaultKind));

                // Pushes the new default bound kind to the TOC; ?. is needed because LoadSettings
                // sets this before TocVM exists.
                TocVM?.SetBoundDefaultKind(_scaleRangeBoundDefaultKind);
            }
        }

        public ICommand SetScaleRangeBoundDefaultKindCommand { get; }

        public bool HighlightVisibleElements
        {
            get { return _highlightVisibleElements; }

            set
            {
                if (_highlightVisibleElements == value) return;

                OnPropertyChanging(nameof(HighlightVisibleElements));
                _highlightVisibleElements = value;
                OnPropertyChanged(nameof(HighlightVisibleElements));

                // Turning highlighting on marks elements by the current scale, turning it off
                // restores highlighting on all elements.
                if (_highlightVisibleElements)
                    TocVM.ChangeHighlightingByScale(CurrentScale);
                else
                    TocVM.HighlightAll();
            }
        }

        /// <summary>
        /// Built anew on each read: the current scale first, then the TOC's points, then one point
        /// per map scale tick; the Snap* flags do not filter this sequence.
        /// </summary>
        public IEnumerable<SnappingPoint> SnappingPoints =>
            new[] {new CurrentScaleSnappingPoint(CurrentScale)}
            .Concat((IEnumerable<SnappingPoint>) TocVM.SnappingPoints)
            .Concat(MapScalesTicks
            .Select((Func<double, MapScaleSnappingPoint>)
                    (t => new MapScaleSnappingPoint(t))));

        public bool SnapToCurrentScale
        {
            get { return _snapToCurrentScale; }

            set
            {
                if (value == _snapToCurrentScale) return;

                StatisticsRegistry.AppendValue(StatisticsName,
                    StatisticsPropertyType.SnapToCurrentScale, value, 1);

                OnPropertyChanging(nameof(SnapToCurrentScale));
                _snapToCurrentScale = value;
                // IsSnappingEnabled is derived from all three Snap flags, so each of their setters
                // also raises it.
                OnPropertyChanged(new[] {nameof(SnapToCurrentScale), nameof(IsSnappingEnabled)});
            }
        }

        public bool SnapToLayerOrLabelClassScales
        {
            get { return _snapToLayerOrLabelClassScales; }

            set
            {
                if (value == _snapToLayerOrLabelClassScales) return;

                StatisticsRegistry.AppendValue(StatisticsName,
                    StatisticsPropertyType.SnapToLayerOrLabelClass, value, 1);

                OnPropertyChanging(nameof(SnapToLayerOrLabelClassScales));
                _snapToLayerOrLabelClassScales = value;
                OnPropertyChanged(new[] {nameof(SnapToLayerOrLabelClassScales), nameof(IsSnappingEnabled)});
            }
        }

        public bool SnapToMapScales
        {
            get { return _snapToMapScales; }

            set
            {
                if (value == _snapToMapScales) return;

                StatisticsRegistry.AppendValue(StatisticsName,
                    StatisticsPropertyType.SnapToMapScale, value, 1);

                OnPropertyChanging(nameof(SnapToMapScales));
                _snapToMapScales = value;
                OnPropertyChanged(new[] {nameof(SnapToMapScales), nameof(IsSnappingEnabled)});
            }
        }

        /// <summary>
        /// True when at least one of the three snapping sources is switched on.
        /// </summary>
        public bool IsSnappingEnabled =>
            SnapToCurrentScale ||
            SnapToLayerOrLabelClassScales ||
            SnapToMapScales;

        /// <summary>
        /// Pending edits live only in TocVM; SaveCommand's CanExecute and Save both test this
        /// sequence.
        /// </summary>
        public IEnumerable<IMapScaleManagerChange> Changes =>
            TocVM.Changes;

        public ICommand SetScaleCommand { get; }
        public ICommand SetScaleDirectionCommand { get; }

        public bool ShowMapScalesLabels
        {
            get { return _showMapScalesLabels; }

            set
            {
                if (value == _showMapScalesLabels) return;

                StatisticsRegistry.AppendValue(StatisticsName,
                    StatisticsPropertyType.ShowMapScalesLabels, value, 1);

                OnPropertyChanging(nameof(ShowMapScalesLabels));
                _showMapScalesLabels = value;
                OnPropertyChanged(nameof(ShowMapScalesLabels));
            }
        }

        public bool ShowMapScales
        {
            get { return _showMapScales; }

            set
            {
                if (value == _showMapScales) return;

                StatisticsRegistry.AppendValue(StatisticsName,
                    StatisticsPropertyType.ShowMapScales, value, 1);

                OnPropertyChanging(nameof(ShowMapScales));
                _showMapScales = value;
                OnPropertyChanged(nameof(ShowMapScales));
            }
        }

        public TocViewModel TocVM { get; }

        public XtButtonListOptionsVM ButtonListOptionsVM { get; }

        public ScaleType ScaleType
        {
            get { return _scaleType; }

            set
            {
                if (value == _scaleType) return;

                StatisticsRegistry.AppendValue(StatisticsName,
                    StatisticsPropertyType.ScaleType, value, 1);

                OnPropertyChanging(nameof(ScaleType));
                _scaleType = value;
                // Scale, DisplayMinimumScale and DisplayMaximumScale all derive from ScaleType, so
                // they are notified together with it.
                OnPropertyChanged(new[]
                {
                    nameof(ScaleType),
                    nameof(Scale),
                    nameof(DisplayMinimumScale),
                    nameof(DisplayMaximumScale)
                });

                // The real current scale stays the same; only its display value is recomputed in
                // the new base.
                SetDisplayCurrentScale(Scale.ConvertToScaleBase(CurrentScale));

                OnScaleChanged();

                // ?. lets this run from LoadSettings before TocVM is created.
                TocVM?.FitOpenBoundsToParent();
            }
        }

        public ScaleDirectionType ScaleDirection
        {
            get { return _scaleDirection; }

            set
            {
                if (value == _scaleDirection) return;

                StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.ScaleDirection, value, 1);

                OnPropertyChanging(nameof(ScaleDirection));
                _scaleDirection = value;
                OnPropertyChanged(nameof(ScaleDirection));
            }
        }

        public double MaximumScale
        {
            get { return _maximumScale; }

            set
            {
                // Exact double comparison; NaN never equals itself, so assigning NaN always
                // notifies and raises MaximumScaleChanged.
                if (value == _maximumScale) return;

                OnPropertyChanging(nameof(MaximumScale));
                _maximumScale = value;
                OnPropertyChanged(new[] {nameof(MaximumScale), nameof(DisplayMaximumScale)});

                // Raised after PropertyChanged, so handlers already see the new value and its
                // display value.
                OnMaximumScaleChanged();
            }
        }

        public double MinimumScale
        {
            get { return _minimumScale; }

            set
            {
                if (value == _minimumScale) return;

                OnPropertyChanging(nameof(MinimumScale));
                _minimumScale = value;
                OnPropertyChanged(new[] {nameof(MinimumScale), nameof(DisplayMinimumScale)});

                OnMinimumScaleChanged();
            }
        }

        /// <summary>
        /// Both display bounds are recomputed on each read from the real bound and the active
        /// scale.
        /// </summary>
        public double DisplayMinimumScale =>
            Scale.ConvertToScaleBase(MinimumScale);

        public double DisplayMaximumScale =>
            Scale.ConvertToScaleBase(MaximumScale);

        /// <summary>
        /// A fresh one-item collection on each read; SetCurrentScale raises its change together
        /// with CurrentScale.
        /// </summary>
        public DoubleCollection CurrentScaleTicks =>
            new DoubleCollection(new []
            {
                CurrentScale
            });

        public DoubleCollection MapScalesTicks { get; }

        public IScale Scale
        {
            get { return Scales[ScaleType]; }
        }

        public double CurrentScale
        {
            get { return _currentScale; }

            // Always refreshes the display value and the TOC highlighting, even when
            // SetCurrentScale returns early because the value is unchanged.
            set
            {
                var newValue =
                    value;
                
                SetCurrentScale(newValue);

                SetDisplayCurrentScale(Scale.ConvertToScaleBase(_currentScale));

                if (HighlightVisibleElements)
                    TocVM.ChangeHighlightingByScale(CurrentScale);
                else
                    TocVM.HighlightAll();
            }
        }

        /// <summary>
        /// Public entry point that updates only the real value and its tick, without touching the
        /// display value or highlighting.
        /// </summary>
        public void SetCurrentScale(double value)
        {
            if (value == _currentScale)
                return;

            OnPropertyChanging(nameof(CurrentScale));
            _currentScale = value;
            OnPropertyChanged(new []
            {
                nameof(CurrentScale),
                nameof(CurrentScaleTicks)
            });
        }

        /// <summary>
        /// Skips notification when the display value is unchanged, which stops a round trip from
        /// DisplayCurrentScale raising a second event for the same value.
        /// </summary>
        private
            void
            SetDisplayCurrentScale(double value)
        {
            if (value == _displayCurrentScale)
                return;

            OnPropertyChanging(nameof(DisplayCurrentScale));
            _displayCurrentScale = value;
            OnPropertyChanged(nameof(DisplayCurrentScale));
        }

        public double DisplayCurrentScale
        {
            get { return _displayCurrentScale; }

            // Converts from the display base back to a real scale, stores the typed display value
            // first, then sets CurrentScale, whose setter converts again and stores the result
            // only if it differs.
            set
            {
                var newScaleToSet =
                    Scale.ConvertFromScaleBase(value);

                SetDisplayCurrentScale(value);

                CurrentScale =
                    newScaleToSet;
            }
        }

        public double? SnappingTolerance
        {
            get { return _snappingTolerance; }

            set
            {
                if (_snappingTolerance == value) return;

                // Records the new tolerance against the reference value 5.0, reporting null as
                // 0.0.
                ParameterStatistics.WriteValueRange(StatisticsName, value ?? 0.0, 5.0,
                    StatisticsPropertyType.SnappingTolerance);

                OnPropertyChanging(nameof(SnappingTolerance));
                _snappingTolerance = value;
                OnPropertyChanged(nameof(SnappingTolerance));
            }
        }

        /// <summary>
        /// Recomputes both bounds through the tool's overloads from every element's real scales and
        /// the current scale, then fits any open element bounds to the new parent window.
        /// </summary>
        private void ResetGlobalBounds()
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.ResetGlobalBounds, 1);

            var tocElements = TocVM.FlattenTocElements();

            MinimumScale = XtMapScaleManagerTool.GetMinimumScale(_map,
                tocElements.Select(e => e.GetRealMinimumScale()), CurrentScale);

            MaximumScale = XtMapScaleManagerTool.GetMaximumScale(_map,
                tocElements.Select(e => e.GetRealMaximumScale()), CurrentScale);

            TocVM.FitOpenBoundsToParent();
        }

        /// <summary>
        /// Narrows or widens the global window to cover the scale ranges that elements actually
        /// define.
        /// </summary>
        private void FitGlobalBoundsToScaleRanges()
        {
            StatisticsRegistry.IncrementValue(StatisticsName,
                StatisticsPropertyType.FitBoundsToScaleRangeMenu, 1);

            var tocElements = TocVM.FlattenTocElements();

            // The filter keeps only specified scales; the query is deferred and runs once for each
            // aggregate below.
            var definedMinimumScales =
                tocElements
                    .Select(e => e.GetRealMinimumScale())
                    .Where(XtMapScaleManagerTool.IsScaleSpecified);

            // With no specified minimum scales, Max falls back to 0 and Min to Double.MaxValue, so
            // the later Math.Min ignores minimum scales.
            var seMaximumMinimumScale = definedMinimumScales.DefaultIfEmpty().Max();
            var seMinimumMinimumScale = definedMinimumScales.DefaultIfEmpty(Double.MaxValue).Min();

            var definedMaximumScales =
                tocElements
                    .Select(e => e.GetRealMaximumScale())
                    .Where(XtMapScaleManagerTool.IsScaleSpecified);

            // With no specified maximum scales, Min falls back to 0 and Max to Double.MinValue, so
            // the later Math.Max ignores maximum scales.
            var seMinimumMaximumScale = definedMaximumScales.DefaultIfEmpty().Min();
            var seMaximumMaximumScale = definedMaximumScales.DefaultIfEmpty(Double.MinValue).Max();

            // The new minimum bound is the largest scale found. Example: minimum scales 50000 and
            // 100000 with maximum scales 1000 and 5000 give Math.Max(100000, 5000) = 100000, which
            // CorrectMinimumScale then adjusts.
            if (XtMapScaleManagerTool.IsScaleSpecified(seMaximumMinimumScale))
                MinimumScale =
                    XtMapScaleManagerTool.CorrectMinimumScale(
                        Math.Max(seMaximumMinimumScale, seMaximumMaximumScale));

            // With the same example, Math.Min(1000, 50000) = 1000 becomes the new maximum bound
            // after CorrectMaximumScale.
            if (XtMapScaleManagerTool.IsScaleSpecified(seMinimumMaximumScale))
                MaximumScale =
                    XtMapScaleManagerTool.CorrectMaximumScale(
                        Math.Min(seMinimumMaximumScale, seMinimumMinimumScale));

            // Open element bounds follow the new global window.
            TocVM.FitOpenBoundsToParent();
        }

        /// <summary>
        /// True as soon as any element has either bound specified, which matches the cases where
        /// the fit can change a bound.
        /// </summary>
        private bool CanFitGlobalBoundsToScaleRanges()
        {
            var tocElements = TocVM.FlattenTocElements();

            return
                tocElements
                    .SelectMany(te =>
                        new[]
                        {
                            te.GetRealMaximumScale(),
                            te.GetRealMinimumScale()
                        })
                    .Any(XtMapScaleManagerTool.IsScaleSpecified);
        }

        /// <summary>
        /// Statistics are counted only when there are changes, but TocVM.Save is called either way.
        /// </summary>
        public void Save()
        {
            if (Changes.Any())
                StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.ApplyNewDefinition, 1);

            // The document is marked dirty and refreshed only when the TOC reports that it saved
            // something.
            if (TocVM.Save())
            {
                XtMapScaleManagerTool.SetDocumentDirty();
                XtMapScaleManagerTool.RefreshDocument();
            }
        }

        /// <summary>
        /// Copies every persisted option onto the tool singleton and stores it;
        /// HighlightVisibleElements is not among them, so it always starts off.
        /// </summary>
        public void SaveSettings()
        {
            var tool = XtSingleton<XtMapScaleManagerTool>.Instance;

            // A null tolerance is saved as 0.
            tool.Snapping = new XtMapScaleManagerTool.SnappingProperties
            {
                SnapToCurrentScale = SnapToCurrentScale,
                SnapToLayerOrLabelClassScales = SnapToLayerOrLabelClassScales,
                SnapToMapScales = SnapToMapScales,
                SnappingTolerance = SnappingTolerance ?? 0
            };
            tool.ShowMapScales = ShowMapScales;
            tool.ShowMapScalesLabels = ShowMapScalesLabels;
            tool.ScaleRangeBoundDefaultKind = ScaleRangeBoundDefaultKind;
            tool.ScaleType = ScaleType;
            tool.ScaleDirection = ScaleDirection;
            tool.ShowCurrentScale = ShowCurrentScale;
            tool.MoveChildRangesWithParent = MoveChildRangesWithParent;
            tool.HighlightCurrentGroup = HighlightCurrentGroup;
            tool.ShowGroupBorder = ShowGroupBorder;

            XtToolCustomizer.Save(tool);
        }

        /// <summary>
        /// Called from the constructor before TocVM exists, so every setter reached from here must
        /// tolerate a null TocVM.
        /// </summary>
        public void LoadSettings()
        {
            var tool = XtSingleton<XtMapScaleManagerTool>.Instance;

            // Applies stored customization to the singleton before its values are read.
            XtToolCustomizer.Apply(tool);

            var snapping = tool.Snapping;

            SnapToCurrentScale = snapping.SnapToCurrentScale;
            SnapToLayerOrLabelClassScales = snapping.SnapToLayerOrLabelClassScales;
            SnapToMapScales = snapping.SnapToMapScales;
            SnappingTolerance = snapping.SnappingTolerance;
            ShowMapScales = tool.ShowMapScales;
            ShowMapScalesLabels = tool.ShowMapScalesLabels;
            ScaleRangeBoundDefaultKind = tool.ScaleRangeBoundDefaultKind;
            ScaleType = tool.ScaleType;
            ScaleDirection = tool.ScaleDirection;
            ShowCurrentScale = tool.ShowCurrentScale;
            MoveChildRangesWithParent = tool.MoveChildRangesWithParent;
            HighlightCurrentGroup = tool.HighlightCurrentGroup;
            ShowGroupBorder = tool.ShowGroupBorder;

            // Records every loaded value once more, because the setters above skip statistics for
            // values equal to the field defaults.
            StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.SnapToCurrentScale, SnapToCurrentScale, 1);
            StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.SnapToLayerOrLabelClass, SnapToLayerOrLabelClassScales, 1);
            StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.SnapToMapScale, SnapToMapScales, 1);
            ParameterStatistics.WriteValueRange(StatisticsName, SnappingTolerance ?? 0, 5, StatisticsPropertyType.SnappingTolerance);
            StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.ScaleBoundKind, ScaleRangeBoundDefaultKind, 1);
            StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.ScaleType, ScaleType, 1);
            StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.ScaleDirection, ScaleDirection, 1);
            StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.ShowCurrentScale, ShowCurrentScale, 1);
            StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.MoveChildRangesWithParent, MoveChildRangesWithParent, 1);
            StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.HighlightGroupOnHover, HighlightCurrentGroup, 1);
            StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.ShowGroupBorders, ShowGroupBorder, 1);
            StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.ShowMapScales, ShowMapScales, 1);
            StatisticsRegistry.AppendValue(StatisticsName, StatisticsPropertyType.ShowMapScalesLabels, ShowMapScalesLabels, 1);
        }

        /// <summary>
        /// These three raise helpers pass EventArgs.Empty; the events carry no values, so handlers
        /// read the new state from this object.
        /// </summary>
        private
            void
            OnScaleChanged()
        {
            ScaleChanged?.Invoke(this, EventArgs.Empty);
        }

        private
            void
            OnMinimumScaleChanged()
        {
            MinimumScaleChanged?.Invoke(this, EventArgs.Empty);
        }

        private
            void
            OnMaximumScaleChanged()
        {
            MaximumScaleChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only widens the global window: an element minimum larger than the current MinimumScale
        /// pushes it outwards. With MinimumScale 100000 and an element minimum of 250000 the new
        /// bound is CorrectMinimumScale(250000); values of 0 or less are ignored.
        /// </summary>
        public
            void
            OnTocElementMinimumScaleChanged(TocElement tocElement)
        {
            var elementMinimumScale = tocElement.MinimumScale;

            if (elementMinimumScale > 0 &&
                elementMinimumScale > MinimumScale)
                MinimumScale =
                    XtMapScaleManagerTool.CorrectMinimumScale(
                        elementMinimumScale);

            // Only the changed element is rehighlighted, and only while visibility highlighting is
            // on.
            if (HighlightVisibleElements)
                TocVM?.ChangeHighlightingByScale(tocElement, CurrentScale);
        }

        /// <summary>
        /// The mirror of the minimum case: an element maximum that is positive and smaller than
        /// MaximumScale moves the maximum bound down, through CorrectMaximumScale.
        /// </summary>
        public
            void
            OnTocElementMaximumScaleChanged(TocElement tocElement)
        {
            var elementMaximumScale = tocElement.MaximumScale;

            if (elementMaximumScale > 0 &&
                elementMaximumScale < MaximumScale)
                MaximumScale =
                    XtMapScaleManagerTool.CorrectMaximumScale(
                        elementMaximumScale);

            if (HighlightVisibleElements)
                TocVM?.ChangeHighlightingByScale(tocElement, CurrentScale);
        }

        /// <summary>
        /// The flag makes repeated calls no-ops; TocVM is disposed only when disposing is true,
        /// which Dispose() always passes.
        /// </summary>
        private
        void
        Dispose(
            bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
                TocVM?.Dispose();

            _disposed = true;
        }

        public event EventHandler ScaleChanged;

        public event EventHandler MinimumScaleChanged;

        public event EventHandler MaximumScaleChanged;

        /// <summary>
        /// Disposes the owned TocViewModel.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        public String HelpName { get { return null; } }

        public void ShowHelp()
        {
            HelpService.Instance.ShowHelpTopicById(null, ErrorCodeMap2.GetErrorCode(XtSingleton<XtDefinitionQueryManagerTool>.Instance.Name));
        }

        /// <summary>
        /// These capability flags are constants, so the options bar shows the same buttons for
        /// every instance.
        /// </summary>
        public bool CanSave
        {
            get { return true; }
        }

        public bool CanRunAsScript
        {
            get { return false; }
        }

        public bool CanScreenshot
        {
            get { return true; }
        }

        public bool IsCustomizable
        {
            get { return false; }
        }

        public bool IsEnabledScreenshot
        {
            get { return true; }
        }

        public bool IsEnabledSave
        {
            get { return true; }
        }

        public String VideoId { get { return "Z7-k530uzXA"; } }

        public String VideoLink { get { return ToolVideoLinks.VideoLinkText90; } }

        public ICommand SaveCommand { get; }

        public
            XtToolParametersEventArgs
            PythonScriptParameters
        { get { return null; } }

        public
            XtComponentEventArgs
            ReportParameters
        { get { return null; } }

        public
            XtComponentEventArgs
            CustomTool
        { get { return null; } }

        public
            IEnumerable<double>
            GetOutOfParentMaximumScaleValues(
                TocElement tocElement)
        { return null; }

        public
            IEnumerable<double>
            GetOutOfParentMinimumScaleValues(
                TocElement tocElement)
        { return null; }
    }
}
