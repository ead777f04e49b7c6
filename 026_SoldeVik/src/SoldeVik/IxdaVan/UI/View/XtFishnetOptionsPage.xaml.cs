/*
 * A view model for the fishnet options page, which exposes child control view models for geometry
 * type, angle and overlay features, together with display titles taken from the tool's parameters.
 * Its Error text joins the angle control's error with the overlay control's error, the latter only
 * when an overlay layer is set. Its Warning comes from the overlay control alone. The child view
 * models are disposed together with the page.
 */
using System.Text;
using System.Windows;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// Interaction logic for XtFishnetOptionsPage.xaml
	/// </summary>
	public partial class XtFishnetOptionsPage
	{
		public XtFishnetOptionsPage()
		{
			InitializeComponent();
		}
	}
}

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed class XtFishnetOptionsPageVM : XtBaseParamPageVM
	{
		private XtEnumValueControlVM<FishnetGeometryType> _geometryTypeVM;
		private XtDistanceControlVM _angleVM;
		private XtDataSourceSelectorVM _overlayFeaturesVM;

		/// <summary>
		/// Children are disposed only on explicit disposal and only once.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed && disposing)
			{
				_geometryTypeVM?.Dispose();
				_angleVM?.Dispose();
				_overlayFeaturesVM?.Dispose();
			}
			base.Dispose(disposing);

		}

		protected override System.Windows.Controls.UserControl ConstructView()
		{
			return new XtFishnetOptionsPage();
		}

		#region Properties

		/// <summary>
		/// Each non-blank error ends with a line break. For example, an angle error "A" and an
		/// empty overlay give "A" plus a newline, and no errors give an empty string.
		/// </summary>
		public override string Error
		{
			get
			{
				var warnings = new StringBuilder();

				var angleWarning = _angleVM.Error;
				if (!string.IsNullOrWhiteSpace(angleWarning))
					warnings.AppendLine(angleWarning);

				// The overlay control's error counts only when an overlay layer has been chosen.
				if (!OverlayFeaturesParam.IsEmpty)
				{
					var overlayWarning = _overlayFeaturesVM.Error;
					if (!string.IsNullOrWhiteSpace(overlayWarning))
						warnings.AppendLine(overlayWarning);
				}

				return warnings.ToString();
			}
		}

		public override string Warning => _overlayFeaturesVM.Warning;

		public XtEnumValueControlVM<FishnetGeometryType> GeometryTypeVM => _geometryTypeVM;
		public XtDistanceControlVM AngleVM => _angleVM;
		public XtDataSourceSelectorVM OverlayFeaturesVM => _overlayFeaturesVM;
		public string GeometryTypeTitle => GeometryTypeParam.DisplayName;
		public string OverlayFeaturesTitle => OverlayFeaturesParam.DisplayName;

		/// <summary>
		/// These use "as" casts, so an entry of another type yields null instead of throwing.
		/// </summary>
		private XtEnumValueParameter<FishnetCellShape> CellShapeParam => _toolVM.Parameters["CellShape"] as XtEnumValueParameter<FishnetCellShape>;
		private XtEnumValueParameter<FishnetGeometryType> GeometryTypeParam => _toolVM.Parameters["GeometryType"] as XtEnumValueParameter<FishnetGeometryType>; 
		private XtDoubleValueParameter AngleParam => _toolVM.Parameters["Angle"] as XtDoubleValueParameter;
		private XtFeatureLayerParameter OverlayFeaturesParam => _toolVM.Parameters["OverlayFeatures"] as XtFeatureLayerParameter;

		#endregion
	}
}
