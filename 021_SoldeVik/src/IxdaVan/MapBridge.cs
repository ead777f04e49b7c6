using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
	/// <summary>
	/// A Soldevik Bridge for the ESRI Map Object
	/// </summary>
	internal sealed class MapBridge : IXtMapBridge
	{
		/// <summary>
		/// Map instance
		/// </summary>
		private IMap map;
		/// <summary>
		/// ActiveView of the map object
		/// </summary>
		private IActiveView activeView;
		/// <summary>
		/// ScreenDisplay of the map object
		/// </summary>
		private IScreenDisplay screenDisplay;

		/// <summary>
		/// Creates a new instance of <c>MapBridge</c>
		/// </summary>
		public MapBridge()
		{
			map = new MapClass();
			activeView = map as IActiveView;
			if (activeView != null)
				screenDisplay = activeView.ScreenDisplay;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MapBridge"/> class
		/// </summary>
		/// <param name="existingMap">An existing <c>IMap</c> object</param>
		public MapBridge(IMap existingMap)
		{
			if (existingMap == null)
				throw new ArgumentNullException(StringLookup.GetMessage("", 62615));
			map = existingMap;
			activeView = map as IActiveView;
			if (activeView != null)
				screenDisplay = activeView.ScreenDisplay;
		}

		/// <summary>
		/// Gets or sets the name of the object
		/// </summary>
		public string Name
		{
			get { return map.Name; }
			set { map.Name = value; }
		}

		/// <summary>
		/// Gets the description of the object
		/// </summary>
		public string Description
		{
			get { return map.Description; }
		}

		/// <summary>
		/// Gets the mapscale of the map
		/// </summary>
		public double MapScale
		{
			get { return map.MapScale; }
		}

		#region Implementation of IXtMapBridge

		/// <summary>
		/// Gets all layers in the map
		/// </summary>
		public IEnumerable<IXtLayerBridge> Layers
		{
			get
			{
				if (map != null)
				{
					for (int i = 0; i < map.LayerCount; i++)
						yield return XtAoFactory.Instance.CreateLayerBridge(map.get_Layer(i));
				}
			}
		}

		/// <summary>
		/// Gets all graphics layers in the map, including nested ones
		/// </summary>
		public IEnumerable<IXtLayerBridge> GraphicsLayers
		{
			get
			{
				if (map != null && map.BasicGraphicsLayer != null)
				{
					if (map.BasicGraphicsLayer is IGraphicsContainer && LayerUtils.GetElements((ESRI.ArcGIS.Carto.IGraphicsContainer)map.BasicGraphicsLayer).Any())
						yield return XtAoFactory.Instance.CreateLayerBridge(map.BasicGraphicsLayer as ILayer);

					ICompositeLayer compositeLayer = map.BasicGraphicsLayer as ICompositeLayer;

					if (compositeLayer != null)
					{
						for (int j = 0; j < compositeLayer.Count; j++)
						{
							IGraphicsContainer graphicsContainer = compositeLayer.get_Layer(j) as IGraphicsContainer;
							if (graphicsContainer != null && LayerUtils.GetElements(graphicsContainer).Any())
								yield return XtAoFactory.Instance.CreateLayerBridge(graphicsContainer as ILayer);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the original object
		/// </summary>
		public object OriginalObject
		{
			get { return map; }
		}

		/// <summary>
		/// Gets the StandaloneTable elements in the map
		/// </summary>
		public IEnumerable<IXtStandaloneTableBridge> StandaloneTables
		{
			get
			{
				IStandaloneTableCollection tables = map as IStandaloneTableCollection;
				if (tables != null)
				{
					int i = 0;
					while (i < tables.StandaloneTableCount)
					{
						yield return new StandaloneTableBridge(tables.get_StandaloneTable(i));
						int num = i + 1;
						i = num;
					}
				}
			}
		}

		/// <summary>
		/// Adds a layer to the map
		/// </summary>
		/// <param name="xtlayer"></param>
		public void AddLayer(IXtLayer xtlayer)
		{
			map.AddLayer((ILayer)xtlayer.OriginalObject);
		}

		/// <summary>
		/// Adds a table to the map
		/// </summary>
		/// <param name="xtTable"></param>
		public void AddTable(IXtTableBridge xtTable)
		{
			((ITableCollection)map).AddTable((ITable)xtTable.OriginalObject);
		}

		/// <summary>
		/// Adds a StandaloneTable to the map
		/// </summary>
		/// <param name="xtTable"></param>
		public void AddStandaloneTable(IXtStandaloneTableBridge xtTable)
		{
			((IStandaloneTableCollection)map).AddStandaloneTable((IStandaloneTable)xtTable.OriginalObject);
		}

		/// <summary>
		/// Removes a layer from the map
		/// </summary>
		/// <param name="xtlayer"></param>
		public void RemoveLayer(IXtLayer xtlayer)
		{
			map.DeleteLayer((ILayer)xtlayer.OriginalObject);
		}

		/// <summary>
		/// draws a geometry on the map
		/// </summary>
		/// <param name="geometryBridge">Geometry to draw</param>
		/// <param name="fillBridge">Fillcolor of the drawn geometry</param>
		/// <param name="outlineBridge">Outlinecolor of the drawn geometry</param>
		public void Draw(IXtGeometryBridge geometryBridge, IXtFillBridge fillBridge, IXtOutlineBridge outlineBridge)
		{
			if (screenDisplay == null)
				return;
			screenDisplay.StartDrawing(screenDisplay.hDC, -1);
			IFillSymbol fillSymbol = ((fillBridge == null) ? new SimpleFillSymbolClass()
			{
				Color = new RgbColorClass()
				{
					Transparency = 0
				}
			} : fillBridge.AoFillSymbol);
			ILineSymbol lineSymbol = ((outlineBridge == null) ? new SimpleLineSymbolClass() : outlineBridge.AoLineSymbol);
			fillSymbol.Outline = lineSymbol;
			screenDisplay.SetSymbol(fillSymbol as ISymbol);

			XtGeometryType xtGeometryType2 = geometryBridge.GeometryType;
			if (xtGeometryType2 == XtGeometryType.Envelope)
				screenDisplay.DrawRectangle(geometryBridge.Geometry as IEnvelope);
			screenDisplay.FinishDrawing();
		}

		/// <summary>
		/// Clears the graphics and refreshes the display
		/// </summary>
		public void ClearDrawings()
		{
			if (screenDisplay == null)
				return;
			screenDisplay.Invalidate((IEnvelope)null, true, -1);
			screenDisplay.UpdateWindow();
		}

		/// <summary>
		/// Zooms the map to a specific Geometry
		/// </summary>
		/// <param name="geometryBridge"></param>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		public void ZoomTo(IXtGeometryBridge geometryBridge, double dx = 1.0, double dy = 1.0)
		{
			if (activeView == null)
				return;
			XtGeometryType geometryType = geometryBridge.GeometryType;
			if (geometryType == XtGeometryType.Envelope)
			{
				ESRI.ArcGIS.Geometry.IEnvelope geom = geometryBridge.Geometry as ESRI.ArcGIS.Geometry.IEnvelope;
				if (geom != null)
				{
					geom = GeometryUtils.Clone<ESRI.ArcGIS.Geometry.IEnvelope>(geom);
					geom.Expand(dx, dy, true);
					ISpatialReferenceTolerance spatialReferenceTolerance = map.SpatialReference as ISpatialReferenceTolerance;
					if (spatialReferenceTolerance != null && spatialReferenceTolerance.XYToleranceValid == esriSRToleranceEnum.esriSRToleranceOK)
					{
						double xyTolerance = spatialReferenceTolerance.XYTolerance;
						if (geom.Width < xyTolerance)
							geom.Width = xyTolerance;
						if (geom.Height < xyTolerance)
							geom.Height = xyTolerance;
					}
					activeView.Extent = geom;
				}
			}

			activeView.Refresh();
		}

		/// <summary>
		/// Pans the map to a specific Geometry
		/// </summary>
		/// <param name="geometryBridge"></param>
		public void PanTo(IXtGeometryBridge geometryBridge)
		{
			if (activeView == null)
				return;
			XtGeometryType geometryType = geometryBridge.GeometryType;
			if (geometryType == XtGeometryType.Envelope)
			{
				ESRI.ArcGIS.Geometry.IEnvelope extent = geometryBridge.Geometry as ESRI.ArcGIS.Geometry.IEnvelope;
				if (extent != null)
				{
					extent = GeometryUtils.Clone<ESRI.ArcGIS.Geometry.IEnvelope>(extent);
					ISpatialReferenceTolerance spatialReferenceTolerance = map.SpatialReference as ISpatialReferenceTolerance;
					if (spatialReferenceTolerance != null && spatialReferenceTolerance.XYToleranceValid == esriSRToleranceEnum.esriSRToleranceOK)
					{
						double xyTolerance = spatialReferenceTolerance.XYTolerance;
						if (extent.Width < xyTolerance)
							extent.Width = xyTolerance;
						if (extent.Height < xyTolerance)
							extent.Height = xyTolerance;
					}
					activeView.PanTo(extent);
				}
			}

			activeView.Refresh();
		}

		/// <summary>
		/// Gets the full extent of this Map
		/// </summary>
		public XtEnvelope FullExtent
		{
			get
			{
				if (activeView == null)
					return null;
				return new XtEnvelope(new EsriGeometryBridge(activeView.FullExtent));
			}
		}

		/// <summary>
		/// Gets the current extent of this Map
		/// </summary>
		public XtEnvelope CurrentExtent
		{
			get
			{
				if (activeView == null)
					return null;
				return new XtEnvelope(new EsriGeometryBridge(activeView.Extent));
			}
		}

		/// <summary>
		/// Gets the extent of all graphics in the map
		/// </summary>
		public XtEnvelope GraphicsExtent
		{
			get
			{
				IGraphicsContainer graphicsContainer = map as IGraphicsContainer;
				if (graphicsContainer == null)
					return null;
				try
				{
					graphicsContainer.Reset();
					IGeometryCollection geometryCollection = new GeometryBagClass();
					IGeometry geometry = (IGeometry)geometryCollection;
					ESRI.ArcGIS.Carto.IElement element;
					while ((element = graphicsContainer.Next()) != null)
					{
						IGeometry geometry2 = element.Geometry;
						if (!geometry2.IsNullOrEmpty())
						{
							if (geometry.SpatialReference == null)
								geometry.SpatialReference = geometry2.SpatialReference;
							IGeometryCollection obj = geometryCollection;
							object after = Type.Missing;
							object before = Type.Missing;
							obj.AddGeometry(geometry2, ref before, ref after);
						}
					}

					return new XtEnvelope(new EsriGeometryBridge(((IGeometryBag)geometryCollection).Envelope));
				}
				catch
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gets the extent of all selected graphics in the map
		/// </summary>
		public XtEnvelope SelectedGraphicsExtent
		{
			get
			{
				IGraphicsContainerSelect graphicsContainerSelect = map as IGraphicsContainerSelect;
				if (graphicsContainerSelect != null && graphicsContainerSelect.ElementSelectionCount > 0)
				{
					IEnumElement enumElement = graphicsContainerSelect.SelectedElements;
					if (enumElement == null)
						return null;
					try
					{
						enumElement.Reset();
						IGeometryCollection geometryCollection = new GeometryBagClass();
						IGeometry geometry = (IGeometry)geometryCollection;
						ESRI.ArcGIS.Carto.IElement element;
						while ((element = enumElement.Next()) != null)
						{
							IGeometry geometry2 = element.Geometry;
							if (!geometry2.IsNullOrEmpty())
							{
								if (geometry.SpatialReference == null)
									geometry.SpatialReference = geometry2.SpatialReference;
								IGeometryCollection obj = geometryCollection;
								object after = Type.Missing;
								object before = Type.Missing;
								obj.AddGeometry(geometry2, ref before, ref after);
							}
						}

						return new XtEnvelope(new EsriGeometryBridge(((IGeometryBag)geometryCollection).Envelope));
					}
					catch
					{
						return null;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the mapspatial reference
		/// </summary>
		public IXtSpatialReferenceBridge SpatialReference
		{
			get { return new SpatialReferenceBridge(map.SpatialReference); }
		}

		/// <summary>
		/// Gets the mapunits 
		/// </summary>
		public SoldeVik.Utils.AL.Units MapUnits
		{
			get { return SoldeVik.Utils.AL.UnitConverter.ConvertToUnits(map.MapUnits); }
		}

		/// <summary>
		/// Gets the distanceunits of the map
		/// </summary>
		public SoldeVik.Utils.AL.Units DistanceUnits
		{
			get { return SoldeVik.Utils.AL.UnitConverter.ConvertToUnits(map.DistanceUnits); }
		}

		/// <summary>
		/// Determines whether the map contains any graphics
		/// </summary>
		public bool HasGraphics
		{
			get
			{
				IGraphicsContainer graphicsContainer = map as IGraphicsContainer;
				if (graphicsContainer == null)
					return false;
				graphicsContainer.Reset();
				bool result = graphicsContainer.Next() != null;
				graphicsContainer.Reset();
				return result;
			}
		}

		/// <summary>
		/// Determines whether the map contains any selected graphics
		/// </summary>
		public bool HasSelectedGraphics
		{
			get
			{
				bool hasGraphics = HasGraphics;
				if (!hasGraphics)
					return false;
				IGraphicsContainerSelect graphicsContainerSelect = map as IGraphicsContainerSelect;
				if (graphicsContainerSelect == null)
					return false;
				return graphicsContainerSelect.ElementSelectionCount > 0;
			}
		}

		/// <summary>
		/// gets all spatial references of the layers in the map
		/// </summary>
		public IEnumerable<IXtSpatialReferenceBridge> LayerSpatialReferences
		{
			get
			{
				UID uID = null;
				if (map != null)
				{
					if (map.LayerCount > 0)
					{
						uID = new UIDClass();
						Guid gUID = typeof(IGeoDataset).GUID;
						uID.Value = gUID.ToString(StringLookup.GetMessage("", 59835));
					}

					return (from geoDataset in map.get_Layers(uID, true).AsEnumerable().OfType<IGeoDataset>()
							select geoDataset.SpatialReference into sr
							where sr != null
							select sr).Distinct(new SpatialReferenceComparer()).Select((ISpatialReference sr) => new SpatialReferenceBridge(sr));
				}

				return Enumerable.Empty<IXtSpatialReferenceBridge>();
			}
		}

		#endregion

		/// <summary>
		/// A custom comparer class for spatialreferences
		/// </summary>
		private class SpatialReferenceComparer : IEqualityComparer<ISpatialReference>
		{
			public bool Equals(ISpatialReference x, ISpatialReference y)
			{
				IClone xClone = x as IClone;
				IClone yClone = y as IClone;
				return xClone.IsEqual(yClone);
			}

			public int GetHashCode(ISpatialReference obj)
			{
				return obj.FactoryCode;
			}
		}
	}
}
