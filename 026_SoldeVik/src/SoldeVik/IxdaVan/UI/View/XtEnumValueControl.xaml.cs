/*
 * User control defined entirely in its XAML; the constructor only builds that markup through
 * InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
  /// <summary>
  /// Interaction logic for XtEnumValueControl.xaml
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Respect why.")]
  public partial class XtEnumValueControl : UserControl
  {
    public XtEnumValueControl()
    {
      InitializeComponent();
    }
  }
}
