using System;
using System.Linq;
using ESRI.ArcGIS.Geodatabase; 
using ESRI.ArcGIS.Geometry;
using System.Xml.Serialization;
using System.Xml.XPath;
using SoldeVik.Common.Converters;
using GeometryUtils = Localization2.GeometryUtils;
using UnitConverter = Localization2.UnitConverter;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common;

namespace SoldeVik.IxdaVan.Tools.CreateRandomSamplingPoints
{
	#region Class: CreateRandomSamplingPointsExecutor
    public sealed partial class CreateRandomSamplingPointsExecutor
    {
    	// BEGIN CLASS: CreateRandomSamplingPointsExecutor.LayerIndexSet
        private partial class LayerIndexSet
        {
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.LayerIndexSet.BuildIndexes_1
        	public void BuildIndexes(IEnvelope areaOfInterest) 
        	{
        		if (layerSamplers == null) {
        			return;
        		}
        		
        		for (int i = 0; i < layerSamplers.Length; ++i) {
        			IEnvelope tempAreaOfInterest = null;
        			if (!GeometryUtils.IsNullOrEmpty(areaOfInterest)) {
        				tempAreaOfInterest = GeometryUtils.CloneAndProject(areaOfInterest, spatialReferences[i]);
        			}
        			
        			SamplingLayer featureIndex = layerSamplers[i];
        			IFeatureClass featureClass = featureIndex.FeatureClass;
        			
        			IFeatureIndex2 featureIndexPartial = new FeatureIndexClass();
        			{
						featureIndexPartial.FeatureClass = featureClass;
						featureIndexPartial.FeatureCursor = featureIndex.SearchFeatures(null);
						featureIndexPartial.set_OutputSpatialReference(featureClass.ShapeFieldName, featureIndex.SpatialReference);
						featureIndexPartial.Index(null, tempAreaOfInterest);
        			}
        			
        			indexQueries[i] = (IIndexQuery2) featureIndexPartial;
        		}
        	}
        	// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.LayerIndexSet.BuildIndexes_1
        	
        	// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.LayerIndexSet.IsWithinConstrainingLayers_1
        	public bool IsWithinConstrainingLayers(IPoint point) { 
        		if (indexQueries == null) {
        			return true;
        		}
        		
        		for (int i = 0; i < indexQueries.Length; ++i) {
        			IIndexQuery2 indexQuery = indexQueries[i];
        			object aids;
        			indexQuery.IntersectedFeatures(GeometryUtils.CloneAndProject(point, spatialReferences[i]), out aids);	
        			if (aids != null && ((System.Array) aids).Length != 0) {
        				return false;
        			}
        		}
        		
        		return true;
        	}
        	// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.LayerIndexSet.IsWithinConstrainingLayers_1
        	
        	// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.LayerIndexSet.ComputeAllowedArea_1
        	public double ComputeAllowedArea(IGeometry geometry) {
        		if (indexQueries == null) {
        			return ((IArea) geometry).Area;
        		}
        		
        		ISpatialReference spatialReference = geometry.SpatialReference;

        		for (int i = 0; i < indexQueries.Length; ++i) {
        			
        			// 1. Get all of the geometries that intersect the geometry.
        			object aids;
					indexQueries[i].IntersectedFeatures(GeometryUtils.CloneAndProject(geometry, spatialReferences[i]), out aids);
					
					if (aids == null) {
						continue;
					}
					
					if (((System.Array) aids).Length == 0) {
						continue;
					}
        			
					System.Array aidsArray = (System.Array) aids;

        			// 2. Create an initial feature to diff all of the other geometries against.
					IGeometry initialAreaOfIntersection = (IGeometry) ((IClone) geometry).Clone();
					ITopologicalOperator2 topologicalOperator = (ITopologicalOperator2) initialAreaOfIntersection;

					for (int j = 0; j < aidsArray.Length; ++j) {
						// 3. For each intersecting feature, diff its geometry from the initial area.
						IGeometry feature = layerSamplers[i].FeatureClass.GetFeature((int) aidsArray.GetValue(j)).ShapeCopy;
					    feature.Project(spatialReference);
						initialAreaOfIntersection = topologicalOperator.Difference(feature);
						topologicalOperator = (ITopologicalOperator2) initialAreaOfIntersection;
					}
					
					// 4. Calculate the area and say that's the actual area, since the
					// constraining features have been removed from it.
					return ((IArea) initialAreaOfIntersection).Area;
        		}
        		
        		// No constraint. Just return the area of the geometry.
        		return ((IArea) geometry).Area;
        	}
        	// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.LayerIndexSet.ComputeAllowedArea_1
        }
        // END CLASS: CreateRandomSamplingPointsExecutor.LayerIndexSet
        
