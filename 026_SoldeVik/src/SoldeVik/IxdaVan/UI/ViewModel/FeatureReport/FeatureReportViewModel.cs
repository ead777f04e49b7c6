/*
 * Holds the state of an on-screen feature report and drives its paging, zoom, export and printing.
 * CreateReport or PopulateNewReport builds a Report from the identified features, and every other
 * member reads that shared report. Changes to the page, scale, display type or content end in
 * RequestPublication, which raises PublicationRequested. Drawing goes through PublishReport, which
 * hands one page at one scale to a DrawingPublisher. The Word and PDF exports get their target
 * path from whatever handler is attached to RequestSaveFileDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.FeatureReport;
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.UI.ViewModel.FeatureReport
{
    public sealed class FeatureReportViewModel : XtBaseVM, IErrorHandler
    {
        /// <summary>
        /// Raised by RequestPublication after any change that alters what the current page looks
        /// like.
        /// </summary>
        public EventHandler PublicationRequested;

        private SaveFileDialog _saveFileDialog;
        private string _title;
        private string _statisticsName;
        private ICommand _setDisplayTypeCommand;
        private bool _inZoom;
        private ReportDisplayType _displayType = ReportDisplayType.FitToWidth;
        private double _scale = 1;
        private ICommand _setScaleCommand;
        private ICommand _zoomInCommand;
        private ICommand _zoomOutCommand;
        private Report _report;
        private List<XtFeatureIdentifyObject> _currentFeatures = new List<XtFeatureIdentifyObject>();
        private string _filePath;
        private int _currentPage = 1;
        private ICommand _helpCommand;
        private ICommand _refreshCommand;
        private ICommand _exportToWordCommand;
        private ICommand _exportToPdfCommand;
        private ICommand _printCommand;
        private ICommand _nextPageCommand;
        private ICommand _prevPageCommand;
        private ICommand _firstPageCommand;
        private ICommand _lastPageCommand;

        /// <summary>
        /// Subscribers are kept in _saveFileDialog so the export commands can call it and use the
        /// returned path. With no subscriber the call yields null, and the export returns without
        /// doing anything.
        /// </summary>
        public event SaveFileDialog RequestSaveFileDialog
        {
            add => _saveFileDialog = (SaveFileDialog) Delegate.Combine(_saveFileDialog, value);
            remove => _saveFileDialog = (SaveFileDialog) Delegate.Remove(_saveFileDialog, value);
        }

        public FeatureReportViewModel()
        {
            SettingsVM = new FeatureReportSettingsViewModel(this);
        }

        #region TITLE

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string StatisticsName
        {
            get => _statisticsName;
            set
            {
                _statisticsName = value;
                // Forwarded to the settings view model. No change notification is raised for this
                // property.
                SettingsVM.StatisticsName = value;
            }
        }

        #endregion //TITLE

        public FeatureReportSettingsViewModel SettingsVM { get; }

        #region REPORT_DISPLAY_TYPE

        public ReportDisplayType DisplayType
        {
            get => _displayType;
            set => SetProperty(ref _displayType, value);
        }

        /// <summary>
        /// The parameter must be a boxed ReportDisplayType; any other type throws
        /// InvalidCastException, which is logged. The finally block clears InZoom even when that
        /// happens.
        /// </summary>
        public ICommand SetDisplayTypeCommand => _setDisplayTypeCommand ?? (_setDisplayTypeCommand =
            new RelayCommand(param =>
            {
                try
                {
                    DisplayType = (ReportDisplayType) param;
                    OnPropertyChanged("Scale");
                    RequestPublication();
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }
                finally
                {
                    InZoom = false;
                }
            }));

        #endregion //REPORT_DISPLAY_TYPE

        #region ZOOM

        public bool InZoom
        {
            get => _inZoom;
            set => SetProperty(ref _inZoom, value);
        }

        public double Scale
        {
            get => _scale;
            set
            {
                // Clamps to the range MinScale to MaxScale, so 5 becomes 4 and 0.05 becomes 0.1.
                if (value < MinScale)
                    value = MinScale;
                else if (value > MaxScale)
                    value = MaxScale;

                // SetProperty returns false when the clamped value equals the stored one, and in
                // that case ScaleStr is not re-announced.
                if (!SetProperty(ref _scale, value)) return;
                OnPropertyChanged("ScaleStr");
            }
        }

        public double MinScale { get; } = 0.1;

        public double MaxScale { get; } = 4;

        /// <summary>
        /// The "0%" format multiplies by 100, so 1.25 is shown as "125%".
        /// </summary>
        public string ScaleStr => Scale.ToString("0%");

        public void UpdateScale(int sign)
        {
            // Switching to the Scale display type makes the new zoom level apply instead of a fit
            // mode.
            Scale = GetNewScale(Scale, 0.1, sign);
            DisplayType = ReportDisplayType.Scale;
            RequestPublication();
        }

        /// <summary>
        /// Snaps the scale to the next multiple of scaleStep in the direction of sign, skipping any
        /// multiple that lies within 0.025 of the current value. With step 0.1: from 1.23 zoom in
        /// gives 1.3 and zoom out gives 1.2; from 1.28 zoom in gives 1.4; from 1.22 zoom out gives
        /// 1.1. No clamping happens here; the Scale setter does it.
        /// </summary>
        private double GetNewScale(double currentScale, double scaleStep, int sign)
        {
            // Truncating toward zero can land one below the intended multiple (0.3/0.1 evaluates
            // just under 3). The delta is then close to a full step, and the 0.025 margins still
            // lead to the expected neighbour.
            var basis = (int) (currentScale / scaleStep);
            var delta = currentScale - scaleStep * basis;
            double newScale;

            if (sign > 0 && delta > scaleStep - 0.025)
                newScale = (basis + 2) * scaleStep;
            else if (sign < 0 && delta > 0.025)
                newScale = basis * scaleStep;
            else
                newScale = (basis + sign) * scaleStep;

            return newScale;
        }


        public ICommand SetScaleCommand => _setScaleCommand ?? (_setScaleCommand = new RelayCommand((Action<object>)
            (param =>
            {
                try
                {
                    // The parameter must be a boxed double; a boxed int throws
                    // InvalidCastException here, which is logged.
                    Scale = (double) param;
                    DisplayType = ReportDisplayType.Scale;
                    RequestPublication();
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }
                finally
                {
                    InZoom = false;
                }
            })));

        public ICommand ZoomInCommand => _zoomInCommand ?? (_zoomInCommand = new RelayCommand(param =>
        {
            try
            {
                UpdateScale(1);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }));

        public ICommand ZoomOutCommand => _zoomOutCommand ?? (_zoomOutCommand = new RelayCommand(param =>
        {
            try
            {
                UpdateScale(-1);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }));

        #endregion //ZOOM

        public void CreateReport(string title, string filePath, IEnumerable<XtFeatureIdentifyObject> identifyObjects,
            bool clear)
        {
            Logger.Info("Create report - File: " + filePath);

            Title = title;
            // The report must exist before the settings flags below read _report.Features.
            PopulateNewReport(filePath, identifyObjects, clear);

            RequestPublication();
            // Makes WPF re-query CanExecute at once, so the page navigation commands reflect the
            // new report.
            CommandManager.InvalidateRequerySuggested();

            // Each unit refresh runs after the coordinate-system flag set just before it.
            SettingsVM.HasUnknownCS = _report.Features.Any(x => x.Shape.CoordinateSystem.SpatialReferenceType == XtSpatialReferenceType.Unknown);
            SettingsVM.RefreshSourceUnits();

            SettingsVM.HasGeographicCS =
                _report.Features.Any(x => x.Shape.CoordinateSystem.SpatialReferenceType == XtSpatialReferenceType.Geographic);

            SettingsVM.RefreshOutputUnits();
            SettingsVM.UpdateStyles(_report.Styles);
        }

        internal Report Report => _report;

        /// <summary>
        /// Features accumulate across calls. Passing clear, or a different file path, empties the
        /// list and returns to page 1; otherwise the current page is kept. The Report is then
        /// rebuilt from the whole list.
        /// </summary>
        internal void PopulateNewReport(string filePath, IEnumerable<XtFeatureIdentifyObject> identifyObjects,
            bool clear)
        {
            var currentPage = _currentPage;
            // On the first call _filePath is null, so any non-null path counts as a change.
            var changeFilePath = _filePath != filePath;

            if (clear || changeFilePath)
            {
                _currentFeatures.Clear();
                _filePath = filePath;
                currentPage = 1;
            }

            if (changeFilePath)
            {
                // Fonts chosen for another file are dropped, so they are not applied to this
                // report below.
                SettingsVM.FontsCollection = null;
            }

            // ToArray checks every input against the list as it was before this call, so an object
            // that appears twice in identifyObjects is added twice. Matching uses the Equals
            // behaviour of XtFeatureIdentifyObject.
            var newFeatures = identifyObjects.Where(x => !_currentFeatures.Contains(x)).ToArray();
            _currentFeatures.AddRange(newFeatures);
            // Clipping is offered only when at least one feature is a polygon or a collection.
            SettingsVM.CanClipByFeature =
                _currentFeatures.Any(
                    x => x.Dimension == XtGeometryDimension.Polygon || x.Dimension == XtGeometryDimension.Collection);

            _report = new Report(filePath, _currentFeatures);
            // Fonts kept from the settings are applied before Populate runs.
            var fontsModels = SettingsVM.FontsCollection;
            if (fontsModels != null)
            {
                _report.UpdateStyles(fontsModels.Select(x => x.Model).ToArray());
            }

            _report.Populate();

            // If the kept page number exceeds the new page count, SetPage ignores it.
            SetPage(currentPage);
            OnPropertyChanged("TotalPages");
            OnPropertyChanged("DisplayType");
        }

        public void RequestPublication()
        {
            PublicationRequested?.Invoke(this, EventArgs.Empty);
        }

        public Size? GetPageSize(double? scale = null)
        {
            // Returns null until a report exists. Without an argument it uses the current zoom;
            // printing passes 1 to get the unscaled size.
            return _report == null
                ? (Size?) null
                : DrawingPublisher.GetSize(_report, scale ?? Scale);
        }

        public void PublishReport(DrawingContext drawingContext)
        {
            PublishReport(drawingContext, _currentPage, Scale, true);
        }

        internal void PublishReport(DrawingContext drawingContext, int page, double scale = 1,
            bool useBackground = false)
        {
            if (_report == null) return;
            // CurrentPage is 1-based, but the publisher takes zero-based indexes, so page 1 is
            // index 0.
            var publisher = new DrawingPublisher
            {
                Pages = new[] { page - 1 },
                UseBackground = useBackground,
                DrawingContext = drawingContext,
                Scale = scale
            };
            publisher.Publish(_report);
        }

        public ICommand HelpCommand => _helpCommand ?? (_helpCommand = new RelayCommand(param =>
        {
            try
            {
                HelpService.Instance.ShowHelpTopicById(null,
                    ErrorCodeMap2.GetErrorCode("publish-map-or-chart"));

                //Statistics:
                StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.HelpGeneral, 1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                // Statistics properties are released whether or not the help call failed.
                StatisticsRegistry.ReleaseProperties(StatisticsName, false);
            }
        }));

        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new RelayCommand(param =>
        {
            try
            {
                Refresh();

                //Statistics:
                StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.Refresh, 1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties(StatisticsName, false);
            }
        }));

        /// <summary>
        /// Requires an existing report, since _report is used without a check.
        /// </summary>
        public void Refresh()
        {
            _report.Refresh();
            var totalPages = _report.Pages.Count;
            // If a refresh shrinks the report below the current page, the view returns to page 1.
            // That SetPage call also requests publication, so publication is requested twice in
            // that case.
            if (_currentPage > totalPages) SetPage(1);
            OnPropertyChanged("TotalPages");
            RequestPublication();
        }

        public ICommand ExportToWordCommand => _exportToWordCommand ?? (_exportToWordCommand = new RelayCommand(param =>
        {
            try
            {
                // The settings title plus the extension becomes the default file name offered by
                // the dialog.
                var filename = SettingsVM.Title;

                var path = _saveFileDialog?.Invoke(global::SoldeVik.IxdaVan.Tools.FeatureReport.FeatureReportResources.FileFilter_Word_DocX,
                    filename + ".docx");

                // A null, empty or whitespace path is treated as a cancelled dialog.
                if (string.IsNullOrWhiteSpace(path)) return;

                var publisher = new WordReportExporter(path);
                publisher.Publish(_report);

                // Counted only after Publish returns, so a failed export is not recorded as an
                // export.
                StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.ExportToWord, 1);

                // Process.Start with a file path opens it in the application associated with its
                // extension.
                if (XtSingleton<FeatureReportTool>.Instance.OpenAfterExport)
                    System.Diagnostics.Process.Start(path);
            }
            catch (Exception ex)
            {
                // Listeners to ErrorOccured get the localised message and the exception; the
                // exception is then logged.
                OnErrorOccured(FeatureReportResources.Export_ToWord_Error, ex);
                Logger.Error(ex, "Export to word exception");
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties(StatisticsName, false);
            }
        }));

        public ICommand ExportToPdfCommand => _exportToPdfCommand ?? (_exportToPdfCommand = new RelayCommand(param =>
        {
            try
            {
                var filename = SettingsVM.Title;

                var path = _saveFileDialog?.Invoke(global::SoldeVik.IxdaVan.Tools.FeatureReport.FeatureReportResources.FileFilter_PDF,
                    filename + ".pdf");

                if (string.IsNullOrWhiteSpace(path)) return;

                var pdfPublisher = new ReportPdfPublisher(path);
                pdfPublisher.Publish(_report);

                StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.ExportToPdf, 1);

                if (XtSingleton<FeatureReportTool>.Instance.OpenAfterExport)
                    System.Diagnostics.Process.Start(path);
            }
            catch (Exception ex)
            {
                OnErrorOccured(FeatureReportResources.Export_ToPdf_Error, ex);
                Logger.Error(ex, "Export to PDF exception");
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties(StatisticsName, false);
            }
        }));

        public ICommand PrintCommand => _printCommand ?? (_printCommand = new RelayCommand(param =>
        {
            try
            {
                // Without a report this throws; the exception is caught and logged.
                var totalPages = Report.Pages.Count;
                var currentPage = CurrentPage.Value;

                var printDialogProvider = new PrintDialogProvider();
                if (!printDialogProvider.ShowDialog(1, totalPages, currentPage)) return;

                var title = SettingsVM.Title;

                // Pages are sized and drawn at scale 1 without background, independent of the
                // on-screen zoom.
                var size = GetPageSize(1);
                printDialogProvider.Print(title, size.Value, (dc, page) =>
                {
                    PublishReport(dc, page, 1, false);
                });

                StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.Print, 1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Printing exception");
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties(StatisticsName, false);
            }
        }));

        public int? CurrentPage
        {
            get => _currentPage;
            set
            {
                // A null value leaves the page unchanged and raises a change notification, so a
                // bound control reads back the current page.
                if (value != null) SetPage(value.Value);
                else
                {
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Reports one page when no report exists, which keeps the initial page 1 within range.
        /// </summary>
        public int TotalPages => _report == null ? 1 : _report.Pages.Count;

        public ICommand NextPageCommand =>
            _nextPageCommand ??
            (_nextPageCommand =
                new RelayCommand(param => NextPage(), param => CanNavigateToNextPage()));

        internal void NextPage()
        {
            SetPage(_currentPage + 1);
        }

        private bool CanNavigateToNextPage()
        {
            if (_report == null) return false;
            return _currentPage < TotalPages;
        }

        public ICommand PrevPageCommand =>
            _prevPageCommand ??
            (_prevPageCommand =
                new RelayCommand(param => PrevPage(), param => CanNavigateToPrevPage()));

        internal void PrevPage()
        {
            SetPage(_currentPage - 1);
        }

        private bool CanNavigateToPrevPage()
        {
            if (_report == null) return false;
            return _currentPage > 1;
        }

        public ICommand FirstPageCommand =>
            _firstPageCommand ??
            (_firstPageCommand =
                new RelayCommand(param => SetPage(1), param => CanNavigateToFirstPage()));

        /// <summary>
        /// Returns false for a single-page report, so the first and last page commands stay
        /// disabled.
        /// </summary>
        private bool CanNavigateToFirstPage()
        {
            if (_report == null) return false;

            if (TotalPages > 1)
            {
                return _currentPage > 1;
            }

            return false;
        }

        public ICommand LastPageCommand =>
            _lastPageCommand ??
            (_lastPageCommand =
                new RelayCommand(param => SetPage(TotalPages), param => CanNavigateToLastPage()));

        private bool CanNavigateToLastPage()
        {
            if (_report == null) return false;

            if (TotalPages > 1)
            {
                return _currentPage < TotalPages;
            }

            return false;
        }

        /// <summary>
        /// Out-of-range pages are ignored without notification. The property name is passed
        /// explicitly because callers use other names.
        /// </summary>
        private void SetPage(int page)
        {
            try
            {
                if (page < 1) return;
                if (page > TotalPages) return;

                SetProperty(ref _currentPage, page, "CurrentPage");
                // Publication is requested even when the page did not change.
                RequestPublication();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        public event EventHandler<ErrorEventArgs> ErrorOccured;

        /// <summary>
        /// Raises ErrorOccured. Only the export commands call it.
        /// </summary>
        public void OnErrorOccured(string message, Exception ex)
        {
            ErrorOccured?.Invoke(this, new ErrorEventArgs(message, ex));
        }
    }
}
