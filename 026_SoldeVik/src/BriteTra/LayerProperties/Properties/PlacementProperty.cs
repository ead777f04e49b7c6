using System.ComponentModel;
using System.Drawing.Design;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace BriteTra.LayerProperties.Properties
{
	/// <summary>
	/// Represents the text placement properties collection for a labeling class.
	/// </summary>
	[Editor(typeof(PlacementEditor), typeof(UITypeEditor))]
	public class PlacementProperty
	{
		/// <summary>
		/// Gets the label engine layer properties associated with this instance of <see cref="PlacementProperty"/>.
		/// </summary>
		[Browsable(false)]
		public ILabelEngineLayerProperties LabelEngineLayerProperties { get; private set; }
		/// <summary>
		/// Initializes a new instance of the <see cref="PlacementProperty"/> class with the designated <see cref="ILabelEngineLayerProperties"/>.
		/// </summary>
		/// <param name="labelEngineLayerProperties">The label engine layer properties which will be used for this instance of <see cref="PlacementProperty"/>.</param>
		public PlacementProperty(ILabelEngineLayerProperties labelEngineLayerProperties)
		{
			this.LabelEngineLayerProperties = labelEngineLayerProperties;
		}
		public override string ToString()
		{
			return string.Empty;
		}
	}
}