		// BEGIN CLASS: CreateRandomSamplingPointsExecutor.MinDistanceChecker
        private class MinDistanceChecker
        {
        	// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.distanceUnits
        	private esriUnits distanceUnits;
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.distanceUnits
			
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.spatialReference
			private ISpatialReference spatialReference;
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.spatialReference
					
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.pointCollection
            private IPointCollection5 pointCollection;
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.pointCollection
			
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.spatialIndex
			private ISpatialIndex spatialIndex;
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.spatialIndex
			
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.proximityOperator
			private IProximityOperator proximityOperator;
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.proximityOperator
			
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.cellCount
			private int cellCount;
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.cellCount
			
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.cellSize
			private double cellSize;
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.cellSize
						
        	// BEGIN CLASS CONSTRUCTOR: CreateRandomSamplingPointsExecutor.MinDistanceChecker.1
        	public MinDistanceChecker(esriUnits esriUnits, ISpatialReference outputSpatialReference) {
        		distanceUnits = esriUnits;
        		spatialReference = outputSpatialReference;
        	}
        	// END CLASS CONSTRUCTOR: CreateRandomSamplingPointsExecutor.MinDistanceChecker.1
        	
        	// BEGIN PROPERTY: CreateRandomSamplingPointsExecutor.MinDistanceChecker.CellCount
            public int CellCount {
                get { return cellCount; }
                private set { cellCount = value; }
            }
			// END PROPERTY: CreateRandomSamplingPointsExecutor.MinDistanceChecker.CellCount

			// BEGIN PROPERTY: CreateRandomSamplingPointsExecutor.MinDistanceChecker.CellSize
			public double CellSize { 
                get { return cellSize; }
                private set { cellSize = value; }
            }
            // END PROPERTY: CreateRandomSamplingPointsExecutor.MinDistanceChecker.CellSize
				            
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.BuildGrid_1
			public void BuildGrid(IEnvelope envelope, double distance) {
				double d = distance;
				double zeroOrNegativeZoneSize = 0;
    			if (d > zeroOrNegativeZoneSize) {
    				double distance2 = UnitConverter.ConvertUnits(distance, distanceUnits, spatialReference);
    				CellSize = distance2;
    			}
    			
    			if (GeometryUtils.IsNullOrEmpty(envelope)) {
					CellCount = 0;
					pointCollection = null;
					spatialIndex = null;
					proximityOperator = null;
    				return;
    			}
    			
    			envelope.Project(spatialReference);
    			    			
    			if (distance > zeroOrNegativeZoneSize) {
    				int quadsOnX = (int) (Math.Floor(envelope.Width / CellSize) + 1);
    				int quadsOnY = (int) (Math.Floor(envelope.Height / CellSize) + 1);
    				CellCount = quadsOnX * quadsOnY;
    				    				
    				pointCollection = new MultipointClass() { SpatialReference = spatialReference };
    				
    				spatialIndex = (ISpatialIndex) pointCollection;
    				spatialIndex.AllowIndexing = true;
    				
    				proximityOperator = (IProximityOperator) pointCollection;
    			}				
			}
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.BuildGrid_1
			
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.IsNearPoint_1
			public bool IsNearPoint(IPoint point) {
				IPointCollection5 tempCopy = pointCollection;
				    			 if (tempCopy != null) {
				     				// If there are points already placed, then a point is rejected
				     				// when it would be closer to an existing point than the minimum distance.
				     				if (pointCollection.PointCount != 0) {
				     					if (proximityOperator.ReturnDistance(point) < CellSize) {
				     						return false;
				     					}
				     				}
				    			}
				    			
				    			return true;
				
			}
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.IsNearPoint_1
			
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.AddPoint_1
			public void AddPoint(IPoint point) {
				IPointCollection5 tempCopy = pointCollection;
				if (tempCopy != null) {
			    	pointCollection.AddPoint(point, Type.Missing, Type.Missing);
			    	spatialIndex.Invalidate();
				}	
			}
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.MinDistanceChecker.AddPoint_1
        }
        // END CLASS: CreateRandomSamplingPointsExecutor.MinDistanceChecker
        
