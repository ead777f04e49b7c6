/*
 * Finds feature layers of a given geometry type that have a selection, and turns ArcObjects
 * feature enumerators into IEnumerable sequences. GetFeatureLayers walks each map's top-level
 * layers and keeps those that HasSelectedFeaturesOfType accepts, searching into composite layers
 * as it goes.
 */
namespace IxdaVan
{
	using System;
	using System.Collections.Generic;
	using ESRI.ArcGIS.ArcMapUI;
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.Geodatabase;
	using SoldeVik.Utils.AL;
	using SoldeVik.IxdaVan.Core;

	internal static class LayerExtensions
	{
		public static List<IFeatureLayer> GetFeatureLayers(IMxDocument doc, XtGeometryType type)
		{
			var layers = new List<IFeatureLayer>();

			// A null document, a null map collection or an empty one yields an empty list, not
			// null.
			if (doc == null || doc.Maps == null || doc.Maps.Count == 0)
				return layers;

			var mMaps = doc.Maps;
			var mMapCount = mMaps.Count;
			for (var i = 0; i < mMapCount; ++i)
			{
				var mMap = mMaps[i];
				var mLayerCount = mMap.LayerCount;
				for (var j = 0; j < mLayerCount; ++j)
				{
					if (!HasSelectedFeaturesOfType(mMap.get_Layer(j), (int)type))
						continue;

					layers.Add((IFeatureLayer)mMap.get_Layer(j));
				}
			}

			return layers;
		}

		private static bool HasSelectedFeaturesOfType(ILayer layer, int type)
		{
			if (!LayerChecker.IsLayerValid(layer, true))
				return false;

			if (layer is IFeatureLayer featureLayer)
			{
				// Both types are compared as bit flags, so a layer matches when its converted
				// shape type shares any bit with the requested type and it has a selection.
				if (((int)XtGeometryUtils.ToXtGeometryType(featureLayer.FeatureClass.ShapeType) & type) != 0 &&
				    LayerUtils.HasSelection(featureLayer))
					return true;
			}

			var compLayer = layer as ICompositeLayer;
			if (compLayer is null)
				return false;

			var mCount = compLayer.Count;
			for (var i = 0; i < mCount; ++i)
			{
				// A composite layer matches as soon as any child, at any depth, matches.
				if (!HasSelectedFeaturesOfType(compLayer.get_Layer(i), type))
					continue;

				return true;
			}

			return false;
		}

		public static IEnumerable<IFeature> ToFeatures(this IEnumFeature enumFeature)
		{
			if (enumFeature == null)
				throw new ArgumentNullException(nameof(enumFeature));

			// Because this is an iterator, the null check and Reset run only when enumeration
			// starts, and each new enumeration restarts from the first feature.
			enumFeature.Reset();

			IFeature feature;
			while ((feature = enumFeature.Next()) != null)
				yield return feature;
		}

		public static IEnumerable<IFeature> GetSelectedFeatures(this IMap map)
		{
			if (map == null)
				throw new ArgumentNullException(nameof(map));

			// Returns null, not an empty sequence, when the map's selection is not an
			// IEnumFeature.
			if (!(map.FeatureSelection is IEnumFeature enumFeature))
				return null;

			return enumFeature.ToFeatures();
		}
	}
}
