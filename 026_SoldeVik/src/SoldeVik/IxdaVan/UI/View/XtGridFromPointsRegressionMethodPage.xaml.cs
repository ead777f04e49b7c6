/*
 * Regression method page loaded from its XAML that always reports algorithmTypeControl as its
 * default element to IXtCustomControl callers.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
	public partial class XtGridFromPointsRegressionMethodPage : UserControl, IXtCustomControl
	{
		public XtGridFromPointsRegressionMethodPage ()
		{
			InitializeComponent ();
		}

		public UIElement GetDefaultElement ()
		{
			return algorithmTypeControl;
		}
	}
}
