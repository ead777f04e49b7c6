/*
 * Base for screenshot descriptors, holding as dependency properties a background brush and a
 * horizontal alignment that is left by default, plus a delegate that can supply a brush.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace SoldeVik.IxdaVan.UI.View.Screenshot
{
    public abstract class XtScreenshotDescriptor: DependencyObject
    {
        public Brush Background
        {
            get { return (Brush) GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// A plain property rather than a dependency property, so unlike Background it cannot be
        /// bound or styled.
        /// </summary>
        public Func<Brush> BackgroundGetter { get; set; }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment) GetValue(HorizontalAlignmentProperty); }
            set { SetValue(HorizontalAlignmentProperty, value); }
        }

        public static readonly DependencyProperty BackgroundProperty =
            DependencyProperty.Register("Background", typeof (Brush), typeof (XtScreenshotDescriptor));

        public static readonly DependencyProperty HorizontalAlignmentProperty =
            DependencyProperty.Register("HorizontalAlignment", typeof (HorizontalAlignment),
                typeof (XtScreenshotDescriptor),
                new FrameworkPropertyMetadata(HorizontalAlignment.Left));
    }
}
