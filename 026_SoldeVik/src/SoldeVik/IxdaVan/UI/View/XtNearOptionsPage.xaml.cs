/*
 * Options page that takes its default element from searchRadiusControl when that control
 * implements IXtCustomControl and returns non-null, otherwise returns searchRadiusControl itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
	public partial class XtNearOptionsPage : UserControl, IXtCustomControl
	{
		public XtNearOptionsPage ()
		{
			InitializeComponent ();
		}


		public UIElement GetDefaultElement ()
		{
			return (searchRadiusControl as IXtCustomControl)?.GetDefaultElement() ?? searchRadiusControl;
		}
	}
}