        // BEGIN CLASS: CreateRandomSamplingPointsExecutor.SamplingBase
        private abstract partial class SamplingBase
        {
        	// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.random
			private Random random;
        	// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.random
        	
        	// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.rasterConstraint
			private RasterConstraint rasterConstraint;
        	// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.rasterConstraint
        	
        	// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.layerIndexes
			private LayerIndexSet layerIndexes;
        	// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.layerIndexes
        	
        	// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.executor
			private CreateRandomSamplingPointsExecutor executor;
        	// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.executor
        	
        	// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.Generate
			protected abstract void Generate(FeatureWriter featureWriter, TrackCancelHelper trackCancelHelper);
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.Generate
			
			// BEGIN CLASS CONSTRUCTOR: CreateRandomSamplingPointsExecutor.SamplingBase.1
			protected SamplingBase(CreateRandomSamplingPointsExecutor executor) {
				this.executor = executor;
			}
			// END CLASS CONSTRUCTOR: CreateRandomSamplingPointsExecutor.SamplingBase.1
			
			// BEGIN PROPERTY: CreateRandomSamplingPointsExecutor.SamplingBase.Executor_1
			protected CreateRandomSamplingPointsExecutor Executor {
				get { return executor; }
				private set { executor = value; }
			}
			// END PROPERTY: CreateRandomSamplingPointsExecutor.SamplingBase.Executor_1
			
			// BEGIN PROPERTY: CreateRandomSamplingPointsExecutor.SamplingBase.Random
			protected Random Random {
				get {
					if (random == null) {
						random = new Random(Environment.TickCount);
					}
					return random;
				}
			}
			// END PROPERTY: CreateRandomSamplingPointsExecutor.SamplingBase.Random
			
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.PickRandomIndex_1
			protected int PickRandomIndex(int[] intArray) {
				int currentRow = System.Array.FindIndex(intArray, delegate(int t) { return t == 0; });
				
				if (currentRow < 0) {
					return currentRow;
				}
				
				while (true) {
				 	int randomRow = Random.Next(currentRow, intArray.Length);
				 	if (intArray[randomRow] != 0) {
				 		continue;
				 	}
				 	
				 	return randomRow;
				}
			}
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.PickRandomIndex_1
			
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.PlaceRandomPoint_1
			protected void PlaceRandomPoint(IRelationalOperator relationalOperator, global::IxdaVan.SampleContext sampleContext, IPoint pointCopyForResult) {
				IEnvelope envelopeOfGeometryToCutPointsFrom = sampleContext.Extent;
    			
    			double minX, minY, maxX, maxY;
    			envelopeOfGeometryToCutPointsFrom.QueryCoords(out minX, out minY, out maxX, out maxY);
    			
    			double randomizationLevel = executor.RandomizationLevel;
    			double zeroRandomizationLevel = 0;
    			if (randomizationLevel == zeroRandomizationLevel) {
    				// Without randomization the point goes to the center of the extent.
    				pointCopyForResult.PutCoords((minX + maxX) / 2, (minY + maxY) / 2);
    				return;
    			}
    			
				global::IxdaVan.ContourSortMode val = sampleContext.State;
				if (val == global::IxdaVan.ContourSortMode.Within) {
					// Any point of the extent is acceptable, so no containment test is needed.
					double xCoord = global::IxdaVan.GridSampler.Lerp(Random.NextDouble(), minX, maxX);
					double yCoord = global::IxdaVan.GridSampler.Lerp(Random.NextDouble(), minY, maxY);
					pointCopyForResult.PutCoords(xCoord, yCoord);
					return;
				}
				
				if (val != global::IxdaVan.ContourSortMode.Partial) {
					return;
				}
    			
    			double randomX, randomY;
    			do {
    				randomX = global::IxdaVan.GridSampler.Lerp(Random.NextDouble(), minX, maxX);
    				randomY = global::IxdaVan.GridSampler.Lerp(Random.NextDouble(), minY, maxY);
    				
    				pointCopyForResult.PutCoords(randomX, randomY);
    			} while (relationalOperator.Disjoint(pointCopyForResult));
			}
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.PlaceRandomPoint_1
			
