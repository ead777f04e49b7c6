/*
 * Places an element on a Canvas so that it spans the gap between the lower and upper thumbs of the
 * RangeSlider in the header of its TreeViewItem. On Loaded it finds the tree item, slider, canvas,
 * a header border and the TreeView's view model, and subscribes to the slider's value changes.
 * UpdateElement then runs on each value change and whenever the element becomes visible. Detaching
 * removes both the slider and element subscriptions.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.MapScaleManager;
using System.Windows.Markup;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class ScaleRangeSatelliteElementBehavior : BaseElementBehavior<FrameworkElement>
    {
        #region Fields

        /// <summary>
        /// Found on Loaded and reused by every UpdateElement call; any of them may stay null if the
        /// visual tree lacks it.
        /// </summary>
        private TreeViewItem _treeViewItem;
        private FrameworkElement _headerBorder;
        private RangeSlider _slider;
        private Canvas _canvas;
        private MapScaleManagerViewModel _viewModel;
        #endregion

        #region Base class members

        protected override void OnCustomAttach()
        {
            // Lookups wait for Loaded because the templated parts are only in the visual tree by
            // then.
            AssociatedObject.Loaded += OnAssociatedObjectLoaded;
            AssociatedObject.IsVisibleChanged += OnAssociatedObjectIsVisibleChanged;
        }

        protected override void OnCustomDetach()
        {
            // _slider is set only when Loaded found one, so its handlers are removed only in that
            // case.
            if (_slider != null)
            {
                _slider.LowerValueChanged -= OnSliderLowerValueChanged;
                _slider.UpperValueChanged -= OnSliderUpperValueChanged;
            }
            AssociatedObject.IsVisibleChanged -= OnAssociatedObjectIsVisibleChanged;
            AssociatedObject.Loaded -= OnAssociatedObjectLoaded;
        }

        #endregion

        #region Private methods

        private void OnAssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            _treeViewItem = TreeHelper.TryFindParent<TreeViewItem>(AssociatedObject);
            // Without the PART_Header presenter nothing else is looked up, and UpdateElement stays
            // a no-op.
            ContentPresenter presenter = TreeHelper.FindChild<ContentPresenter>(_treeViewItem, @"PART_Header");

            if (presenter == null)
            {
                return;
            }

            // Only the first RangeSlider under the header is tracked.
            _slider = TreeHelper.FindChildren<RangeSlider>(presenter, true).FirstOrDefault();

            if (_slider != null)
            {
                _slider.UpperValueChanged += OnSliderUpperValueChanged;
                _slider.LowerValueChanged += OnSliderLowerValueChanged;
            }

            _canvas = TreeHelper.TryFindParent<Canvas>(AssociatedObject);
            // The element named Border supplies the header height subtracted in UpdateElement.
            _headerBorder = TreeHelper.FindChildren<FrameworkElement>(_treeViewItem, true).FirstOrDefault(fe => fe.Name == @"Border");
            var treeView = TreeHelper.TryFindParent<TreeView>(AssociatedObject);
            // The view model's ScaleDirection decides which thumb the element's left edge follows.
            _viewModel = treeView?.DataContext as MapScaleManagerViewModel;
        }

        private void OnAssociatedObjectIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Recomputes each time the element appears, not when it hides.
            if ((bool)e.NewValue)
            {
                UpdateElement();
            }
        }

        private void OnSliderUpperValueChanged(object sender, RangeParameterChangedEventArgs e)
        {
            UpdateElement();
        }

        private void OnSliderLowerValueChanged(object sender, RangeParameterChangedEventArgs e)
        {
            UpdateElement();
        }

        private void UpdateElement()
        {
            if (_slider == null || _treeViewItem == null || _headerBorder == null)
            {
                return;
            }

            var lowerSlider = TreeHelper.FindChild<Thumb>(_slider, "PART_LowerRepeatButton");
            var upperSlider = TreeHelper.FindChild<Thumb>(_slider, "PART_UpperRepeatButton");
            // Thumb centres are mapped into the canvas coordinates the element is positioned in.
            Point starting = lowerSlider.TranslatePoint(new Point(lowerSlider.ActualWidth / 2, lowerSlider.ActualHeight / 2), _canvas);
            Point ending = upperSlider.TranslatePoint(new Point(upperSlider.ActualWidth / 2, upperSlider.ActualHeight / 2), _canvas);

            // Example: lower thumb centre at X 40 and upper at X 160 gives Left 160 for
            // MinimumToMaximum and 40 otherwise; Width is 120 either way.
            if (_viewModel.ScaleDirection == ScaleDirectionType.MinimumToMaximum)
            {
                Canvas.SetLeft(AssociatedObject, ending.X);
            }
            else
            {
                Canvas.SetLeft(AssociatedObject, starting.X);
            }

            AssociatedObject.Width = Math.Abs(starting.X - ending.X);
            Canvas.SetTop(AssociatedObject, ending.Y);
            // The element fills the item below the header border, e.g. an item 200 high with a
            // 30-high border gives 170.
            AssociatedObject.Height = _treeViewItem.ActualHeight - _headerBorder.ActualHeight;
        }

        #endregion
    }
}
