/*
 * WPF user control that satisfies IXtCustomControl by passing along the default element reported
 * by its nested maxDeviationControl.
 */
using SoldeVik.IxdaVan.Functions;
using SoldeVik.Utils;
using SoldeVik.Utils.Models;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View.InteractiveOptions
{
	public partial class XtSquareOffPolygonsPage : UserControl, IXtCustomControl
	{
		public XtSquareOffPolygonsPage()
		{
			// Must run before GetDefaultElement is called, since it creates maxDeviationControl.
			InitializeComponent();
		}

		/// <summary>
		/// Delegates to the inner control so callers reach its chosen element.
		/// </summary>
		public System.Windows.UIElement GetDefaultElement() => maxDeviationControl.GetDefaultElement();
	}
}