			// BEGIN PROPERTY: CreateRandomSamplingPointsExecutor.SamplingBase.RasterConstraintFilter
			protected RasterConstraint RasterConstraintFilter {
				get {
					if (rasterConstraint == null) {
						rasterConstraint = new RasterConstraint(executor.ConstrainingExtentLayer as IRasterLayer, executor.SkipNoDataCells);
					}
					return rasterConstraint; 
				}
			}
			// END PROPERTY: CreateRandomSamplingPointsExecutor.SamplingBase.RasterConstraintFilter
			
			// BEGIN PROPERTY: CreateRandomSamplingPointsExecutor.SamplingBase.LayerIndexSet_1
			protected LayerIndexSet LayerIndexSet {
				get { return layerIndexes ?? (layerIndexes = new LayerIndexSet(executor.ConstrainingLayers, executor.UseConstrainingLayersSelection)); }
			}
			// END PROPERTY: CreateRandomSamplingPointsExecutor.SamplingBase.LayerIndexSet_1
			
			// BEGIN CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.Validate
			public virtual void Validate () {
				// Validate the parameters.
				object outputStorage = executor.OutputStorage;
				
				// 1. Validate the output storage area.
				if (outputStorage == null) {
					throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 63314));
				}
				
				IFeatureDataset storageAsFeatureDataset = executor.OutputStorage as IFeatureDataset;
				if (storageAsFeatureDataset == null) {
					IWorkspace workspace = executor.OutputStorage as IWorkspace;
					if (workspace == null) {
						throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 63314), global::IxdaVan.StringLookup.Decrypt("", 61530));
					}
				}
				
				if (executor.OutputFeatureClassName == null) {
					throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 60296));
				}
				if (executor.OutputFeatureClassName.Trim().Length == 0) {
					throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 60296));
				}
				if (!Enum.IsDefined(typeof(PointNumberUnits), executor.PointNumberUnit)) {
					throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 58547), global::IxdaVan.StringLookup.Decrypt("", 62939));
				}
				
				// 2. Validate the output spatial reference and the distance units.
				if (GetOutputSpatialReference() == null) {
					throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 58231));
				}
				
   				if (!Enum.IsDefined(typeof(esriUnits), executor.MinAllowedDistanceUnits) || executor.MinAllowedDistanceUnits == esriUnits.esriUnitsLast) {
        			throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 58443), global::IxdaVan.StringLookup.Decrypt("", 58736));
        		}
			}
			// END CLASS MEMBER: CreateRandomSamplingPointsExecutor.SamplingBase.Validate
        }
        // END CLASS: CreateRandomSamplingPointsExecutor.SamplingBase
    }
	#endregion
}
