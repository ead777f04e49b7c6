/*
 * Builds an ArcObjects map from a CIM map definition. ConvertMap creates the map with its name,
 * description and spatial reference, then applies display options, clip options and bookmarks
 * taken from the same CIM map. It converts the general placement properties into overposter
 * properties, sets them on the map and passes the same instance to every layer conversion. Layers
 * and standalone tables are added in reverse CIM order, skipping any the converters return as
 * null, and the default extent is assigned last. The optional binary reference provider resolves
 * the custom clip shape and is handed on to the layer and table converters.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using System;
using System.Linq;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;

namespace IxdaVan
{
	internal static class MapConverter
	{
		internal static IMap ConvertMap(this CIMMap cimMap, IBinaryReferenceProvider binaryReferenceProvider = null)
		{
			var map = new MapClass()
			{
				Name = cimMap.Name,
				Description = cimMap.Description,
				SpatialReference = cimMap.SpatialReference
			};

			// The CIMMap itself is passed where ICIMDisplayOptions and ICIMMapClipOptions are
			// expected, so it supplies display and clip settings directly.
			map.ScreenDisplay.ApplyDisplayOptions(cimMap);
			(map as IMapClipOptions).ApplyProps(cimMap, binaryReferenceProvider);
			map.ApplyBookmarks(cimMap.Bookmarks);

			// Placement properties that are null or neither standard nor Maplex give null here,
			// and that null is then set on the map and passed to each layer.
			var overposterProps = cimMap.GeneralPlacementProperties.ToOverposterProperties();

			map.OverposterProperties = overposterProps;

			var layerDefinitions = cimMap.LayerDefinitions;
			if (layerDefinitions != null)
			{
				foreach (CIMBaseLayer cimLayer in layerDefinitions.Reverse()) // AO adds layers bottom-up instead of top-down as is the case with CIM
				{
					// For CIM layers [A, B, C], C is created and added first, then B, then A.
					var layer = CimLayerConverter.CreateLayer(cimLayer, binaryReferenceProvider, overposterProps);
					if (layer != null)
						map.AddLayer(layer);
				}
			}

			var standaloneTables = cimMap.StandaloneTableDefinitions;
			if (standaloneTables != null)
			{
				// Tables get the same reversal as layers.
				foreach (CIMStandaloneTable cimTable in standaloneTables.Reverse())
				{
					var arcTable = cimTable.ToStandaloneTable(binaryReferenceProvider);
					if (arcTable != null)
						map.AddStandaloneTable(arcTable);
				}
			}

			map.Extent = cimMap.DefaultExtent;

			return map;
		}

		/// <summary>
		/// A null display leaves everything unchanged. A missing display transformation stops the
		/// method after illumination and background are applied, so reference scale and rotation
		/// are not set.
		/// </summary>
		internal static void ApplyDisplayOptions(this IScreenDisplay display, ICIMDisplayOptions cimDisplayOptions)
		{
			if (display == null)
				return;

			display.IlluminationProps = cimDisplayOptions.Illumination.ToArcIlluminationProps();
			var bgColor = cimDisplayOptions.BackgroundColor;
			if (bgColor != null)
			{
				var bg = bgColor.ToEsriColor();
				((IScreenDisplay2)display).BackgroundRGB = bg.RGB;
			}

			var displayTransformation = display.DisplayTransformation;
			if (displayTransformation == null)
				return;

			displayTransformation.ReferenceScale = cimDisplayOptions.ReferenceScale;
			displayTransformation.Rotation = cimDisplayOptions.DefaultRotation;
		}

		/// <summary>
		/// Azimuth and altitude are copied unchanged, while ambient light is divided by 10 for
		/// contrast, so an ambient light of 50 becomes a contrast of 5.0.
		/// </summary>
		private static IIlluminationProps ToArcIlluminationProps(this CIMIlluminationProperties cimProps)
		{
			var arcProps = new IlluminationPropsClass()
			{
				Azimuth = cimProps.SunAzimuth,
				Altitude = cimProps.SunAltitude,
				Contrast = cimProps.AmbientLight / 10d
			};


			return arcProps;
		}

		/// <summary>
		/// A null array adds nothing, and each CIM bookmark becomes one bookmark added in array
		/// order.
		/// </summary>
		private static void ApplyBookmarks(this IMapBookmarks map, CIMBookmark[] cimBookmarks)
		{
			if (cimBookmarks == null)
				return;

			foreach (var cimBookmark in cimBookmarks)
			{
				var bookmark = new AOIBookmarkClass
				{
					Name = cimBookmark.Name,
					Location = cimBookmark.Location,
				};

				map.AddBookmark(bookmark);
			}
		}

		/// <summary>
		/// The clip type is always set. Clip geometry and border are only touched for CustomShape.
		/// </summary>
		private static void ApplyProps(this IMapClipOptions arcClipOptions, ICIMMapClipOptions cimClipOptions, IBinaryReferenceProvider binaryReferenceProvider = null)
		{
			arcClipOptions.ClipType = cimClipOptions.ClippingMode.ToArcClipType();

			if (cimClipOptions.ClippingMode != ClippingMode.CustomShape)
				return;

			// With no provider, or a URI the provider cannot resolve, the clip geometry is set to
			// null.
			CIMBinaryReference cimBinaryReference = binaryReferenceProvider?.GetByUri(cimClipOptions.CustomClippingShapeURI);
			IGeometry clipGeometry = cimBinaryReference == null ? null : cimBinaryReference.ToGeometry();
			arcClipOptions.ClipGeometry = clipGeometry;

			arcClipOptions.ClipBorder = new SymbolBorderClass() {LineSymbol = cimClipOptions.ClippingAreaBorderSymbol.ToSymbol() as ILineSymbol};
		}

		/// <summary>
		/// MapExtent maps to page clipping, and any unlisted value falls back to no clipping.
		/// </summary>
		private static esriMapClipType ToArcClipType(this ClippingMode cimClippingType)
		{
			switch (cimClippingType)
			{
				case ClippingMode.None:
					return esriMapClipType.esriMapClipNone;
				case ClippingMode.MapExtent:
					return esriMapClipType.esriMapClipPage;
				case ClippingMode.CustomShape:
					return esriMapClipType.esriMapClipShape;
				default:
					return esriMapClipType.esriMapClipNone;
			}

		}
	}
}
