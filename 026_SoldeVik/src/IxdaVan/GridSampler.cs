/*
 * Divides a geometry's envelope into a grid of rectangular cells, shrinks each cell toward its
 * center by a buffer percentage, and tags each cell by how it relates to the geometry. Cells
 * disjoint from the geometry are dropped. GetGridCells sizes the grid from a requested point
 * count. SplitIntoCells uses a fixed cell side and then gives each kept cell a sample point
 * through AssignSamplePoint. All random points come from one shared generator.
 */
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;

namespace IxdaVan
{
    internal static class GridSampler {
   /// <summary>
   /// Seeded from the tick count, so separate runs usually differ. Being static, it is shared by
   /// every call in the process.
   /// </summary>
   private static readonly Random RandomGenerator = new Random(Environment.TickCount);

   public static List<SampleContext> GetGridCells(IGeometry inSelectLayerGeometry, int numberPoints, double bufferDist) {
    double cellSize, cellWidth, pointWidth;
    ISpatialReference pSR;
    double xMin, yMin, xMax, yMax;
    double xCurrent, yCurrent, xMaxOriginal, yMaxOriginal;
    double xCenter, yCenter;
    IEnvelope cell;
    ContourSortMode state;
    List<SampleContext> arrCSEG = new List<SampleContext>(numberPoints);
    IEnvelope inEnvelope = inSelectLayerGeometry.Envelope;
    var relOp = inSelectLayerGeometry as IRelationalOperator;
    // Rounds the square root of the point count up to get cells per side; for example 10 points
    // gives floor(3.16)=3, and 9 < 10 raises it to 4, a 4x4 grid of 16 candidate cells.
    double cellCount = Math.Floor(Math.Sqrt(numberPoints));
    if (cellCount * cellCount < numberPoints) {
     cellCount++;
    }
    // A single cell is the whole envelope, marked IntersectsBoundary without any relational test.
    if (cellCount == 1) {
     SampleContext element = new SampleContext() {
      Extent = inEnvelope,
      State = ContourSortMode.IntersectsBoundary
     };
     arrCSEG.Add(element);
     return arrCSEG;
    }
    // The buffer percentage is the share of each cell kept around its center: bufferDist 20 gives
    // 0.8, so each edge moves 80% of the way inward and 20% of the width remains; bufferDist 0
    // collapses the cell to its center point.
    var bufferPerc = 1 - bufferDist / 100;
    cellWidth = inEnvelope.Width / cellCount;
    cellSize = inEnvelope.Height / cellCount;
    pSR = inEnvelope.SpatialReference;
    // The XY tolerance stops both loops once the remaining span is within tolerance, so
    // accumulated floating-point steps do not add a sliver row or column.
    pointWidth = ((ISpatialReferenceTolerance)pSR).XYTolerance;
    // get the x of the lower left corner
    xCurrent = inEnvelope.XMin;
    xMaxOriginal = inEnvelope.XMax;
    // set loop 
    while (xCurrent < xMaxOriginal && Math.Abs(xMaxOriginal - xCurrent) > pointWidth) {
     for (yCurrent = inEnvelope.YMin, yMaxOriginal = inEnvelope.YMax;
      yCurrent < yMaxOriginal && Math.Abs(yMaxOriginal - yCurrent) > pointWidth;
      yCurrent += cellSize) {
      xMin = xCurrent;
      yMin = yCurrent;
      xMax = xCurrent + cellWidth;
      yMax = yCurrent + cellSize;
      xCenter = (xMin + xMax) / 2;
      yCenter = (yMin + yMax) / 2;
      // Each edge is pulled toward the center by bufferPerc of its half-width, keeping the cell
      // centered on its unbuffered position.
      xMin += (xCenter - xMin) * bufferPerc;
      xMax -= (xMax - xCenter) * bufferPerc;
      yMin += (yCenter - yMin) * bufferPerc;
      yMax -= (yMax - yCenter) * bufferPerc;
      cell = new EnvelopeClass() {
       XMin = xMin,
       YMin = yMin,
       XMax = xMax,
       YMax = yMax,
       SpatialReference = pSR
      };
      state = ContourSortMode.IntersectsBoundary;
      // Disjoint cells are skipped. Contained cells become Inside and overlapping ones stay
      // IntersectsBoundary. Cells that are neither contained nor overlapping are skipped by the
      // continue.
      if (!relOp.Disjoint(cell as IGeometry)) {
       if (relOp.Contains(cell as IGeometry)) {
        state = ContourSortMode.Inside;
       } else if (!relOp.Overlaps(cell as IGeometry)) {
        continue;
       }
       SampleContext element = new SampleContext {
        Extent = cell,
        State = state
       };
       arrCSEG.Add(element);
      }
     }
     // Columns advance only after every row of the current column is done.
     xCurrent += cellWidth;
    }
    return arrCSEG;
   }

