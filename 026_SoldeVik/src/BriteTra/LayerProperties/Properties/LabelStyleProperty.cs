using System.ComponentModel;
using System.Drawing.Design;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace BriteTra.LayerProperties.Properties
{
	/// <summary>
	/// Represents the text description for a label class.
	/// </summary>
	[Editor(typeof(LabelStyleEditor), typeof(UITypeEditor))]
	public class LabelStyleProperty
	{
		/// <summary>
		/// Gets the label engine layer properties associated with this instance of <see cref="LabelStyleProperty"/>.
		/// </summary>
		public readonly ILabelEngineLayerProperties LabelEngineLayerProperties;
		/// <summary>
		/// Gets or sets the <see cref="ESRI.ArcGIS.Display.ITextSymbol"/> associated with the current instance of <see cref="LabelStyleProperty"/>.
		/// </summary>
		[Browsable(false)]
		[DrawPhase(DrawPhase = esriViewDrawPhase.esriViewGraphics)]
		public ITextSymbol TextSymbol
		{
			get
			{
				return this.LabelEngineLayerProperties.Symbol;
			}
			set
			{
				this.LabelEngineLayerProperties.Symbol = value;
			}
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="LabelStyleProperty"/> class with the designated <see cref="ILabelEngineLayerProperties"/>.
		/// </summary>
		/// <param name="labelEngineLayerProperties">The label engine layer properties which will be used for this instance of <see cref="LabelStyleProperty"/>.</param>
		public LabelStyleProperty(ILabelEngineLayerProperties labelEngineLayerProperties)
		{
			this.LabelEngineLayerProperties = labelEngineLayerProperties;
		}
		public override string ToString()
		{
			return string.Empty;
		}
	}
}
