/*
 * A WPF user control that exposes three dependency properties (a layer image type, a multiselect
 * flag and an expand-all flag) for bindings and styles, and hands out its tocTree element through
 * GetDefaultElement.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using System.Windows.Interop;
using SoldeVik;
using ESRI.ArcGIS.Carto;
using System.Runtime.CompilerServices;
using ESRI.ArcGIS.Catalog;
using System.Windows.Media.Animation;
using SoldeVik.IxdaVan.Core;
using MessageBox = System.Windows.MessageBox;

namespace SoldeVik.IxdaVan.UI.View
{
	public partial class XtTocControl : UserControl, IXtCustomControl
	{
		public XtTocControl()
		{
			// Builds the markup-defined children, including tocTree, so GetDefaultElement returns
			// null if called before this runs.
			InitializeComponent();
		}

		/// <summary>
		/// Unset values read as LayerImageType.Geometry.
		/// </summary>
		public static DependencyProperty LayerImageTypeProperty = DependencyProperty.Register("LayerImageType", typeof(LayerImageType), typeof(XtTocControl), new PropertyMetadata(LayerImageType.Geometry));

		public LayerImageType LayerImageType
		{
			// WPF bindings call GetValue and SetValue directly, so extra logic placed in this
			// wrapper would not run for bound values.
			get { return (LayerImageType)GetValue(LayerImageTypeProperty); }
			set { SetValue(LayerImageTypeProperty, value); }
		}

		/// <summary>
		/// Multiselect is on unless turned off.
		/// </summary>
		public static readonly DependencyProperty IsMultiselectProperty = DependencyProperty.Register("IsMultiselect", typeof(bool), typeof(XtTocControl), new PropertyMetadata(true));

		public bool IsMultiselect
		{
			get { return (bool)GetValue(IsMultiselectProperty); }
			set { SetValue(IsMultiselectProperty, value); }
		}

		public UIElement GetDefaultElement()
		{
			return tocTree;
		}

		/// <summary>
		/// Unset values read as false, so expanding is opt-in.
		/// </summary>
		public static readonly DependencyProperty ExpandAllProperty = DependencyProperty.Register("ExpandAll", typeof(bool), typeof(XtTocControl), new PropertyMetadata(false));
		
		public bool ExpandAll
		{
			get { return (bool)GetValue(ExpandAllProperty); }
			set { SetValue(ExpandAllProperty, value); }
		}
	}
}
