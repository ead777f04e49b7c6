/*
 * Code-behind for a window where each table-of-contents element's scale range is edited on a range
 * slider, by dragging thumbs, by double-clicking a thumb to type a value, or by moving the whole
 * range with the central thumb. A drag start caches the enabled snapping points, a tolerance
 * converted into slider units, tooltips for each bound and, for central drags, the offsets of
 * descendant elements. Each drag delta then swaps crossed thumbs, snaps to the nearest point,
 * draws snap lines and refreshes the tooltips. The lower thumb is paired with the element's
 * maximum scale and the upper thumb with its minimum scale. Closing the window with pending
 * changes asks whether to save, and usage counts and results are written to the statistics
 * registry.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    using global::IxdaVan;

    using MahApps.Metro.Controls;

    using MahApps.Metro.Controls.Dialogs;

    using MapScaleManager;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    using Tools;

    using Tools.MapScaleManager;

    using ViewModel.MapScaleManager;

    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core.Utilities;
    using SoldeVik.IxdaVan.Logging;
    using SoldeVik.IxdaVan.Statistics;
    using SoldeVik.IxdaVan.UI.Common;

    /// <summary>
    /// Interaction logic for MapScaleManagerWindow.xaml
    /// </summary>
    public partial class MapScaleManagerWindow
    {
        /// <summary>
        /// Key under which every statistics call in this window is recorded, taken from the tool
        /// singleton's Name.
        /// </summary>
        private static readonly string StatisticsName = XtSingleton<XtMapScaleManagerTool>.Instance.Name;

        /// <summary>
        /// When true, OnClosing returns right after saving settings and skips the save prompt; only
        /// CloseWindow sets it.
        /// </summary>
        private bool _forceClosing = false;
        /// <summary>
        /// Holds at most one open tooltip per bound; entries are added at drag start and all of
        /// them are closed and removed at drag completion.
        /// </summary>
        private readonly Dictionary<ScaleRangeBound, ScaleRangeBoundToolTip> _dragToolTips = new Dictionary<ScaleRangeBound, ScaleRangeBoundToolTip>();
        /// <summary>
        /// Token source of the save-changes dialog currently shown; a second close request while
        /// that dialog is visible cancels it through this token.
        /// </summary>
        private CancellationTokenSource _dialogCancellationTokenSource;
        /// <summary>
        /// The snapping points and the tolerance are recomputed at each drag start by SetupSnapping
        /// and used for every delta of that drag; a NaN tolerance turns snapping off.
        /// </summary>
        private IEnumerable<SnappingPoint> _snappingPoints;
        private double _snappingTolerance;
        /// <summary>
        /// Descendant offsets and the narrowed display bounds are filled at central-thumb drag
        /// start and read by MoveChildRanges while that drag lasts.
        /// </summary>
        private IEnumerable<TocElementOffset> _tocElementOffsets;
        private double _displayMinimumScale;
        private double _displayMaximumScale;
        private WindowClosedByUserStatisticsHelper _closedByUserStatisticsHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapScaleManagerWindow"/> class.
        /// </summary>
        public MapScaleManagerWindow()
        {
            // Gives the visual tree the current culture's language tag, so culture-aware
            // formatting in bindings follows the user's settings instead of the WPF default
            // language.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);

            InitializeComponent();

            // Both handlers are detached again in OnUnloaded.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;

            _closedByUserStatisticsHelper = new WindowClosedByUserStatisticsHelper(this, StatisticsName, StatisticsPropertyType.DialogClosedByUser);
        }

        /// <summary>
        /// Direct cast of the DataContext; the properties below dereference it, so they fail when
        /// the DataContext is not set to this view model.
        /// </summary>
        private MapScaleManagerViewModel ViewModel
        {
            get
            {
                return (MapScaleManagerViewModel)DataContext;
            }
        }

        private IScale Scale
        {
            get
            {
                return ViewModel.Scale;
            }
        }

        private ScaleDirectionType ScaleDirection
        {
            get
            {
                return ViewModel.ScaleDirection;
            }
        }

        private bool SnapToCurrentScale
        {
            get
            {
                return ViewModel.SnapToCurrentScale;
            }
        }

        private bool SnapToLayerOrLabelClassScales
        {
            get
            {
                return ViewModel.SnapToLayerOrLabelClassScales;
            }
        }

        private bool SnapToMapScales
        {
            get
            {
                return ViewModel.SnapToMapScales;
            }
        }

        /// <summary>
        /// Called before <see cref="E:System.Windows.Window.Closing"/> event occurs.
        /// </summary>
        /// <param name="e">
        /// A <see cref="CancelEventArgs"/> that contains the event data.
        /// </param>
        protected override async void OnClosing(CancelEventArgs e)
        {
            // Runs the base Closing logic first, so a Cancel already set by other Closing handlers
            // is seen by the check below.
            base.OnClosing(e);

            // Settings are saved on every close attempt, including ones that end up cancelled.
            ViewModel.SaveSettings();

            // A forced close comes from CloseWindow after the prompt or the OK button has already
            // been handled, so it must not prompt again.
            if (e.Cancel || _forceClosing)
            {
                return;
            }

            var dialog = await DialogManager.GetCurrentDialogAsync<BaseMetroDialog>(this);

            // A close request that arrives while a dialog is showing dismisses that dialog through
            // its token and keeps the window open.
            if (dialog != null && dialog.IsVisible)
            {
                // Copied into a local before the null check and the Cancel call.
                var dialogCancellationTokenSource = _dialogCancellationTokenSource;

                if (dialogCancellationTokenSource != null)
                {
                    dialogCancellationTokenSource.Cancel();
                }

                e.Cancel = true;

                return;
            }

            // A null or empty change set closes the window without asking.
            if (!(ViewModel.Changes?.Any() ?? false))
            {
                return;
            }

            // Closing is cancelled before the dialog is awaited; on Yes or No the window is closed
            // again through CloseWindow(force: true), which passes the _forceClosing check above.
            e.Cancel = true;

            // A new token source per prompt, so cancelling one dialog does not affect a later one.
            this._dialogCancellationTokenSource = new CancellationTokenSource();

            // The three buttons map to Affirmative (save), Negative (discard) and FirstAuxiliary
            // (stay open); Yes has the default focus.
            var settings = new MetroDialogSettings
            {
                ColorScheme = MetroDialogColorScheme.Accented,
                AffirmativeButtonText = SoldeVik.IxdaVan.Core.Properties.Resources.Yes,
                NegativeButtonText = SoldeVik.IxdaVan.Core.Properties.Resources.No,
                FirstAuxiliaryButtonText = SoldeVik.IxdaVan.Core.Properties.Resources.Cancel,
                DefaultButtonFocus = MessageDialogResult.Affirmative,
                CancellationToken = this._dialogCancellationTokenSource.Token
            };

            var result = await DialogManager.ShowMessageAsync(this, SoldeVik.IxdaVan.UI.Properties.Resources.MapScaleManager_Title, SoldeVik.IxdaVan.UI.Properties.Resources.MapScaleManager_SaveChanges_Message, MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, settings);

            // On Yes a save failure is logged and recorded as Failed but not rethrown, and the
            // window is closed in either case.
            if (result == MessageDialogResult.Affirmative)
            {
                try
                {
                    ViewModel.Save();

                    StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult, RunResultType.Success);
                }
                catch (Exception ex)
                {
                    StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult, RunResultType.Failed);

                    SoldeVik.IxdaVan.Logging.Logger.Error(ex, SoldeVik.IxdaVan.UI.Properties.Resources.SaveChangesErrorLogMessage);
                }

                CloseWindow(force: true);
            }
            else if (result == MessageDialogResult.Negative)
            {
                // A requested cancellation means the dialog was dismissed by a second close
                // request rather than by the No button, so the window stays open and no Canceled
                // result is recorded.
                if (this._dialogCancellationTokenSource.IsCancellationRequested)
                {
                    e.Cancel = true;
                }
                else
                {
                    StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult, RunResultType.Canceled);

                    CloseWindow(force: true);
                }
            }
            else if (result == MessageDialogResult.FirstAuxiliary)
            {
                // The Cancel button leaves the window open with nothing saved.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Sets the flag before the close request because SystemCommands.CloseWindow leads back
        /// into OnClosing, where the flag is read.
        /// </summary>
        private void CloseWindow(bool force = false)
        {
            _forceClosing = force;

            SystemCommands.CloseWindow(this);
        }

        /// <summary>
        /// Reuses the tooltip already registered for this bound or creates and registers one, then
        /// attaches it to the thumb with a custom placement above or below it and opens it. Its
        /// content is filled at once with the element's current bound value and kind and no
        /// snapping point.
        /// </summary>
        private void SetupDragToolTip(Thumb thumb, ScaleRangeBound bound, bool showAboveThumb = true)
        {
            var tocElement = GetTocElement(thumb);

            ScaleRangeBoundToolTip toolTip;

            if (!_dragToolTips.TryGetValue(bound, out toolTip))
            {
                toolTip = new ScaleRangeBoundToolTip();

                _dragToolTips.Add(bound, toolTip);
            }

            toolTip.Bound = bound;

            toolTip.Placement = PlacementMode.Custom;
            toolTip.CustomPopupPlacementCallback = showAboveThumb ? new CustomPopupPlacementCallback(PlaceBoundToolTipAboveThumb) : new CustomPopupPlacementCallback(PlaceBoundToolTipBelowThumb);
            toolTip.PlacementTarget = thumb;
            toolTip.IsOpen = true;

            // Minimum fills the minimum tooltip; any other bound value fills the maximum one.
            switch (bound)
            {
                case ScaleRangeBound.Minimum:
                    UpdateMinimumDragToolTipContent(tocElement, null);

                    break;

                default:
                    UpdateMaximumDragToolTipContent(tocElement, null);

                    break;
            }
        }

        /// <summary>
        /// Closes every tooltip and empties the map, so the next drag start creates fresh ones.
        /// </summary>
        private void DestroyDragToolTips()
        {
            foreach (var toolTip in _dragToolTips.Values)
            {
                toolTip.IsOpen = false;
            }

            _dragToolTips.Clear();
        }

        /// <summary>
        /// Does nothing when no tooltip exists for the bound, for example before a drag has set one
        /// up.
        /// </summary>
        private void RelocateDragToolTip(ScaleRangeBound bound)
        {
            ScaleRangeBoundToolTip toolTip;

            if (!_dragToolTips.TryGetValue(bound, out toolTip))
            {
                return;
            }

            // Changing the offset and restoring it makes the popup compute its placement again, so
            // the tooltip follows the thumb that has moved; its final offset is unchanged.
            var originalOffset = toolTip.HorizontalOffset;

            toolTip.HorizontalOffset = originalOffset + 0.001;
            toolTip.HorizontalOffset = originalOffset;
        }

        /// <summary>
        /// The tolerance is computed before the points; both stay cached for the whole drag.
        /// </summary>
        private void SetupSnapping(RangeSlider rangeSlider)
        {
            _snappingTolerance = SetupSnappingTolerance(rangeSlider);
            _snappingPoints = SetupSnappingPoints();
        }

        /// <summary>
        /// Keeps a point unless it belongs to a snapping category that is switched off:
        /// current-scale, element-bound and map-scale points are each kept only while their option
        /// is on, and points of other types are always kept. ToList takes a snapshot for the drag.
        /// </summary>
        private IEnumerable<SnappingPoint> SetupSnappingPoints()
        {
            return ViewModel.SnappingPoints.Where(p => ((SnapToCurrentScale || !(p is CurrentScaleSnappingPoint)) &&
                (SnapToLayerOrLabelClassScales || !(p is TocElementBoundSnappingPoint)) &&
                (SnapToMapScales || !(p is MapScaleSnappingPoint))))
                .ToList();
        }

        /// <summary>
        /// Converts the view model's tolerance, treated as millimetres by the constants below, into
        /// slider value units. Pixels per millimetre are the device transform's X scale times 96 /
        /// 25.4; slider units per pixel are (Maximum - Minimum) / on-screen width. Example at 96
        /// DPI: 3.7795 px/mm, a range of 10 units drawn over 500 px and a 2 mm tolerance give 2 *
        /// 3.7795 * 10 / 500, about 0.151 units.
        /// </summary>
        private double SetupSnappingTolerance(RangeSlider rangeSlider)
        {
            const double dipsPerInch = 96.0;
            const double mmsPerInch = 25.4;

            var leftBottom = rangeSlider.PointToScreen(new Point(0, 0));
            var rightTop = rangeSlider.PointToScreen(new Point(rangeSlider.ActualWidth, 0));
            // Width measured in screen pixels, so the window's DPI scaling is already included.
            var diff = rightTop.X - leftBottom.X;

            var presentation = PresentationSource.FromVisual(this);

            // Without a presentation source no device transform exists, and NaN disables snapping
            // in FindActiveSnappingPoint and the Snap methods.
            if (presentation == null)
            {
                return double.NaN;
            }

            var scale = presentation.CompositionTarget.TransformToDevice.M11 * dipsPerInch / mmsPerInch;
            var mm = rangeSlider.Maximum - rangeSlider.Minimum;

            // A null tolerance becomes 0, and since candidates must be strictly closer than the
            // tolerance, no point will snap.
            return Math.Abs((ViewModel.SnappingTolerance ?? 0) * scale * mm / diff);
        }

        /// <summary>
        /// Only updates an open maximum tooltip; the value and kind come from the element, the
        /// snapping point from the caller.
        /// </summary>
        private void UpdateMaximumDragToolTipContent(TocElement tocElement, SnappingPoint snappingPoint)
        {
            ScaleRangeBoundToolTip toolTip;

            if (_dragToolTips.TryGetValue(ScaleRangeBound.Maximum, out toolTip))
            {
                UpdateDragToolTipContent(toolTip, tocElement.MaximumScale, tocElement.MaximumScaleKind, snappingPoint);
            }
        }

        /// <summary>
        /// Mirror of UpdateMaximumDragToolTipContent for the minimum bound's tooltip.
        /// </summary>
        private void UpdateMinimumDragToolTipContent(TocElement tocElement, SnappingPoint snappingPoint)
        {
            ScaleRangeBoundToolTip toolTip;

            if (_dragToolTips.TryGetValue(ScaleRangeBound.Minimum, out toolTip))
            {
                UpdateDragToolTipContent(toolTip, tocElement.MinimumScale, tocElement.MinimumScaleKind, snappingPoint);
            }
        }

        private void UpdateDragToolTipContent(ScaleRangeBoundToolTip toolTip, double boundValue, ScaleRangeBoundKind boundKind, SnappingPoint snappingPoint)
        {
            toolTip.BoundValue = boundValue;
            toolTip.BoundKind = boundKind;
            toolTip.SnappingPoint = snappingPoint;
        }

        /// <summary>
        /// Returns the nearest cached snapping point within tolerance of a slider value, or null.
        /// Points belonging to the dragged element itself are skipped so a bound never snaps to its
        /// own element's bounds, and the optional filter can exclude more. Each remaining point is
        /// converted into slider units before measuring. Example: value 4.0, tolerance 0.15,
        /// candidates at 3.95 and 4.1 give distances 0.05 and 0.1, so 3.95 is returned.
        /// </summary>
        private SnappingPointInfo FindActiveSnappingPoint(double value, TocElement tocElement, Predicate<SnappingPoint> filter = null)
        {
            // NaN tolerance means snapping is off for this drag.
            if (double.IsNaN(_snappingTolerance))
            {
                return null;
            }

            var points = _snappingPoints.Where(
                p => (!(p is TocElementBoundSnappingPoint) || ((TocElementBoundSnappingPoint)p).TocElement != tocElement) && (filter == null || filter(p)))
                .Select(p => new { Point = p, ScaleBaseValue = Scale.ConvertToScaleBase(p.Value) })
                .Select(p => new { p.Point, p.ScaleBaseValue, Diff = Math.Abs(p.ScaleBaseValue - value) })
                .Where(p => p.Diff < _snappingTolerance)
                .OrderBy(p => p.Diff)
                .Select(p => new SnappingPointInfo(p.Point, p.ScaleBaseValue, p.Diff))
                .FirstOrDefault();

            return points;
        }

        /// <summary>
        /// Centres the tooltip horizontally on the thumb and lifts it by its own height. Example:
        /// thumb 10 wide, popup 60 wide gives x = -25; in MinimumToMaximum direction it is moved a
        /// further thumb width left, to -35. Any other direction returns no placement.
        /// </summary>
        private CustomPopupPlacement[] PlaceBoundToolTipAboveThumb(Size popupSize, Size targetSize, Point offset)
        {
            switch (ScaleDirection)
            {
                case ScaleDirectionType.MaximumToMinimum:
                {
                    return new[]
                    {
                        new CustomPopupPlacement
                        (
                            new Point((targetSize.Width - popupSize.Width) * 0.5, -popupSize.Height),
                            PopupPrimaryAxis.Horizontal
                        )
                    };
                }
                    
                case ScaleDirectionType.MinimumToMaximum:
                {
                    return new[]
                    {
                        new CustomPopupPlacement
                        (
                            new Point((targetSize.Width - popupSize.Width) * 0.5 - targetSize.Width, -popupSize.Height),
                            PopupPrimaryAxis.Horizontal
                        )
                    };
                }

                default:
                {
                    return new CustomPopupPlacement[0];
                }
            }
        }

        /// <summary>
        /// Same horizontal rules as PlaceBoundToolTipAboveThumb, but the popup is shifted down by
        /// its own height instead of up.
        /// </summary>
        private CustomPopupPlacement[] PlaceBoundToolTipBelowThumb(Size popupSize, Size targetSize, Point offset)
        {
            switch (ScaleDirection)
            {
                case ScaleDirectionType.MaximumToMinimum:
                {
                    return new[]
                    {
                        new CustomPopupPlacement
                        (
                            new Point((targetSize.Width - popupSize.Width) * 0.5, popupSize.Height),
                            PopupPrimaryAxis.Horizontal
                        )
                    };
                }

                case ScaleDirectionType.MinimumToMaximum:
                {
                    return new[]
                    {
                        new CustomPopupPlacement
                        (
                            new Point((targetSize.Width - popupSize.Width) * 0.5 - targetSize.Width, popupSize.Height),
                            PopupPrimaryAxis.Horizontal
                        )
                    };
                }

                default:
                {
                    return new CustomPopupPlacement[0];
                }
            }
        }

        /// <summary>
        /// Places the bound editor vertically centred on the thumb, e.g. thumb 20 high and popup 30
        /// high give y = -5. The horizontal edge depends on the bound stored in the popup's Tag and
        /// on the scale direction; unknown combinations return no placement.
        /// </summary>
        private CustomPopupPlacement[] PlaceBoundEditingPopup(Size popupSize, Size targetSize, Point offset)
        {
            var yOffset = (targetSize.Height - popupSize.Height) * 0.5;

            switch ((ScaleRangeBound)ScaleRangeBoundEditingPopup.Tag)
            {
                case ScaleRangeBound.Minimum:
                {
                    switch (ScaleDirection)
                    {
                        case ScaleDirectionType.MaximumToMinimum:
                        {
                            // Popup's left edge at the thumb's left edge.
                            return new[]
                            {
                                new CustomPopupPlacement
                                (
                                    new Point(0, yOffset),
                                    PopupPrimaryAxis.Horizontal
                                )
                            };
                        }

                        case ScaleDirectionType.MinimumToMaximum:
                        {
                            // Popup's right edge at the thumb's left edge.
                            return new[]
                            {
                                new CustomPopupPlacement
                                (
                                    new Point(-popupSize.Width, yOffset),
                                    PopupPrimaryAxis.Horizontal
                                )
                            };
                        }
                    }

                    break;
                }

                case ScaleRangeBound.Maximum:
                {
                    switch (ScaleDirection)
                    {
                        case ScaleDirectionType.MaximumToMinimum:
                        {
                            // Popup's right edge at the thumb's right edge.
                            return new[]
                            {
                                new CustomPopupPlacement
                                (
                                    new Point(-popupSize.Width + targetSize.Width, yOffset),
                                    PopupPrimaryAxis.Horizontal
                                )
                            };
                        }

                        case ScaleDirectionType.MinimumToMaximum:
                        {
                            // Popup starts one thumb width left of the thumb.
                            return new[]
                            {
                                new CustomPopupPlacement
                                (
                                    new Point(-targetSize.Width, yOffset),
                                    PopupPrimaryAxis.Horizontal
                                )
                            };
                        }
                    }

                    break;
                }
            }

            return new CustomPopupPlacement[0];
        }

        /// <summary>
        /// PlaceBoundEditingPopup and InitializeScaleRangeBoundEditingPopup read the Tag and
        /// DataContext, so both are set before the popup opens and before the editor is filled.
        /// </summary>
        private void OpenScaleRangeBoundEditingPopup(Thumb thumb, ScaleRangeBound bound)
        {
            ScaleRangeBoundEditingPopup.PlacementTarget = thumb;
            ScaleRangeBoundEditingPopup.CustomPopupPlacementCallback = PlaceBoundEditingPopup;
            ScaleRangeBoundEditingPopup.DataContext = GetTocElement(thumb);
            ScaleRangeBoundEditingPopup.Tag = bound;
            ScaleRangeBoundEditingPopup.IsOpen = true;

            InitializeScaleRangeBoundEditingPopup();
        }

        /// <summary>
        /// Loads the edited bound's current scale as text into the popup's first TextBox and gives
        /// it keyboard focus, so the user can type and confirm with Enter. A bound other than
        /// Minimum or Maximum leaves the scale at 0.0.
        /// </summary>
        private void InitializeScaleRangeBoundEditingPopup()
        {
            var popup = ScaleRangeBoundEditingPopup;
            var tocElement = (TocElement)popup.DataContext;
            var bound = (ScaleRangeBound)popup.Tag;
            var scale = 0.0;

            // Initialize scale according to this bound

            switch (bound)
            {
                case ScaleRangeBound.Minimum:
                {
                    scale = tocElement.MinimumScale;

                    break;
                }

                case ScaleRangeBound.Maximum:
                {
                    scale = tocElement.MaximumScale;

                    break;
                }
            }
            
            var scaleEditor = VisualTreeUtils.GetVisualChild<TextBox>(popup.Child);

            scaleEditor.Text = XtMapScaleManagerTool.ScaleToString(scale);

            Keyboard.Focus(scaleEditor);
        }

        /// <summary>
        /// Lets a dragged thumb pass the other one. It acts only when the range is zero or its
        /// width equals the minimum range width within 0.00001; otherwise it returns false and the
        /// caller goes on to snap. On a swap both bounds collapse to one value nudged by 0.00001 so
        /// they trade sides, the bound kinds trade places, and the drag moves to the other thumb.
        /// Returning true tells the caller to skip this delta.
        /// </summary>
        private bool SwapThumbsOnDrag(RangeSlider rangeSlider, bool rightToLeft)
        {
            var tocElement = GetTocElement(rangeSlider);

            if (!tocElement.IsRangeZero && System.Math.Abs(tocElement.RangeWidth - tocElement.MinimumRangeWidth) > 0.00001)
            {
                return false;
            }

            if (rightToLeft)
            {
                // Upper-thumb drag: the minimum scale takes the maximum's value, e.g. 5000, and
                // the maximum becomes 4999.99999.
                tocElement.MinimumScale = tocElement.MaximumScale;
                tocElement.MaximumScale -= 0.00001;
            }
            else
            {
                // Lower-thumb drag: the maximum takes the minimum's value and the minimum is
                // raised by 0.00001.
                tocElement.MaximumScale = tocElement.MinimumScale;
                tocElement.MinimumScale += 0.00001;
            }
            
            // Kinds are read before either assignment so the swap uses both original values.
            var minimumScaleKind = tocElement.MinimumScaleKind;
            var maximumScaleKind = tocElement.MaximumScaleKind;

            tocElement.MaximumScaleKind = minimumScaleKind;
            tocElement.MinimumScaleKind = maximumScaleKind;

            var source = (rightToLeft) ? GetRightThumb(rangeSlider) : GetLeftThumb(rangeSlider);
            var target = (rightToLeft) ? GetLeftThumb(rangeSlider) : GetRightThumb(rangeSlider);

            // Ends the source thumb's drag and releases its capture so it stops receiving mouse
            // moves.
            source.CancelDrag();
            source.ReleaseMouseCapture();

            target.CaptureMouse();

            // A synthetic left-button press raised on the captured target thumb makes it start its
            // own drag, so the same mouse gesture goes on moving the other bound.
            var eventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left)
            {
                RoutedEvent = MouseLeftButtonDownEvent
            };

            target.RaiseEvent(eventArgs);

            return true;
        }

        /// <summary>
        /// The right thumb is the slider template's upper thumb and the left one the lower thumb;
        /// each getter throws on a null slider and returns whatever FindChild finds for the part
        /// name.
        /// </summary>
        private static Thumb GetRightThumb(RangeSlider rangeSlider)
        {
            if (rangeSlider == null)
            {
                throw new ArgumentNullException("rangeSlider");
            }

            return rangeSlider.FindChild<Thumb>("PART_UpperThumb");
        }

        private static Thumb GetLeftThumb(RangeSlider rangeSlider)
        {
            if (rangeSlider == null)
            {
                throw new ArgumentNullException("rangeSlider");
            }

            return rangeSlider.FindChild<Thumb>("PART_LowerThumb");
        }

        private static Thumb GetMiddleThumb(RangeSlider rangeSlider)
        {
            if (rangeSlider == null)
            {
                throw new ArgumentNullException("rangeSlider");
            }

            return rangeSlider.FindChild<Thumb>("PART_CentralThumb");
        }

        /// <summary>
        /// Snaps the lower thumb, and thus the element's maximum scale, to the found point: the
        /// slider gets the point's slider value and the element its real scale value. If the
        /// slider's own Minimum end is closer than the point and within tolerance (or tolerance is
        /// NaN), the thumb goes to that end instead, the scale becomes 0.0 and false is returned so
        /// no snap line is drawn. Example: LowerValue 0.1, Minimum 0, point at 0.24, tolerance
        /// 0.15: 0.1 is under both limits, so the end wins.
        /// </summary>
        private bool SnapMaximum(SnappingPointInfo activeSnappingPoint, RangeSlider rangeSlider)
        {
            var result = true;
            var minimum = activeSnappingPoint.ScaleValue;
            var value = activeSnappingPoint.Target.Value;
            var diffMinimumToClosest = System.Math.Abs(rangeSlider.LowerValue - rangeSlider.Minimum);
            var diffMinimumToActiveSnappingPoint = System.Math.Abs(rangeSlider.LowerValue - activeSnappingPoint.ScaleValue);

            if ((double.IsNaN(_snappingTolerance) || diffMinimumToClosest < _snappingTolerance) && diffMinimumToClosest < diffMinimumToActiveSnappingPoint)
            {
                minimum = rangeSlider.Minimum;
                value = 0.0;
                result = false;
            }

            rangeSlider.LowerValue = minimum;

            GetTocElement(rangeSlider).SetMaximumScale(value);

            return result;
        }

        /// <summary>
        /// Mirror of SnapMaximum for the upper thumb and the element's minimum scale, competing
        /// with the slider's Maximum end; that case stores 0.0 and returns false.
        /// </summary>
        private bool SnapMinimum(SnappingPointInfo activeSnappingPoint, RangeSlider rangeSlider)
        {
            var result = true;
            var maximum = activeSnappingPoint.ScaleValue;
            var value = activeSnappingPoint.Target.Value;
            var diffMaximumToClosest = System.Math.Abs(rangeSlider.UpperValue - rangeSlider.Maximum);
            var diffMaximumToActiveSnappingPoint = System.Math.Abs(rangeSlider.UpperValue - activeSnappingPoint.ScaleValue);

            if ((double.IsNaN(_snappingTolerance) || diffMaximumToClosest < _snappingTolerance) && diffMaximumToClosest < diffMaximumToActiveSnappingPoint)
            {
                maximum = rangeSlider.Maximum;
                value = 0.0;
                result = false;
            }

            rangeSlider.UpperValue = maximum;

            GetTocElement(rangeSlider).SetMinimumScale(value);

            return result;
        }

        /// <summary>
        /// The sliders and thumbs are bound to one element each; both overloads cast their
        /// DataContext.
        /// </summary>
        private static TocElement GetTocElement(RangeSlider rangeSlider)
        {
            return (TocElement)rangeSlider.DataContext;
        }

        private static TocElement GetTocElement(Thumb thumb)
        {
            return (TocElement)thumb.DataContext;
        }

        /// <summary>
        /// True when both points exist and their real scale values lie exactly distance apart,
        /// within 0.00001. Example: 1000 and 5000 with distance 4000 give |4000 - 4000| = 0, so
        /// true.
        /// </summary>
        private static bool CheckDistanceBetweenSnappingPoints(SnappingPointInfo point1, SnappingPointInfo point2, double distance)
        {
            if (point1 == null || point2 == null)
            {
                return false;
            }

            return System.Math.Abs(System.Math.Abs(point1.Target.Value - point2.Target.Value) - distance) < 0.00001;
        }

        /// <summary>
        /// A null values array clears the ticks; the bar is hidden rather than collapsed, so the
        /// layout keeps its space.
        /// </summary>
        private void UpdateSnappingLinesOverlay(bool showOverlay, params double[] values)
        {
            SnappingLineBar.Ticks = values != null ? new DoubleCollection(values) : null;
            SnappingLineBar.Visibility = showOverlay ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Builds a vertical screenshot group from the table of contents' scroll viewer and the
        /// right-aligned labels and scale bar grids, painted over the window background, and hands
        /// it to the options button.
        /// </summary>
        private void SetupScreenshotDescriptor()
        {
            var groupDescriptor = new Screenshot.XtElementScreenshotDescriptorsGroup(Orientation.Vertical)
            {
                BackgroundGetter = () => Background
            };

            groupDescriptor.Elements.AddRange(new Screenshot.XtElementScreenshotDescriptor[]
            {
                new Screenshot.XtElementScreenshotDescriptor(toc.FindChildren<ScrollViewer>(true).FirstOrDefault()),
                new Screenshot.XtElementScreenshotDescriptor(LabelsGrid){ HorizontalAlignment = HorizontalAlignment.Right },
                new Screenshot.XtElementScreenshotDescriptor(ScaleBarGrid){ HorizontalAlignment = HorizontalAlignment.Right }
            });

            ButtonListOptions.ScreenshotDescriptor = groupDescriptor;
        }

        /// <summary>
        /// Runs only when the option to move child ranges is on. It first keeps the dragged range
        /// inside the display bounds cached at drag start while keeping its slider width, then
        /// moves each descendant's display bounds so their distance to the parent's stays as
        /// recorded.
        /// </summary>
        private void MoveChildRanges(RangeSlider rangeSlider, double displayRangeWidth, TocElement parentTocElement)
        {
            var moveChildRangesWithParent = ViewModel.MoveChildRangesWithParent;

            if (!moveChildRangesWithParent)
            {
                return;
            }

            var lowerValue = rangeSlider.LowerValue;
            var oldDisplayMaximumScale = _displayMaximumScale;

            // Lower thumb past the cached maximum bound: pin it there and rebuild the upper value
            // from the width.
            if (lowerValue < oldDisplayMaximumScale)
            {
                rangeSlider.LowerValue = oldDisplayMaximumScale;
                rangeSlider.UpperValue = _displayMaximumScale + displayRangeWidth;
            }

            // Upper thumb past the cached minimum bound: pin it there and rebuild the lower value
            // from the width.
            if (rangeSlider.UpperValue > _displayMinimumScale)
            {
                rangeSlider.UpperValue = _displayMinimumScale;
                rangeSlider.LowerValue = _displayMinimumScale - displayRangeWidth;
            }

            foreach (var offset in _tocElementOffsets)
            {
                var childTocElement = offset.Element;

                // Move maximum scale with parent if offset from its parent is valid

                if (!double.IsNaN(offset.MaximumOffset))
                {
                    // Offsets were taken as parent minus child, so this restores the same gap;
                    // e.g. parent at 3.0 with offset 0.5 puts the child at 2.5.
                    childTocElement.DisplayMaximumScale = parentTocElement.DisplayMaximumScale - offset.MaximumOffset;
                }

                // Move minimum scale with parent if offset from its parent is valid

                if (!double.IsNaN(offset.MinimumOffset))
                {
                    childTocElement.DisplayMinimumScale = parentTocElement.DisplayMinimumScale + offset.MinimumOffset;
                }
            }
        }

        /// <summary>
        /// Detaches both lifetime handlers.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoaded;
            Unloaded -= OnUnloaded;
        }

        /// <summary>
        /// Sets up the bound editor so a click outside closes it and it uses the custom placement,
        /// hooks a one-shot render handler and records that the window was opened.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ScaleRangeBoundEditingPopup.StaysOpen = false;

            ScaleRangeBoundEditingPopup.Placement = PlacementMode.Custom;

            // Declared as null first so the lambda can unsubscribe itself by name.
            EventHandler onContentRendered = null;

            onContentRendered = async (renderedSender, __) =>
            {
                ((Window)renderedSender).ContentRendered -= onContentRendered;

                // Queued at ContextIdle so open-time tracking stops only after the first render
                // and pending higher-priority work are processed.
                await Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() => StatisticsRegistry.StopTracking(StatisticsName, StatisticsPropertyType.OpenTime)));
            };

            ContentRendered += onContentRendered;

            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.Open, 1);

            SetupScreenshotDescriptor();
        }

        /// <summary>
        /// The close request can still be cancelled by the save prompt in OnClosing; the
        /// closed-by-user statistics are written after the request either way.
        /// </summary>
        private void OnCloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;

            SystemCommands.CloseWindow(this);
            _closedByUserStatisticsHelper.WriteStatistics();
        }

        private void OnCloseCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Opens the help topic whose id is derived from the tool's name and counts the help
        /// request.
        /// </summary>
        private void OnHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            HelpService.Instance.ShowHelpTopicById(null, ErrorCodeMap2.GetErrorCode(XtSingleton<XtMapScaleManagerTool>.Instance.Name));

            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.HelpGeneral, 1);
        }

        private void OnHelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Saves only when changes exist; a failure is logged and recorded as Failed but the window
        /// still closes. With no changes no run result is recorded here. Clearing the
        /// closed-by-user statistics and forcing the close skips both the user-close record and the
        /// save prompt.
        /// </summary>
        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as MapScaleManagerViewModel;

            if (viewModel != null)
            {
                if (viewModel.Changes?.Any() ?? false)
                {
                    try
                    {
                        viewModel.Save();

                        StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult, RunResultType.Success);
                    }
                    catch (Exception ex)
                    {
                        StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.RunResult, RunResultType.Failed);

                        Logger.Error(ex, SoldeVik.IxdaVan.UI.Properties.Resources.SaveChangesErrorLogMessage);
                    }
                }
            }

            _closedByUserStatisticsHelper.ClearStatistics();

            CloseWindow(force: true);
        }

        /// <summary>
        /// The lower thumb edits the maximum bound, so its tooltip is the maximum one.
        /// </summary>
        private void OnScaleRangeSliderLowerThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            SetupSnapping(sender as RangeSlider);
            SetupDragToolTip(e.OriginalSource as Thumb, ScaleRangeBound.Maximum);
        }

        /// <summary>
        /// The upper thumb edits the minimum bound.
        /// </summary>
        private void OnScaleRangeSliderUpperThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            SetupSnapping(sender as RangeSlider);
            SetupDragToolTip(e.OriginalSource as Thumb, ScaleRangeBound.Minimum);
        }

        /// <summary>
        /// Prepares a whole-range drag: records each descendant's display offsets from this
        /// element, narrows the allowed display bounds by the largest offsets, opens both tooltips
        /// and caches snapping. Tooltips go above the left thumb and below the right one so they do
        /// not cover each other.
        /// </summary>
        private void OnScaleRangeSliderCentralThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            var rangeSlider = (RangeSlider)sender;
            var tocElement = GetTocElement(rangeSlider);

            // Offsets are parent minus child for the maximum and child minus parent for the
            // minimum, or NaN when the child's bound is not specified; e.g. parent 3.0 and child
            // 2.5 give a maximum offset of 0.5.
            _tocElementOffsets = TocElement.FlattenChildren(tocElement).Select(o => new TocElementOffset(o, (XtMapScaleManagerTool.IsScaleSpecified(o.MaximumScale) ? tocElement.DisplayMaximumScale - o.DisplayMaximumScale : Double.NaN), (XtMapScaleManagerTool.IsScaleSpecified(o.MinimumScale) ? o.DisplayMinimumScale - tocElement.DisplayMinimumScale : Double.NaN))).ToList();
            // Narrowing by the largest offsets lets the clamp in MoveChildRanges keep descendants
            // inside the display range too; e.g. display minimum 10 with offsets 0.5 and 1.2 gives
            // 8.8. With no valid offsets the bound is unchanged.
            _displayMinimumScale = ViewModel.DisplayMinimumScale - _tocElementOffsets.Select(o => o.MinimumOffset).Where(o => !double.IsNaN(o)).DefaultIfEmpty(0.0).Max();
            _displayMaximumScale = ViewModel.DisplayMaximumScale + _tocElementOffsets.Select(o => o.MaximumOffset).Where(o => !double.IsNaN(o)).DefaultIfEmpty(0.0).Max();

            SetupDragToolTip(GetLeftThumb(rangeSlider), ScaleRangeBound.Maximum);
            SetupDragToolTip(GetRightThumb(rangeSlider), ScaleRangeBound.Minimum, showAboveThumb: false);
            SetupSnapping(rangeSlider);
        }

        private void OnScaleRangeSliderLowerThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            var rangeSlider = (RangeSlider)sender;
            var tocElement = GetTocElement(rangeSlider);

            // Called before the swap check, on every delta of this drag.
            tocElement.TurnMaximumScaleOffsetOn();

            // After a swap the other thumb continues the drag, so this delta does no snapping.
            if (SwapThumbsOnDrag(rangeSlider, rightToLeft: false))
            {
                return;
            }
            
            // Relocate tool tip after value changes
            RelocateDragToolTip(ScaleRangeBound.Maximum);

            // An unspecified maximum never snaps.
            var valueToCheck = (XtMapScaleManagerTool.IsScaleSpecified(tocElement.MaximumScale) ) ? rangeSlider.LowerValue : (double?)null;
            var findResult = valueToCheck != null ? FindActiveSnappingPoint(valueToCheck.Value, tocElement) : null;
            var snapped = findResult != null && SnapMaximum(findResult, rangeSlider);

            // The snap line marks the point's real scale value; when no snap happened the bar is
            // hidden and its old ticks are left.
            if (snapped)
            {
                SnappingLineBar.Ticks = new DoubleCollection(new[] { findResult.Target.Value });
            }

            SnappingLineBar.Visibility = snapped ? Visibility.Visible : Visibility.Hidden;

            // The tooltip shows the snapping point only when the thumb snapped to it, not when it
            // went to the slider end.
            UpdateMaximumDragToolTipContent(tocElement, snapped ? findResult?.Target : null);
        }

        /// <summary>
        /// Mirror of OnScaleRangeSliderLowerThumbDragDelta for the upper thumb and the minimum
        /// bound.
        /// </summary>
        private void OnScaleRangeSliderUpperThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            var rangeSlider = (RangeSlider)sender;
            var tocElement = GetTocElement(rangeSlider);

            tocElement.TurnMinimumScaleOffsetOn();

            if (SwapThumbsOnDrag(rangeSlider, rightToLeft: true))
            {
                return;
            }

            // Relocate tool tip after value changes
            RelocateDragToolTip(ScaleRangeBound.Minimum);

            var valueToCheck = (XtMapScaleManagerTool.IsScaleSpecified(tocElement.MinimumScale) ) ? rangeSlider.UpperValue : (double?)null;
            var findResult = valueToCheck != null ? FindActiveSnappingPoint(valueToCheck.Value, tocElement) : null;
            var snapped = findResult != null && SnapMinimum(findResult, rangeSlider);

            if (snapped)
            {
                SnappingLineBar.Ticks = new DoubleCollection(new[] { findResult.Target.Value });
            }

            SnappingLineBar.Visibility = snapped ? Visibility.Visible : Visibility.Hidden;

            UpdateMinimumDragToolTipContent(tocElement, snapped ? findResult?.Target : null);
        }

        /// <summary>
        /// Moves the whole range: finds a snap candidate for each bound, snaps the nearer one,
        /// moves the other thumb to keep the width, and counts the other bound as snapped too if
        /// its candidate is exactly the range width away. Then descendants follow and the tooltips
        /// update.
        /// </summary>
        private void OnScaleRangeSliderCentralThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            var rangeSlider = (RangeSlider)sender;

            // Relocate tool tip after value changes
            RelocateDragToolTip(ScaleRangeBound.Maximum);
            RelocateDragToolTip(ScaleRangeBound.Minimum);

            var tocElement = GetTocElement(rangeSlider);

            // Unspecified bounds fall back to the view model's limits, so rangeWidth is always
            // measured in real scale units.
            var minimumScale = XtMapScaleManagerTool.IsScaleSpecified(tocElement.MinimumScale) ? tocElement.MinimumScale : ViewModel.MinimumScale;
            var maximumScale = XtMapScaleManagerTool.IsScaleSpecified(tocElement.MaximumScale) ? tocElement.MaximumScale : ViewModel.MaximumScale;
            var rangeWidth = Math.Abs(minimumScale - maximumScale);
            var displayRangeWidth = Math.Abs(tocElement.DisplayMinimumScale - tocElement.DisplayMaximumScale);
            // The cached display bounds are turned back into real scale values for the range
            // filter below.
            var rangeMaximum = Scale.ConvertFromScaleBase(_displayMaximumScale);
            var rangeMinimum = Scale.ConvertFromScaleBase(_displayMinimumScale);

            // A maximum candidate is accepted only if the minimum, moved along with it, stays
            // within the view model's minimum scale and the point lies in the allowed range.
            // Example: width 4000 and a limit of 100000 reject a point at 97000, since 97000 +
            // 4000 exceeds the limit.
            var maximumFindResult = XtMapScaleManagerTool.IsScaleSpecified(tocElement.MaximumScale) ? FindActiveSnappingPoint(rangeSlider.LowerValue, tocElement, p => (p.Value + rangeWidth <= ViewModel.MinimumScale) && XtMapScaleManagerTool.IsScaleInRange(p.Value, rangeMinimum, rangeMaximum)) : null;
            // Mirror filter for the minimum: the maximum moved along with it must not fall below
            // the view model's maximum scale.
            var minimumFindResult = XtMapScaleManagerTool.IsScaleSpecified(tocElement.MinimumScale) ? FindActiveSnappingPoint(rangeSlider.UpperValue, tocElement, p => (p.Value - rangeWidth >= ViewModel.MaximumScale) && XtMapScaleManagerTool.IsScaleInRange(p.Value, rangeMinimum, rangeMaximum)) : null;
            var findResult = new DoubleCollection();
            // The maximum bound wins ties in distance.
            var snapMaximumFirst = maximumFindResult != null && (minimumFindResult == null || maximumFindResult.Distance <= minimumFindResult.Distance);
            var maximumSnapped = snapMaximumFirst && SnapMaximum(maximumFindResult, rangeSlider);

            // Runs even when SnapMaximum went to the slider end, so the range width is kept in
            // both cases.
            if (snapMaximumFirst)
            {
                rangeSlider.UpperValue = rangeSlider.LowerValue + displayRangeWidth;
            }

            // At most one bound snaps directly per delta; the other can only be matched by the
            // distance check below.
            var snapMinimumFirst = !snapMaximumFirst && minimumFindResult != null && (maximumFindResult == null || minimumFindResult.Distance <= maximumFindResult.Distance);
            var minimumSnapped = snapMinimumFirst && SnapMinimum(minimumFindResult, rangeSlider);

            if (snapMinimumFirst)
            {
                rangeSlider.LowerValue = rangeSlider.UpperValue - displayRangeWidth;
            }

            if (maximumSnapped)
            {
                // Maximum snapped then check minimum
                findResult.Add(maximumFindResult.Target.Value);

                // E.g. maximum snapped at 1000 and minimum candidate at 5000 with width 4000: both
                // are marked and both lines drawn.
                if (minimumFindResult != null && CheckDistanceBetweenSnappingPoints(minimumFindResult, maximumFindResult, rangeWidth))
                {
                    minimumSnapped = true;

                    findResult.Add(minimumFindResult.Target.Value);
                }
            }
            else if (minimumSnapped)
            {
                findResult.Add(minimumFindResult.Target.Value);

                if (maximumFindResult != null && CheckDistanceBetweenSnappingPoints(minimumFindResult, maximumFindResult, rangeWidth))
                {
                    maximumSnapped = true;

                    findResult.Add(maximumFindResult.Target.Value);
                }
            }

            // An empty collection leaves the bar hidden.
            SnappingLineBar.Ticks = findResult;
            SnappingLineBar.Visibility = findResult != null && findResult.Count > 0 ? Visibility.Visible : Visibility.Hidden;

            // Descendants move after snapping so they follow the parent's final position for this
            // delta.
            MoveChildRanges(rangeSlider, displayRangeWidth, tocElement);

            UpdateMaximumDragToolTipContent(tocElement, maximumSnapped ? maximumFindResult?.Target : null);
            UpdateMinimumDragToolTipContent(tocElement, minimumSnapped ? minimumFindResult?.Target : null);
        }

        /// <summary>
        /// Hides the snap line, counts a maximum-bound drag edit, closes the tooltips, then lets
        /// the element fit its unspecified scales to its parent.
        /// </summary>
        private void OnScaleRangeSliderLowerThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            SnappingLineBar.Visibility = Visibility.Hidden;

            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.MaxBoundEditByDrag, 1);

            DestroyDragToolTips();

            GetTocElement((RangeSlider)sender).FitUnspecifiedScalesToParent();
        }

        /// <summary>
        /// Same as the lower-thumb completion, but counted as a minimum-bound drag edit.
        /// </summary>
        private void OnScaleRangeSliderUpperThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            SnappingLineBar.Visibility = Visibility.Hidden;

            DestroyDragToolTips();

            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.MinBoundEditByDrag, 1);

            GetTocElement((RangeSlider)sender).FitUnspecifiedScalesToParent();
        }

        /// <summary>
        /// Also fits every descendant recorded at drag start, then drops the offsets; this
        /// completion adds no drag-edit count.
        /// </summary>
        private void OnScaleRangeSliderCentralThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            SnappingLineBar.Visibility = Visibility.Hidden;

            DestroyDragToolTips();

            GetTocElement((RangeSlider)sender).FitUnspecifiedScalesToParent();
            foreach (var offset in _tocElementOffsets)
            {
                offset.Element.FitUnspecifiedScalesToParent();
            }

            _tocElementOffsets = null;
        }

        /// <summary>
        /// Marked handled so the double click goes no further than opening the editor for the
        /// maximum bound.
        /// </summary>
        private void OnLeftThumbPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenScaleRangeBoundEditingPopup((Thumb)sender, ScaleRangeBound.Maximum);

            e.Handled = true;
        }

        /// <summary>
        /// The right thumb's editor edits the minimum bound.
        /// </summary>
        private void OnRightThumbPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenScaleRangeBoundEditingPopup((Thumb)sender, ScaleRangeBound.Minimum);

            e.Handled = true;
        }

        /// <summary>
        /// Swallows double clicks on the central thumb, which has no editor.
        /// </summary>
        private void OnMiddleThumbPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Escape closes the editor without changes. Enter parses the text and applies it to the
        /// bound stored in the popup's Tag, swapping the two bounds when the typed value passes the
        /// opposite one. Then it notifies about parent-range changes and closes the editor.
        /// </summary>
        private void OnScaleRangeBoundEditorKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                {
                    ScaleRangeBoundEditingPopup.IsOpen = false;

                    e.Handled = true;

                    return;
                }

                case Key.Enter:
                {
                    var bound = (ScaleRangeBound)ScaleRangeBoundEditingPopup.Tag;
                    var tocElement = (TocElement)ScaleRangeBoundEditingPopup.DataContext;
                    var scaleText = ((TextBox)sender).Text;
                    var scale = XtMapScaleManagerTool.StringToScale(scaleText);
                    var scaleSpecified = XtMapScaleManagerTool.IsScaleSpecified(scale);
                    var minimumScale = tocElement.MinimumScale;
                    var minimumScaleKind = tocElement.MinimumScaleKind;
                    var minimumScaleSpecified = XtMapScaleManagerTool.IsScaleSpecified(minimumScale);
                    var maximumScale = tocElement.MaximumScale;
                    var maximumScaleKind = tocElement.MaximumScaleKind;
                    var maximumScaleSpecified = XtMapScaleManagerTool.IsScaleSpecified(maximumScale);
                    
                    switch (bound)
                    {
                        case ScaleRangeBound.Maximum:
                        {
                            // Typed maximum at or past the specified minimum: bounds swap, e.g.
                            // minimum 5000 and typed 8000 give maximum 5000 with the old minimum's
                            // kind and minimum 8000 as SpecifiedClosed. The keyboard-edit counter
                            // is not incremented on this path.
                            if (scaleSpecified && minimumScaleSpecified && XtMapScaleManagerTool.IsScaleEqualOrGreater(scale, minimumScale))
                            {
                                tocElement.MaximumScale = minimumScale;
                                tocElement.MinimumScale = scale;
                                tocElement.MinimumScaleKind = ScaleRangeBoundKind.SpecifiedClosed;
                                tocElement.MaximumScaleKind = minimumScaleKind;
                            }
                            else
                            {
                                // An unspecified value is stored with the bound's kind unchanged;
                                // only a specified one becomes SpecifiedClosed and is counted.
                                tocElement.MaximumScale = scale;

                                if (scaleSpecified)
                                {
                                    tocElement.MaximumScaleKind = ScaleRangeBoundKind.SpecifiedClosed;

                                    StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.MaxBoundEditByKeyboard, 1);
                                }
                            }

                            break;
                        }

                        case ScaleRangeBound.Minimum:
                        {
                            // Mirror for the minimum: a typed value at or past the specified
                            // maximum swaps the bounds.
                            if (scaleSpecified && maximumScaleSpecified && XtMapScaleManagerTool.IsScaleEqualOrLess(scale, maximumScale))
                            {
                                tocElement.MinimumScale = maximumScale;
                                tocElement.MaximumScale = scale;
                                tocElement.MaximumScaleKind = ScaleRangeBoundKind.SpecifiedClosed;
                                tocElement.MinimumScaleKind = maximumScaleKind;
                            }
                            else
                            {
                                tocElement.MinimumScale = scale;

                                if (scaleSpecified)
                                {
                                    tocElement.MinimumScaleKind = ScaleRangeBoundKind.SpecifiedClosed;

                                    StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.MinBoundEditByKeyboard, 1);
                                }
                            }

                            break;
                        }
                    }

                    tocElement.NotifyOutOfParentScalesChanged();

                    ScaleRangeBoundEditingPopup.IsOpen = false;

                    e.Handled = true;

                    return;
                }
            }
        }

        /// <summary>
        /// The sender may be the scroll viewer itself or an element containing one. Overlay, labels
        /// and scale bar grids get a right margin of the vertical scroll bar's width plus 1 while
        /// it is visible, else 1, so they line up with the list content; e.g. a 17-unit bar gives
        /// 18.
        /// </summary>
        private void OnTocScrollChanged(object sender, RoutedEventArgs e)
        {
            var tocScrollViewer = sender as ScrollViewer;
            var tocScrollViewerToCheck = tocScrollViewer ?? ((FrameworkElement)sender).FindChildren<ScrollViewer>(true).FirstOrDefault();

            if (tocScrollViewerToCheck == null)
            {
                return;
            }

            var scrollBarVisible = tocScrollViewerToCheck.ComputedVerticalScrollBarVisibility == Visibility.Visible;
            var scrollBar = tocScrollViewerToCheck.FindChildren<ScrollBar>(true).FirstOrDefault(sb => sb.Orientation == Orientation.Vertical);
            var overlaysGridMarginRight = scrollBar != null && scrollBarVisible ? scrollBar.ActualWidth + 1.0 : 1.0;

            ThicknessHelper.SetMarginRight(OverlaysGrid, overlaysGridMarginRight);
            ThicknessHelper.SetMarginRight(LabelsGrid, overlaysGridMarginRight);
            ThicknessHelper.SetMarginRight(ScaleBarGrid, overlaysGridMarginRight);
        }

        /// <summary>
        /// Gives the content presenter the same 1-unit right margin that the overlay grids use when
        /// no scroll bar shows.
        /// </summary>
        private void OnTocScrollViewerLoaded(object sender, RoutedEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            var scrollContentPresenter = scrollViewer.FindChild<ScrollContentPresenter>("PART_ScrollContentPresenter");

            scrollContentPresenter.Margin = new Thickness(0, 0, 1, 0);
        }

        /// <summary>
        /// Visible elements are highlighted only while the current-scale slider is dragged; the
        /// flag is reset on drag completion.
        /// </summary>
        private void OnCurrentScaleSliderDragStarted(object sender, DragStartedEventArgs e)
        {
            ViewModel.HighlightVisibleElements = true;

            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.CurrentScaleChangedByDrag, 1);
        }

        private void OnCurrentScaleSliderDragCompleted(object sender, DragCompletedEventArgs e)
        {
            ViewModel.HighlightVisibleElements = false;
        }

        /// <summary>
        /// Only a click with ClickCount exactly 2 opens the current-scale editor, filled with the
        /// formatted current scale and focused.
        /// </summary>
        private void OnCurrentScaleTextBlockMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
            {
                return;
            }

            CurrentScaleEditingPopup.IsOpen = true;
            CurrentScaleTextBox.Text = XtMapScaleManagerTool.ScaleToString(ViewModel.CurrentScale);

            Keyboard.Focus(CurrentScaleTextBox);
        }

        /// <summary>
        /// Enter parses the text and assigns it directly to the view model's current scale, closes
        /// the editor and counts a keyboard change; Escape closes it without change.
        /// </summary>
        private void OnCurrentScaleTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                {
                    CurrentScaleEditingPopup.IsOpen = false;

                    e.Handled = true;

                    return;
                }

                case Key.Enter:
                {
                    var text = ((TextBox)sender).Text;

                    ViewModel.CurrentScale = XtMapScaleManagerTool.StringToScale(text);

                    CurrentScaleEditingPopup.IsOpen = false;

                    e.Handled = true;

                    StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.CurrentScaleChangedByKeyboard, 1);

                    break;
                }
            }
        }
        
        #region XAML event handlers

        /// <summary>
        /// The adorner goes on the root grid's adorner layer; the leave handler removes the first
        /// one found for the same thumb.
        /// </summary>
        public void OnBoundThumbMouseEnter(object sender, MouseEventArgs e)
        {
            var thumb = (Thumb)sender;

            AdornerLayer.GetAdornerLayer(WindowRootGrid).Add(new BoundThumbAdorner(thumb));
        }

        public void OnBoundThumbMouseLeave(object sender, MouseEventArgs e)
        {
            var thumb = (Thumb)sender;
            var adornerLayer = AdornerLayer.GetAdornerLayer(WindowRootGrid);

            adornerLayer.Remove(adornerLayer.GetAdorners(thumb).OfType<BoundThumbAdorner>().FirstOrDefault());
        }

        #endregion XAML event handlers

        /// <summary>
        /// Counts each opening of the options popup.
        /// </summary>
        private void OnOptionsPopupOpened(object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.OptionsOpen, 1);
        }

        /// <summary>
        /// Result of a snapping search: the point, its value in slider units and its distance from
        /// the dragged value in slider units. Immutable once created.
        /// </summary>
        private sealed class SnappingPointInfo
        {
            private readonly SnappingPoint _snappingPoint;
            private readonly double _value;
            private readonly double _difference;

            public SnappingPointInfo(SnappingPoint snappingPoint, double value, double difference)
            {
                _snappingPoint = snappingPoint;
                _value = value;
                _difference = difference;
            }

            public SnappingPoint Target
            {
                get
                {
                    return _snappingPoint;
                }
            }

            public double ScaleValue
            {
                get
                {
                    return _value;
                }
            }

            public double Distance
            {
                get
                {
                    return _difference;
                }
            }
        }

        /// <summary>
        /// A descendant element and its display offsets from the dragged parent, taken at central
        /// drag start; NaN marks a bound that was not specified and is not moved.
        /// </summary>
        private sealed class TocElementOffset
        {
            private readonly TocElement _tocElement;
            private readonly double _maximumOffset;
            private readonly double _minimumOffset;

            public TocElementOffset(TocElement tocElement, double maximumOffset, double minimumOffset)
            {
                _tocElement = tocElement;
                _maximumOffset = maximumOffset;
                _minimumOffset = minimumOffset;
            }

            public TocElement Element
            {
                get
                {
                    return _tocElement;
                }
            }

            public double MaximumOffset
            {
                get
                {
                    return _maximumOffset;
                }
            }

            public double MinimumOffset
            {
                get
                {
                    return _minimumOffset;
                }
            }
        }
    }
}
