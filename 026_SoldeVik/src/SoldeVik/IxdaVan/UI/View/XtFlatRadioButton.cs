/*
 * A radio button that carries an icon visual, plus a stretch mode and a transform for that icon,
 * as dependency properties that a style or template can bind to. The static constructor registers
 * the stretch and transform properties and points the default style lookup at this type.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace SoldeVik.IxdaVan.UI.View
{
    public class XtFlatRadioButton : System.Windows.Controls.RadioButton
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(Visual), typeof(XtFlatRadioButton), new PropertyMetadata(null));

        public static readonly DependencyProperty IconStretchProperty;

        public static readonly DependencyProperty IconTransformProperty;

        static XtFlatRadioButton()
        {            
            // Without this override the control would take the plain RadioButton style rather than
            // a style keyed to XtFlatRadioButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XtFlatRadioButton), new FrameworkPropertyMetadata(typeof(XtFlatRadioButton)));

            // Defaults to Uniform, so an icon keeps its aspect ratio unless a caller sets another
            // mode.
            IconStretchProperty =  DependencyProperty.Register("IconStretch", typeof(System.Windows.Media.Stretch), typeof(XtFlatRadioButton), new PropertyMetadata(Stretch.Uniform)); 
            // The identity default leaves the icon untransformed until a transform is supplied.
            IconTransformProperty = DependencyProperty.Register("IconTransform", typeof(Transform), typeof(XtFlatRadioButton), new PropertyMetadata(System.Windows.Media.Transform.Identity));
        }

        [Browsable(true)]
        public Visual Icon
        {
            get { return (Visual)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        [Browsable(true)]
        public System.Windows.Media.Stretch IconStretch
        {
            get { return (Stretch)GetValue(IconStretchProperty); }
            set { SetValue(IconStretchProperty, value); }
        }

        public Transform IconTransform
        {
            get { return (Transform)GetValue(IconTransformProperty); }
            set { SetValue(IconTransformProperty, value); }
        }        
    }
}
