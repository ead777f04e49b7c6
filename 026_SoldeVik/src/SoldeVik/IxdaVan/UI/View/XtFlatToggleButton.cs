/*
 * ToggleButton subclass that keeps the checked state of its base and adds Icon, IconStretch and
 * IconTransform dependency properties for its template. Unlike XtFlatButton it is not sealed, so
 * subclasses inherit these properties; each CLR wrapper only gets or sets its dependency property.
 */
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.View
{
  using System.Text;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Media;
  
  public class XtFlatToggleButton : ToggleButton
  {
    /// <summary>
    /// Defaults to null, so no icon is shown until one is set.
    /// </summary>
    public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
        XtObfuscatedResource.GetString("FEA39B42896A4272B477CDB921A4C715"),
        typeof(Visual), typeof(XtFlatToggleButton), new PropertyMetadata(null));

    /// <summary>
    /// Defaults to Uniform, keeping the icon's aspect ratio while scaling.
    /// </summary>
    public static readonly DependencyProperty IconStretchProperty =
        DependencyProperty.Register(XtObfuscatedResource.GetString("A85755C74A184BD1A96AFFE764618796"),
                                    typeof(Stretch),
                                    typeof(XtFlatToggleButton),
                                    new PropertyMetadata(System.Windows.Media.Stretch.Uniform));

    /// <summary>
    /// Defaults to Transform.Identity, applying no rotation, scale or offset.
    /// </summary>
    public static readonly DependencyProperty IconTransformProperty =
        DependencyProperty.Register(XtObfuscatedResource.GetString("C407DF0D90A84CD4A993F070D0F2D863"),
                                    typeof(Transform),
                                    typeof(XtFlatToggleButton),
                                    new PropertyMetadata(Transform.Identity));

    /// <summary>
    /// The overridden default style key makes WPF look up a theme style keyed on XtFlatToggleButton
    /// rather than using ToggleButton's.
    /// </summary>
    static XtFlatToggleButton()
    {
        // ReSharper disable once AssignNullToNotNullAttribute
        DefaultStyleKeyProperty.OverrideMetadata(typeof(XtFlatToggleButton), new FrameworkPropertyMetadata(typeof(XtFlatToggleButton)));
    }

    [System.ComponentModel.Browsable(true)]
    public Visual Icon
    {
      get { return (Visual)GetValue(IconProperty); }
      set { SetValue(IconProperty, value); }
    }

    [System.ComponentModel.Browsable(true)]
    public Stretch IconStretch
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
