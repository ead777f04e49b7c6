/*
 * WPF user control whose default element is its extent check box when shown, otherwise its custom
 * button.
 */
namespace SoldeVik.IxdaVan.UI.View
{
	using System.Windows;
	using System.Windows.Controls;

	using SoldeVik.IxdaVan.UI.WinFormsControls;

	using SoldeVik.Utilities;
	using SoldeVik.IxdaVan.Core.Utilities;

	using ESRI.ArcGIS.ADF;
	using ESRI.ArcGIS.ADF.CATIDs;
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.CatalogUI;
	using ESRI.ArcGIS.Geodatabase;
	using ESRI.ArcGIS.Geometry;

	public partial class XtExtentControl : UserControl, IXtCustomControl
	{
		public XtExtentControl()
		{
			// Creates the named XAML elements that GetDefaultElement reads.
			this.InitializeComponent();
		}

		public UIElement GetDefaultElement()
		{
			// Hidden and Collapsed both fall back to the button.
			return this.useExtentCheckBox.Visibility == Visibility.Visible ? this.useExtentCheckBox : (UIElement)this.customButton;
		}
	}
}
