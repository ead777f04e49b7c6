namespace BriteTra.UI.Controls
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;

	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.esriSystem;

	using SoldeVik.Utils.AL;

	using BriteTra.Support;

	/// <summary>
	/// Selector of the valid raster layers of the map.
	/// </summary>
	public sealed class RasterLayerSelector : ObjectSelector<IRasterLayer>
	{
		private const string RasterLayerGuid = "{D02371C7-35F7-11D2-B1F2-00C04F8EDEFF}";

		sealed class RasterLayerItem:ObjectItem
		{
			RasterLayerItem(){}

			internal RasterLayerItem(IRasterLayer layer):base(layer){}

			protected override Image GetImage()
			{
				// Empty wraps no layer, so ActualObject must not be read for it.
				if(this==Empty)return null;
				return SoldeVik.Utils.UI.ImageUtils.GetSmallImage(ActualObject);
			}

			public override string ToString()
			{
				if(this==Empty)return string.Empty;
				return ActualObject.Name;
			}

			/// <summary>
			/// A single shared sentinel, identified by reference, that holds no layer.
			/// </summary>
			internal static readonly RasterLayerItem Empty=new RasterLayerItem();
		}

		/// <summary>
		/// Create instance.
		/// </summary>
		public RasterLayerSelector(){}

		/// <summary>
		/// Get empty item for <see cref="P:BriteTra.UI.Controls.RasterLayerSelector.Items" />.
		/// </summary>
		protected override ObjectItem EmptyObjectItem{get{return RasterLayerItem.Empty;}}

		/// <summary>
		/// Get objects to show in <see cref="P:BriteTra.UI.Controls.RasterLayerSelector.Items" />.
		/// </summary>
		protected override IEnumerable<IRasterLayer> Objects
		{get{var map=Map;return map!=null?map.GetLayers(new UIDClass{Value=Guids.esriRasterLayerAguid},true,layer=>layer.Valid).OfType<IRasterLayer>():Enumerable.Empty<IRasterLayer>();}}

		/// <summary>
		/// Create <see cref="P:BriteTra.UI.Controls.RasterLayerSelector.Items" />'s item.
		/// </summary>
		protected override ObjectItem CreateItemWrapperInstance(IRasterLayer obj){return new RasterLayerItem(obj);}
	}
}
