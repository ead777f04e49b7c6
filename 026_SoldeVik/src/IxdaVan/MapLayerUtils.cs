/*
 * Controls whether feature layers in an ArcMap document can be selected, based on which group-like
 * layers are picked in the table of contents. Picked items are filtered to group, mosaic,
 * schematic and cadastral fabric layers. GetFeatureSelectionState then turns selection off for
 * every feature layer in every map, and back on only beneath those picked layers. Each walk
 * descends composite layers recursively, so feature layers nested at any depth are reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Schematic;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
	internal static class MapLayerUtils
	{
		/// <summary>
		/// Returns true at the first top-level layer, in any map, that is a feature layer or holds
		/// one at any depth; a null document or map collection gives false.
		/// </summary>
		public static bool HasFeatureLayers(IMxDocument document)
		{
			if (document == null)
				return false;
			IMaps maps = document.Maps;
			if (maps == null)
				return false;
			int mapCount = maps.Count;
			for (int i = 0; i < mapCount; i++)
			{
				IMap map = maps[i];
				int layerCount = map.LayerCount;
				for (int j = 0; j < layerCount; j++)
				{
					if (ContainsFeatureLayer(map.get_Layer(j)))
						return true;
				}
			}
			return false;
		}

		public static void ApplyToMaps(IEnumerable<IMap> maps, bool turnOn)
		{
			foreach (IMap map in maps)
			{
				int layerCount = map.LayerCount;
				for (int i = 0; i < layerCount; i++)
				{
					SetSelectable(map.get_Layer(i), turnOn);
				}
			}
		}

		public static void ApplyToMapCollection(IMaps maps, bool turnOn)
		{
			if (maps == null)
				return;
			int mapCount = maps.Count;
			for (int i = 0; i < mapCount; i++)
			{
				ApplyToMap(maps[i], turnOn);
			}
		}

		public static void ApplyToMap(IMap map, bool turnOn)
		{
			if (map == null)
				return;
			int layerCount = map.LayerCount;
			for (int i = 0; i < layerCount; i++)
			{
				SetSelectable(map.get_Layer(i), turnOn);
			}
		}

		public static IEnumerable<ILayer> GetSelectedLayers(IMxDocument document)
		{
			if (document == null)
				return Enumerable.Empty<ILayer>();
			List<ILayer> list = new List<ILayer>();
			// A group-like current layer wins outright, and the multi-item selection is not
			// consulted.
			ILayer currentLayer = document.SelectedLayer;
			if (currentLayer != null && IsGroupLayer(currentLayer))
			{
				list.Add(currentLayer);
				return list;
			}
			object selectedItem = document.SelectedItem;
			if (selectedItem == null)
				return list;
			// SelectedItem is either a single object or an ISet when several items are picked.
			// Reset must come before Next so iteration starts at the first element. Items that are
			// not group-like are dropped, so the list can be empty.
			ISet set = selectedItem as ISet;
			if (set == null)
			{
				if (IsGroupLayer(selectedItem))
					list.Add(selectedItem as ILayer);
				return list;
			}
			set.Reset();
			object currentTarget;
			while ((currentTarget = set.Next()) != null)
			{
				if (IsGroupLayer(currentTarget))
					list.Add(currentTarget as ILayer);
			}
			return list;
		}

		/// <summary>
		/// Returns null when no group-like layer is selected, and false when none of the selected
		/// layers holds a feature layer. Otherwise it returns true after narrowing selectability.
		/// For example, with group A selected, every feature layer in every map becomes
		/// unselectable, then the feature layers nested under A become selectable again.
		/// </summary>
		public static bool? GetFeatureSelectionState(IMxDocument document)
		{
			IEnumerable<ILayer> layers = GetSelectedLayers(document);
			if (!layers.Any())
				return null;
			bool? result = false;
			foreach (ILayer layer in layers)
			{
				if (HasFeatureLayer(layer))
				{
					result = true;
					break;
				}
			}
			if (!result.Value)
				return result;
			// Clearing all maps first means only the selected layers' contents end up selectable;
			// reversing the two steps would undo the narrowing.
			ApplyToMapCollection(document.Maps, false);
			foreach (ILayer layer in layers)
			{
				ICompositeLayer compositeLayer = layer as ICompositeLayer;
				if (compositeLayer == null)
					continue;
				int count = compositeLayer.Count;
				for (int i = 0; i < count; i++)
				{
					SetSelectable(compositeLayer.get_Layer(i), true);
				}
			}
			return result;
		}

		public static void RefreshContents(IMxDocument document)
		{
			if (document == null)
				return;
			document.UpdateContents();
		}

		private static bool ContainsFeatureLayer(ILayer source)
		{
			if (source is IFeatureLayer)
				return true;
			ICompositeLayer compositeLayer = source as ICompositeLayer;
			if (compositeLayer == null)
				return false;
			int count = compositeLayer.Count;
			for (int i = 0; i < count; i++)
			{
				if (ContainsFeatureLayer(compositeLayer.get_Layer(i)))
					return true;
			}
			return false;
		}

		private static bool IsGroupLayer(object selectedLayer)
		{
			if (selectedLayer is IGroupLayer || selectedLayer is IMosaicLayer || selectedLayer is ISchematicLayer)
				return true;
			return selectedLayer is ISchematicDiagramClassLayer || selectedLayer is ICadastralFabricParcelLayer;
		}

		/// <summary>
		/// A feature layer gets the flag directly and is not descended into; any other composite
		/// passes the flag to each child.
		/// </summary>
		private static void SetSelectable(ILayer source, bool turnOn)
		{
			IFeatureLayer featureLayer = source as IFeatureLayer;
			if (featureLayer != null)
			{
				featureLayer.Selectable = turnOn;
				return;
			}
			ICompositeLayer compositeLayer = source as ICompositeLayer;
			if (compositeLayer == null)
				return;
			int count = compositeLayer.Count;
			for (int i = 0; i < count; i++)
			{
				SetSelectable(compositeLayer.get_Layer(i), turnOn);
			}
		}

		private static bool HasFeatureLayer(ILayer source)
		{
			if (source is IFeatureLayer)
				return true;
			ICompositeLayer compositeLayer = source as ICompositeLayer;
			if (compositeLayer == null)
				return false;
			int count = compositeLayer.Count;
			for (int i = 0; i < count; i++)
			{
				if (HasFeatureLayer(compositeLayer.get_Layer(i)))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Collects each map whose GetLayers result holds, by reference identity, at least one of
		/// the given layers. The break adds a map once even when several layers match.
		/// </summary>
		public static IEnumerable<IMap> GetMapsWithoutLayers(IMxDocument document, IEnumerable<ILayer> layers)
		{
			if (document == null)
				return Enumerable.Empty<IMap>();
			IMaps maps = document.Maps;
			if (maps == null)
				return Enumerable.Empty<IMap>();
			List<IMap> list = new List<IMap>();
			int mapCount = maps.Count;
			for (int i = 0; i < mapCount; i++)
			{
				IMap map = maps[i];
				foreach (ILayer layer in layers)
				{
					if (map.GetLayers((UID)null, true, (Predicate<ILayer>)null).Any(candidate => object.ReferenceEquals(candidate, layer)))
					{
						list.Add(map);
						break;
					}
				}
			}
			return list;
		}
	}
}
