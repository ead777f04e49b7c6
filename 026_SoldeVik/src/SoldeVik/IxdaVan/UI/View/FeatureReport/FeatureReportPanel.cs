/*
 * Lays out and draws a report page whose size, scale and drawing all come from a
 * FeatureReportViewModel held in DataContext. When the data context changes, the panel subscribes
 * to the view model's property changes and publication requests, and to size changes of its
 * enclosing ScrollViewer. On a viewport resize or a new Report, it sets the view model's Scale for
 * the fit-full-page or fit-to-width display types. Publication requests and UI coefficient changes
 * invalidate measure and visual, so WPF calls MeasureOverride (which returns the page size) and
 * then OnRender (where the view model draws).
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel.FeatureReport;

namespace SoldeVik.IxdaVan.UI.View.FeatureReport
{
    public class FeatureReportPanel : Panel
    {
        public FeatureReportPanel()
        {
            DataContextChanged += FeatureReportPanel_DataContextChanged;
            XtUIManager.UICoefficientChanged += XtUIManager_UICoefficientChanged;
        }

        private void XtUIManager_UICoefficientChanged(object sender, UICoefficientChangedArgs e)
        {
            // Invalidating both makes WPF re-run MeasureOverride and OnRender, so the page is
            // re-measured and redrawn at the new coefficient.
            this.InvalidateMeasure();
            this.InvalidateVisual();
        }

        private double marginsHeight
        {
            get { return this.Margin.Top + this.Margin.Bottom; }
        }

        private double marginsWidth
        {
            get { return this.Margin.Left + this.Margin.Right; }
        }

        private FeatureReportViewModel ViewModel
        {
            get { return (FeatureReportViewModel)DataContext; }
        }

        private void FeatureReportPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var c = this.ViewModel;
            c.PropertyChanged += C_PropertyChanged;
            c.PublicationRequested += C_PublicationRequested;
            // The enclosing ScrollViewer is found by walking up the tree, because its size is what
            // drives the fit scaling.
            var scrollViewer = TreeHelper.TryFindParent<ScrollViewer>(this);
            scrollViewer.SizeChanged += ScrollViewer_SizeChanged;
        }

        private void C_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.Report))
            {
                var scrollViewer = TreeHelper.TryFindParent<ScrollViewer>(this);
                // ViewportWidth and ViewportHeight already exclude the scrollbars, so only the
                // margins are subtracted here, unlike in the SizeChanged handler below.
                var sz = new Size(scrollViewer.ViewportWidth - marginsWidth, scrollViewer.ViewportHeight - marginsHeight);
                ScrollViewer_SizeChanged(sz);
            }
        }

        private void C_PublicationRequested(object sender, EventArgs e)
        {
            this.InvalidateMeasure();
            this.InvalidateVisual();
        }

        private void ScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The outer size of the ScrollViewer includes its vertical scrollbar, so the
            // scrollbar's width is removed along with the margins and one extra pixel. For
            // example, width 800, margins 10+10 and a 17-wide bar give 800-20-17-1 = 762.
            var sb = TreeHelper.FindChildren<ScrollBar>((ScrollViewer)sender, true).FirstOrDefault(x => x.Orientation == Orientation.Vertical);
            double w = sb != null ? sb.Width : 0;
            var newSize = e.NewSize;
            double width = newSize.Width - marginsWidth - w - 1;
            double height = newSize.Height - marginsHeight;
            var sz = new Size(width, height);
            // Publication is requested here only when no fit scale was assigned.
            if (!ScrollViewer_SizeChanged(sz))
                ViewModel.RequestPublication();
        }

        /// <summary>
        /// Returns true only when a fit display type assigned vm.Scale. The default display type,
        /// no page size for page 1, any other display type, or any exception all return false.
        /// </summary>
        private bool ScrollViewer_SizeChanged(Size vieportSize)
        {
            try
            {
                var vm = ViewModel;
                var displayType = vm.DisplayType;
                if (displayType == default(ReportDisplayType))
                    return false;
                var pageSize = vm.GetPageSize(1);
                if (!pageSize.HasValue)
                    return false;
                if (displayType == ReportDisplayType.FitFullPage)
                {
                    // Comparing the height-to-width ratios picks the limiting side. With a
                    // viewport of 800x600 (0.75) and a page of 600x800 (1.33), 0.75 < 1.33, so
                    // Scale = 600/800 = 0.75 and the full page height fits.
                    double viewScale = vieportSize.Height / vieportSize.Width;
                    var sz = pageSize.Value;
                    double pageScale = sz.Height / sz.Width;
                    if (viewScale > pageScale)
                        vm.Scale = vieportSize.Width / sz.Width;
                    else
                        vm.Scale = vieportSize.Height / sz.Height;
                    return true;
                }
                if (displayType == ReportDisplayType.FitToWidth)
                {
                    // For example, a viewport width of 762 and a page width of 600 give a Scale of
                    // 1.27.
                    vm.Scale = vieportSize.Width / pageSize.Value.Width;
                    return true;
                }
                return false;
            }
            catch { }
            return false;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            var vm = ViewModel;
            if (vm == null)
                return;
            // The view model does the drawing itself, into this panel's DrawingContext.
            vm.PublishReport(dc);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var vm = ViewModel;
            // With no view model or no page size, the panel falls back to the default Panel
            // measure.
            Size? pageSize = vm != null ? vm.GetPageSize(null) : null;
            if (!pageSize.HasValue)
                return base.MeasureOverride(availableSize);
            return pageSize.GetValueOrDefault();
        }
    }
}
