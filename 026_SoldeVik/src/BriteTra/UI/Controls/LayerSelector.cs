namespace BriteTra.UI.Controls
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;

	using ESRI.ArcGIS.Carto;

	using SoldeVik.Utils.AL;

	/// <summary>
	/// Selector of the valid layers of the map.
	/// </summary>
	public sealed class LayerSelector : ObjectSelector<ILayer>
	{
		sealed class LayerItem:ObjectItem
		{
			LayerItem(){}

			internal LayerItem(ILayer layer):base(layer){}

			protected override Image GetImage()
			{
				// Empty is a shared sentinel compared by reference. It wraps no layer, so
				// ActualObject must not be read for it.
				if(this==Empty)return null;
				return SoldeVik.Utils.UI.ImageUtils.GetSmallImage(ActualObject);
			}

			public override string ToString()
			{
				if(this==Empty)return string.Empty;
				return ActualObject.Name;
			}

			/// <summary>
			/// Built with the private constructor, so it holds no layer.
			/// </summary>
			internal static readonly LayerItem Empty=new LayerItem();
		}

		/// <summary>
		/// Create instance.
		/// </summary>
		public LayerSelector(){}

		/// <summary>
		/// Get empty item for <see cref="P:BriteTra.UI.Controls.LayerSelector.Items" />.
		/// </summary>
		protected override ObjectItem EmptyObjectItem{get{return LayerItem.Empty;}}

		/// <summary>
		/// Get objects to show in <see cref="P:BriteTra.UI.Controls.LayerSelector.Items" />.
		/// </summary>
		protected override IEnumerable<ILayer> Objects
		{get{var map=Map;return map!=null?map.GetLayers(null,true,layer=>layer.Valid):Enumerable.Empty<ILayer>();}}

		/// <summary>
		/// Create <see cref="P:BriteTra.UI.Controls.LayerSelector.Items" />'s item.
		/// </summary>
		protected override ObjectItem CreateItemWrapperInstance(ILayer obj){return new LayerItem(obj);}
	}
}
