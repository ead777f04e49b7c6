/*
 * Groups screenshot descriptors, single elements or nested groups, so several parts are described
 * together along an orientation that is vertical by default. Elements is a read-only dependency
 * property, so it can be replaced only through ElementsPropertyKey, which the public setter itself
 * uses.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View.Screenshot
{
    public sealed class XtElementScreenshotDescriptorsGroup: XtScreenshotDescriptor
    {
        public List<XtScreenshotDescriptor> Elements
        {
            get { return (List<XtScreenshotDescriptor>) GetValue(ElementsProperty); }
            set { SetValue(ElementsPropertyKey, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation) GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public static readonly DependencyPropertyKey ElementsPropertyKey =
            DependencyProperty.RegisterReadOnly("Elements", typeof (List<XtScreenshotDescriptor>),
                typeof (XtElementScreenshotDescriptorsGroup),
                new PropertyMetadata(new List<XtScreenshotDescriptor>()));

        public static readonly DependencyProperty ElementsProperty = ElementsPropertyKey.DependencyProperty;

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof (Orientation),
                typeof (XtElementScreenshotDescriptorsGroup), new PropertyMetadata(Orientation.Vertical));

        public XtElementScreenshotDescriptorsGroup()
        {
            // Gives each instance its own list; otherwise every group would share the one list
            // object stored as the metadata default, and additions to one group would show in all.
            SetValue(ElementsPropertyKey, new List<XtScreenshotDescriptor>());
        }

        public XtElementScreenshotDescriptorsGroup(Orientation orientation): this()
        {
            Orientation = orientation;
        }
    }
}
