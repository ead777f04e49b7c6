/*
 * Scales a FrameworkElement to the application UI scale held by XtUIManager, plus a per-instance
 * Offset, and keeps the minimum size, fixed window size and header visibility in step with it. On
 * attach it applies the scale, records the element's Width and Height, and subscribes to the
 * manager's scale and header-font events and to the window's state event. It then defers to Render
 * priority the creation of a ScaleTransform used as the layout transform. Later scale events
 * adjust that same transform in place and recompute minimum sizes, and detach removes every
 * handler it added.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using SoldeVik.Utils;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View{
    public sealed class UIScaleBehavior : BaseElementBehavior<FrameworkElement>
    {
        
        /// <summary>
        /// The default minimums are the wizard minimums from XtUIManager. SetMinSize multiplies
        /// whichever values are set by the current scale.
        /// </summary>
        public UIScaleBehavior()
        {
            MinHeight = XtUIManager.WizardMinHeight;
            MinWidth = XtUIManager.WizardMinWidth;
        }

        public double MinHeight { get; set; }

        public double MinWidth { get; set; }

        /// <summary>
        /// Added to every scale value this behavior uses, both the current scale at attach and each
        /// value carried by a scale-change event.
        /// </summary>
        public double Offset { get; set; }

        protected override void OnCustomAttach()
        {
            var scale = XtUIManager.CurrentUIScale + Offset;

            XtUIManager.ApplyScale(AssociatedObject, scale);

            // Captured once at attach (NaN when not set), so each rescale multiplies these stored
            // values and repeated scale changes do not compound.
            _width = AssociatedObject.Width;
            _height = AssociatedObject.Height;

            XtUIManager.UICoefficientChanged += OnUIManagerUICoefficientChanged;
            XtUIManager.HeaderFontSizeChanged += OnUIManagerHeaderFontSizeChanged;

            SetMinSize();

            var associatedWindow = AssociatedObject as Window;

            if (associatedWindow != null)
                associatedWindow.StateChanged += AssociatedWindow_StateChanged;

            // Runs later at Render priority. For a window, the transform goes on the first
            // FrameworkElement among its child objects as returned by TreeHelper; otherwise it
            // goes on the element itself.
            AssociatedObject.Dispatcher.BeginInvoke(new Action(() =>
            {
                var scaleTransform = new ScaleTransform(scale, scale);

                var element = AssociatedObject;
                if (associatedWindow != null)
                {
                    var templatedParent = TreeHelper.GetChildObjects(AssociatedObject, true);
                    if (templatedParent != null)
                    {
                        element = templatedParent.OfType<FrameworkElement>().FirstOrDefault();
                    }
                }

                // The transform is kept so that later scale events can change ScaleX and ScaleY in
                // place rather than stacking new transforms.
                SetScaleTransform(element, _scaleTransform = scaleTransform);

                XtUIManager.ApplyScale(AssociatedObject, scale);
                ToggleHeaderVisibility(XtUIManager.CurrentHeaderFontSize);
            }), DispatcherPriority.Render);
        }

        private void OnUIManagerHeaderFontSizeChanged(object sender, HeaderFontSizeType fontSize)
        {
            ToggleHeaderVisibility(fontSize);
        }

        private void OnUIManagerUICoefficientChanged(object sender, UICoefficientChangedArgs e)
        {
            if (e == null)
                return;

            XtUIManager.ApplySpecificScale(AssociatedObject, e.ScaleType, e.Value + Offset);

            // Only XtUIScaleType.All also updates the layout transform and minimum size. For
            // example, a value of 1.25 with Offset 0.1 gives a transform of 1.35.
            switch (e.ScaleType)
            {
                case XtUIScaleType.All:
                    if (_scaleTransform != null)
                        _scaleTransform.ScaleX = _scaleTransform.ScaleY = e.Value + Offset;
                    // Passes the raw event value because SetMinSize adds Offset itself.
                    SetMinSize(e.Value);
                    break;
            }
        }
        
        private void AssociatedWindow_StateChanged(object sender, System.EventArgs e)
        {
            SetMinSize();
        }
        
        /// <summary>
        /// An existing non-identity layout transform is kept by grouping it ahead of the new one,
        /// so the scale composes with it instead of replacing it.
        /// </summary>
        private static void SetScaleTransform(FrameworkElement element, Transform transform)
        {
            if (element == null)
                return;

            var oldTransform = element.LayoutTransform;

            if (oldTransform != null && oldTransform != System.Windows.Media.Transform.Identity)
            {
                var group = new TransformGroup();
                group.Children.Add(oldTransform);
                group.Children.Add(transform);
                element.LayoutTransform = group;
            }
            else
            {
                element.LayoutTransform = transform;
            }
        }

        private void SetMinSize(double? scale = null)
        {
            // For example, MinWidth 600 at scale 1.2 with Offset 0 gives 720. An IWindowMinSize
            // element supplies its own base width instead, and a wizard without the left panel
            // then subtracts that panel's width unscaled.
            var currentScale = (scale ?? XtUIManager.CurrentUIScale) + Offset;
            var newMinHeight = MinHeight * currentScale;
            var newMinWidth = MinWidth * currentScale;

            var minSizeHandler = AssociatedObject as IWindowMinSize;
            if (minSizeHandler != null)
                newMinWidth = minSizeHandler.GetMinWidth() * currentScale;

            var associatedWindow = AssociatedObject as Window;
            if (associatedWindow != null)
            {
                if (associatedWindow is XtWizardForm)
                {
                    if(!XtUIManager.ShowLeftPanelInDialogs)
                        newMinWidth -= XtUIManager.DialogLeftPanelActualWidth;
                }

                XtUIManager.SetDialogMinSize(associatedWindow, newMinWidth, newMinHeight);

                // Only non-resizable windows have their Width and Height forced to the stored size
                // times the scale, and unset (NaN) dimensions are left alone.
                if (associatedWindow.ResizeMode == ResizeMode.NoResize)
                {
                    if (!double.IsNaN(_width))
                        associatedWindow.Width = _width*currentScale;

                    if (!double.IsNaN(_height))
                        associatedWindow.Height = _height*currentScale;
                }
            }
            else
            {
                // Non-window elements take the scaled minimums directly.
                AssociatedObject.MinHeight = newMinHeight;
                AssociatedObject.MinWidth = newMinWidth;
            }
        }

        protected override void OnCustomDetach()
        {
            XtUIManager.UICoefficientChanged -= OnUIManagerUICoefficientChanged;
            XtUIManager.HeaderFontSizeChanged -= OnUIManagerHeaderFontSizeChanged;

            var associatedWindow = AssociatedObject as Window;
            if (associatedWindow != null)
                associatedWindow.StateChanged -= AssociatedWindow_StateChanged;
        }

        /// <summary>
        /// Only Huge and Medium change visibility; other sizes leave the header as it is. Nothing
        /// happens without a window or without a Header attached property.
        /// </summary>
        private void ToggleHeaderVisibility(HeaderFontSizeType fontSize)
        {
            var window = AssociatedObject as Window ?? Window.GetWindow(AssociatedObject);
            if (window == null)
                return;

            var header = WindowHelper.GetHeader(window);
            if (header == null)
                return;

            switch (fontSize)
            {
                case HeaderFontSizeType.Huge:
                    header.Visibility = Visibility.Visible;
                    break;
                case HeaderFontSizeType.Medium:
                    header.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private System.Windows.Media.ScaleTransform _scaleTransform;
        private double _width;
        private double _height;
    }
}
