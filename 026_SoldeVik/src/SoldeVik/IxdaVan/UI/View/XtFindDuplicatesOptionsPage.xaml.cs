/*
 * Options page loaded from its XAML that always reports removeDuplicatesCheckBox as its default
 * element to IXtCustomControl callers.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
	public partial class XtFindDuplicatesOptionsPage : UserControl, IXtCustomControl
	{
		public XtFindDuplicatesOptionsPage()
		{
			InitializeComponent ();
		}

		public UIElement GetDefaultElement ()
		{
			return removeDuplicatesCheckBox;
		}
	}
}