   /// <summary>
   /// Uses radiusDistance as both width and height of every cell; numberPoints only sets the list's
   /// initial capacity.
   /// </summary>
   public static List<SampleContext> SplitIntoCells(IGeometry selectGeometry, double radiusDistance, int numberPoints, double bufferDist)
   {
    double pointWidth;
    ISpatialReference pSR;
    double xMin, yMin, xMax, yMax;
    double xCurrent, yCurrent, xMaxOriginal, yMaxOriginal;
    double xCenter, yCenter;
    IEnvelope cell;
    ContourSortMode state;
    List<SampleContext> arrCSEG = new List<SampleContext>(numberPoints);
    var envelope = selectGeometry.Envelope;
    pSR = envelope.SpatialReference;
    pointWidth = ((ISpatialReferenceTolerance)pSR).XYTolerance;
    var relOp = selectGeometry as IRelationalOperator;
    var bufferPerc = 1 - bufferDist / 100;
    // get the x of the lower left corner
    xCurrent = envelope.XMin;
    xMaxOriginal = envelope.XMax;
    // set loop 
    while (xCurrent < xMaxOriginal && Math.Abs(xMaxOriginal - xCurrent) > pointWidth) {
     for (yCurrent = envelope.YMin, yMaxOriginal = envelope.YMax;
      yCurrent < yMaxOriginal && Math.Abs(yMaxOriginal - yCurrent) > pointWidth;
      yCurrent += radiusDistance) {
      xMin = xCurrent;
      yMin = yCurrent;
      xMax = xCurrent + radiusDistance;
      yMax = yCurrent + radiusDistance;
      xCenter = (xMin + xMax) / 2;
      yCenter = (yMin + yMax) / 2;
      xMin += (xCenter - xMin) * bufferPerc;
      xMax -= (xMax - xCenter) * bufferPerc;
      yMin += (yCenter - yMin) * bufferPerc;
      yMax -= (yMax - yCenter) * bufferPerc;
      cell = new EnvelopeClass() {
       XMin = xMin,
       YMin = yMin,
       XMax = xMax,
       YMax = yMax,
       SpatialReference = pSR
      };
      state = ContourSortMode.IntersectsBoundary;
      if (!relOp.Disjoint(cell as IGeometry)) {
       if (relOp.Contains(cell as IGeometry)) {
        state = ContourSortMode.Inside;
       } else if (!relOp.Overlaps(cell as IGeometry)) {
        continue;
       }
       SampleContext element = new SampleContext {
        Extent = cell,
        State = state
       };
       arrCSEG.Add(element);
      }
     }
     xCurrent += radiusDistance;
    }
    // bufferDist is passed as AssignSamplePoint's radiusDistance, so a zero buffer yields cell
    // centers.
    foreach (SampleContext element in arrCSEG) {
     AssignSamplePoint(element, selectGeometry, bufferDist);
    }
    return arrCSEG;
   }
        
      
   /// <summary>
   /// Writes the chosen point into the context in place; the zero case returns before any random
   /// draw.
   /// </summary>
   private static void AssignSamplePoint(SampleContext Searchingpoint, IGeometry selectGeometry, double radiusDistance) {
    double xMin, yMin, xMax, yMax;
    ISpatialReference pSR;
    var pEnvelope = Searchingpoint.Extent;
    var relOp = selectGeometry as IRelationalOperator;
    pEnvelope.QueryCoords(out xMin, out yMin, out xMax, out yMax);
    pSR = pEnvelope.SpatialReference;
    if (radiusDistance == 0) {
     Searchingpoint.Point = new PointClass {
      X = (xMin + xMax) / 2, Y = (yMin + yMax) / 2, SpatialReference = pSR
     };
     return;
    }
    if (Searchingpoint.State == ContourSortMode.Inside) {
     double x = Lerp(RandomGenerator.NextDouble(), xMin, xMax);
     double y = Lerp(RandomGenerator.NextDouble(), yMin, yMax);
     Searchingpoint.Point = new PointClass {
      X = x, Y = y, SpatialReference = pSR
     };
    } else if (Searchingpoint.State == ContourSortMode.IntersectsBoundary) {
     // Boundary cells overlap the geometry, so redrawing until the point is not disjoint
     // eventually lands on it.
     Searchingpoint.Point = new PointClass { SpatialReference = pSR };
     do {
      double xOrig = Lerp(RandomGenerator.NextDouble(), xMin, xMax);
      double yOrig = Lerp(RandomGenerator.NextDouble(), yMin, yMax);
      Searchingpoint.Point.PutCoords(xOrig, yOrig);
     }
            while (relOp.Disjoint(Searchingpoint.Point));
    }
   }


   /// <summary>
   /// Maps a value in [0,1) onto [minVal,maxVal); for example 0.25 between 10 and 30 gives 15.
   /// </summary>
   internal static double Lerp(double randNumb, double minVal, double maxVal) {
    return randNumb * (maxVal - minVal) + minVal;
   }
  }

}
