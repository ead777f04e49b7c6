using System.Windows;
using System.Windows.Controls;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik;
using IxdaVan;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Page for choosing whether to add an ID field and its name.
    /// </summary>
    public partial class XtIdFieldPage : UserControl, IXtCustomControl
	{
		#region Constructor

		/// <summary>
		/// Default constructor
		/// </summary>
		public XtIdFieldPage()
		{
			this.InitializeComponent();
		}

		#endregion

		/// <summary>
		/// Gets the element that should receive keyboard focus by default
		/// </summary>
		/// <returns>The default element you'd like keyboard focus</returns>
		public UIElement GetDefaultElement()
		{
			if (this.fieldNameBox.IsEnabled == true)
				return this.fieldNameBox;
			return this.addIDField;
		}

	}
}
