/*
 * Grid definition page loaded from its XAML that always reports cellSizeControl as its default
 * element to IXtCustomControl callers.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
	public partial class XtGridFromPointsGridDefinitionPage : UserControl, IXtCustomControl
	{
		public XtGridFromPointsGridDefinitionPage ()
		{
			InitializeComponent ();
		}

		public UIElement GetDefaultElement ()
		{
			return cellSizeControl;
		}
	}
}
