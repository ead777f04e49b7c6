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
	/// Selector of the valid feature layers of the map.
	/// </summary>
	public sealed class FeatureLayerSelector : ObjectSelector<IFeatureLayer>
	{
		private const string FeatureLayerGuid = "{40A9E885-5533-11D0-98BE-00805F7CED21}";

		sealed class FeatureLayerItem:ObjectItem
		{
			FeatureLayerItem(){}

			internal FeatureLayerItem(IFeatureLayer layer):base(layer){}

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
			internal static readonly FeatureLayerItem Empty=new FeatureLayerItem();
		}

		/// <summary>
		/// Create instance.
		/// </summary>
		public FeatureLayerSelector(){}

		/// <summary>
		/// Get empty item for <see cref="P:BriteTra.UI.Controls.FeatureLayerSelector.Items" />.
		/// </summary>
		protected override ObjectItem EmptyObjectItem{get{return FeatureLayerItem.Empty;}}

		/// <summary>
		/// Get objects to show in <see cref="P:BriteTra.UI.Controls.FeatureLayerSelector.Items" />.
		/// </summary>
		protected override IEnumerable<IFeatureLayer> Objects
		{get{var map=Map;return map!=null?map.GetLayers(new UIDClass{Value=Guids.esriFeatureLayerAguid},true,layer=>layer.Valid).OfType<IFeatureLayer>():Enumerable.Empty<IFeatureLayer>();}}

		/// <summary>
		/// Create <see cref="P:BriteTra.UI.Controls.FeatureLayerSelector.Items" />'s item.
		/// </summary>
		protected override ObjectItem CreateItemWrapperInstance(IFeatureLayer obj){return new FeatureLayerItem(obj);}
	}
}
