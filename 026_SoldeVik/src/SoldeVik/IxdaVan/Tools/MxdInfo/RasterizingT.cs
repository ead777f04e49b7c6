/*
 * Builds a tree of document properties that lists, per map, each layer that is a raster layer, has
 * layer transparency, uses a transparency field in its renderer, or has a legend symbol judged
 * rasterizing. AddMap walks a map's top-level layers and CreateFromCompositeLayer recurses into
 * group layers, so nesting in the map becomes nesting in the tree. Symbol checks go through
 * IsRasterizingSymbol, which looks up a symbol's COM class ID in the static Funcs table. The
 * multi-layer checks in that table call back into IsRasterizingSymbol for each symbol layer, so
 * nested symbols are resolved by recursion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using stdole;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
	/// <summary>
	/// A node of the result tree, where DocProperty holds a name and the reason text and Children
	/// holds nested nodes. The root made by the public constructor has no DocProperty and gathers
	/// one node per map passed to AddMap.
	/// </summary>
	public sealed class RasterizingT
	{
		/// <summary>
		/// Keyed by the class ID that IsRasterizingSymbol reads through IPersist.GetClassID; any
		/// class ID not listed here counts as not rasterizing.
		/// </summary>
		private static readonly Dictionary<Guid, Func<object, bool>> Funcs = new Dictionary<Guid, Func<object, bool>>
		{
			{ typeof(PictureMarkerSymbolClass).GUID, HasRasterPicture },
			{ typeof(PictureFillSymbolClass).GUID, HasRasterPicture },
			{ typeof(PictureLineSymbolClass).GUID, HasRasterPicture },
			{ typeof(MultiLayerMarkerSymbolClass).GUID, HasRasterizingLayer },
			{ typeof(MultiLayerLineSymbolClass).GUID, HasRasterizingLayer },
			{ typeof(MultiLayerFillSymbolClass).GUID, HasRasterizingLayer }
		};

		private DocumentProperty _docProperty;

		private List<RasterizingT> _children;

		public DocumentProperty DocProperty
		{
			get { return _docProperty; }
			private set { _docProperty = value; }
		}

		public List<RasterizingT> Children
		{
			get { return _children; }
			private set { _children = value; }
		}

		/// <summary>
		/// True for the root node and for the empty node that CreateFromCompositeLayer returns when
		/// nothing in a group was flagged; callers use it to drop such groups.
		/// </summary>
		public bool IsEmpty
		{
			get { return DocProperty == null || string.IsNullOrEmpty(DocProperty.PropertyValueText); }
		}

		public RasterizingT()
		{
			Children = new List<RasterizingT>();
		}

		/// <summary>
		/// Adds a node named after the map only when at least one of its layers was flagged, so a
		/// clean map leaves no trace; calling it twice for one map adds two nodes.
		/// </summary>
		public void AddMap(IMap map)
		{
			RasterizingT rasterizingT = new RasterizingT
			{
				DocProperty = new DocumentProperty
				{
					PropertyName = Resources.ResourceText202,
					PropertyValue = map.Name,
					PropertyType = MxdInfoPropertyType.Rastering
				}
			};
			int layerCount = map.LayerCount;
			// Type checks run in the order raster, feature, composite, so a layer that implements
			// more than one of these interfaces is handled by the first match.
			for (int i = 0; i < layerCount; i++)
			{
				ILayer layer = map.get_Layer(i);
				if (layer is IRasterLayer)
				{
					rasterizingT.Children.Add(new RasterizingT
					{
						DocProperty = new DocumentProperty
						{
							PropertyName = layer.Name,
							PropertyValue = Resources.LocalizedText1912,
							PropertyType = MxdInfoPropertyType.Rastering
						}
					});
				}
				else if (layer is IFeatureLayer)
				{
					IFeatureLayer featureLayer = layer as IFeatureLayer;
					// Reasons are joined with newlines, and the empty check before each append
					// keeps a leading newline out; with transparency and a transparency field but
					// no rasterizing symbology, the value is two lines.
					string text = string.Empty;
					if (RasterizingT.HasTransparency(featureLayer as ILayerEffects))
					{
						text += Resources.LocalizedText0812;
					}
					if (RasterizingT.HasRasterizingSymbology(featureLayer as ILegendInfo))
					{
						text = text + (string.IsNullOrEmpty(text) ? string.Empty : Environment.NewLine) + Resources.LocalizedText2112;
					}
					if (RasterizingT.HasTransparencyRenderer(featureLayer as IGeoFeatureLayer))
					{
						text = text + (string.IsNullOrEmpty(text) ? string.Empty : Environment.NewLine) + Resources.ResourceText66;
					}
					if (!string.IsNullOrEmpty(text))
					{
						rasterizingT.Children.Add(new RasterizingT
						{
							DocProperty = new DocumentProperty
							{
								PropertyName = featureLayer.Name,
								PropertyValue = text,
								PropertyType = MxdInfoPropertyType.Rastering
							}
						});
					}
				}
				else if (layer is ICompositeLayer)
				{
					// Recurses through the group, and the result is kept only if it carries a
					// DocProperty with text.
					RasterizingT rasterizingT2 = RasterizingT.CreateFromCompositeLayer(layer as ICompositeLayer);
					if (!rasterizingT2.IsEmpty)
					{
						rasterizingT.Children.Add(rasterizingT2);
					}
				}
			}
			if (rasterizingT.Children.Any<RasterizingT>())
			{
				Children.Add(rasterizingT);
			}
		}

		/// <summary>
		/// Reads the layer count from whichever multi-layer interface the symbol has, then tests
		/// each symbol layer and returns true at the first match; zero layers or a non-ISymbol give
		/// false.
		/// </summary>
		private static bool HasRasterizingLayer(object symbol)
		{
			if (!(symbol is ISymbol))
			{
				return false;
			}
			int layerCount = 0;
			IMultiLayerMarkerSymbol multiLayerMarkerSymbol = symbol as IMultiLayerMarkerSymbol;
			if (multiLayerMarkerSymbol != null)
			{
				layerCount = multiLayerMarkerSymbol.LayerCount;
			}
			else if (symbol is IMultiLayerLineSymbol)
			{
				layerCount = ((IMultiLayerLineSymbol)symbol).LayerCount;
			}
			if (symbol is IMultiLayerFillSymbol)
			{
				layerCount = ((IMultiLayerFillSymbol)symbol).LayerCount;
			}
			for (int i = 0; i < layerCount; i++)
			{
				ISymbol layerSymbol = null;
				if (symbol is IMultiLayerMarkerSymbol)
				{
					layerSymbol = ((IMultiLayerMarkerSymbol)symbol).get_Layer(i) as ISymbol;
				}
				else if (symbol is IMultiLayerLineSymbol)
				{
					layerSymbol = ((IMultiLayerLineSymbol)symbol).get_Layer(i) as ISymbol;
				}
				if (symbol is IMultiLayerFillSymbol)
				{
					layerSymbol = ((IMultiLayerFillSymbol)symbol).get_Layer(i) as ISymbol;
				}
				if (layerSymbol != null && RasterizingT.IsRasterizingSymbol(layerSymbol))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads Picture from whichever picture-symbol interface the symbol has. Any exception
		/// while reading leaves the picture null, so the result is false. A picture counts only
		/// when it is present and its Type is not 4.
		/// </summary>
		private static bool HasRasterPicture(object symbol)
		{
			IPictureDisp pictureDisp = null;
			try
			{
				IPictureMarkerSymbol pictureMarkerSymbol = symbol as IPictureMarkerSymbol;
				if (pictureMarkerSymbol != null)
				{
					pictureDisp = ((IPictureMarkerSymbol)symbol).Picture;
				}
				else
				{
					IPictureFillSymbol pictureFillSymbol = symbol as IPictureFillSymbol;
					if (pictureFillSymbol != null)
					{
						pictureDisp = ((IPictureFillSymbol)symbol).Picture;
					}
				}
				if (symbol is IPictureLineSymbol)
				{
					pictureDisp = ((IPictureLineSymbol)symbol).Picture;
				}
			}
			catch (Exception)
			{
			}
			return pictureDisp != null && pictureDisp.Type != 4;
		}

		/// <summary>
		/// Cadastral fabric layers never count, and any other layer counts when its transparency is
		/// above 0.
		/// </summary>
		internal static bool HasTransparency(ILayerEffects layerEffects)
		{
			if (layerEffects == null || layerEffects is ICadastralFabricLayer)
			{
				return false;
			}
			return layerEffects.Transparency > 0;
		}

		/// <summary>
		/// Counts only a renderer that implements ITransparencyRenderer and names a non-empty
		/// transparency field; a null layer or any other renderer gives false.
		/// </summary>
		private static bool HasTransparencyRenderer(IGeoFeatureLayer geoFeatureLayer)
		{
			if (geoFeatureLayer == null)
			{
				return false;
			}
			ITransparencyRenderer transparencyRenderer = geoFeatureLayer.Renderer as ITransparencyRenderer;
			return transparencyRenderer != null && !string.IsNullOrEmpty(transparencyRenderer.TransparencyField);
		}

		/// <summary>
		/// A symbol without IPersist, or whose class ID has no entry in Funcs, is treated as not
		/// rasterizing.
		/// </summary>
		private static bool IsRasterizingSymbol(ISymbol symbol)
		{
			IPersist persist = symbol as IPersist;
			if (persist == null)
			{
				return false;
			}
			Guid key;
			persist.GetClassID(out key);
			Func<object, bool> func;
			if (!RasterizingT.Funcs.TryGetValue(key, out func))
			{
				return false;
			}
			return func(symbol);
		}

		private static bool HasRasterizingSymbology(ILegendInfo legendInfo)
		{
			if (legendInfo == null)
			{
				return false;
			}
			int legendGroupCount;
			// A layer whose LegendGroupCount throws NotImplementedException counts as having no
			// rasterizing symbology, so the whole scan does not fail.
			try
			{
				legendGroupCount = legendInfo.LegendGroupCount;
			}
			catch (NotImplementedException)
			{
				return false;
			}
			// Walks every class of every legend group, skipping null entries, and stops at the
			// first symbol that tests true.
			for (int i = 0; i < legendGroupCount; i++)
			{
				ILegendGroup legendGroup = legendInfo.get_LegendGroup(i);
				if (legendGroup != null)
				{
					int classCount = legendGroup.ClassCount;
					for (int j = 0; j < classCount; j++)
					{
						ILegendClass legendClass = legendGroup.get_Class(j);
						if (legendClass != null && RasterizingT.IsRasterizingSymbol(legendClass.Symbol))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// dictionary works as a set of group-level reasons (keys only; values are unused), and
		/// list collects child nodes for flagged sublayers. A group with no reason returns an empty
		/// node, for which IsEmpty is true.
		/// </summary>
		private static RasterizingT CreateFromCompositeLayer(ICompositeLayer compositeLayer)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			RasterizingT result = new RasterizingT();
			List<RasterizingT> list = new List<RasterizingT>();
			if (RasterizingT.HasTransparency(compositeLayer as ILayerEffects))
			{
				dictionary[Resources.LocalizedText0812] = "";
			}
			int num = 0;
			int count = compositeLayer.Count;
			while (num < count)
			{
				// Holds the reasons for the current sublayer only, and a child node is made just
				// when it is non-empty.
				Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
				ILayer layer = compositeLayer.get_Layer(num);
				if (layer is IRasterLayer)
				{
					dictionary[Resources.LocalizedText2012] = "";
					list.Add(new RasterizingT
					{
						DocProperty = new DocumentProperty
						{
							PropertyName = layer.Name,
							PropertyValue = Resources.LocalizedText1912,
							PropertyType = MxdInfoPropertyType.Rastering
						}
					});
				}
				else if (layer is IFeatureLayer)
				{
					if (RasterizingT.HasTransparency(layer as ILayerEffects))
					{
						// Each finding is recorded twice: a group-summary key in dictionary and
						// the layer-level reason in dictionary2.
						dictionary[Resources.LocalizedText2812] = "";
						dictionary2[Resources.LocalizedText0812] = "";
					}
					if (RasterizingT.HasRasterizingSymbology(layer as ILegendInfo))
					{
						dictionary[Resources.LocalizedText2712] = "";
						dictionary2[Resources.LocalizedText2112] = "";
					}
					if (RasterizingT.HasTransparencyRenderer(layer as IGeoFeatureLayer))
					{
						dictionary[Resources.LocalizedText2612] = "";
						dictionary2[Resources.ResourceText66] = "";
					}
					if (dictionary2.Count > 0)
					{
						// The child's value is one reason, the first key of dictionary2, rather
						// than all its reasons joined as AddMap does.
						list.Add(new RasterizingT
						{
							DocProperty = new DocumentProperty
							{
								PropertyName = ((IFeatureLayer)layer).Name,
								PropertyValue = dictionary2.Keys.First<string>(),
								PropertyType = MxdInfoPropertyType.Rastering
							}
						});
					}
				}
				else if (layer is ICompositeLayer)
				{
					RasterizingT rasterizingT = RasterizingT.CreateFromCompositeLayer((ICompositeLayer)layer);
					if (!rasterizingT.IsEmpty)
					{
						dictionary[Resources.LocalizedText1712] = "";
						list.Add(rasterizingT);
					}
				}
				num++;
			}
			// Group transparency alone is enough to create the node, even when no sublayer was
			// flagged.
			if (dictionary.Count > 0)
			{
				DocumentProperty documentProperty = new DocumentProperty
				{
					PropertyName = ((ILayer)compositeLayer).Name
				};
				DocumentProperty docProperty = documentProperty;
				IEnumerable<string> enumerable = dictionary.Select((KeyValuePair<string, string> x) => x.Key);
				string text = "";
				// Joins the distinct reason keys with newlines, and the empty seed adds no leading
				// separator; keys A and B give A, a newline, then B.
				docProperty.PropertyValue = enumerable.Aggregate(text, (string reason, string next) =>
				{
					if (!string.IsNullOrEmpty(reason))
					{
						return reason + Environment.NewLine + next;
					}
					return next;
				});
				documentProperty.PropertyType = MxdInfoPropertyType.Rastering;
				result = new RasterizingT
				{
					DocProperty = documentProperty,
					Children = list
				};
			}
			return result;
		}
	}
}
