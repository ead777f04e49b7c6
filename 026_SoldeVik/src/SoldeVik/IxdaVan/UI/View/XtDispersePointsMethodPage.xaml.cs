/*
 * Page whose default element comes from firstControl; the hard cast throws if that control does
 * not implement IXtCustomControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
	public partial class XtDispersePointsMethodPage : UserControl, IXtCustomControl
	{
		public XtDispersePointsMethodPage ()
		{
			InitializeComponent ();
		}

		public UIElement GetDefaultElement ()
		{
			return ((IXtCustomControl)firstControl).GetDefaultElement();
		}
	}
}
