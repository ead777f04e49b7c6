/*
 * Options page loaded from its XAML that always reports compareZCheckBox as its default element to
 * IXtCustomControl callers.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
	public partial class XtFindDuplicatesGeometryOptionsPage : UserControl, IXtCustomControl
	{
		public XtFindDuplicatesGeometryOptionsPage()
		{
			InitializeComponent ();
		}

		public UIElement GetDefaultElement ()
		{
			return compareZCheckBox;
		}
	}
}
