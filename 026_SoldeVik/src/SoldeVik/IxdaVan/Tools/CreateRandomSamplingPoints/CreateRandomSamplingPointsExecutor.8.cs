/*
 * Draws random candidate points inside an envelope and keeps only those that pass the raster,
 * constraining-layer and distance checks, advancing a progress helper as points are accepted. Each
 * accepted point goes into the distance checker, so later candidates are tested against it, and
 * into the caller's list. Two iterator helpers walk a geodatabase row or feature cursor to its end
 * and release the COM cursor when iteration finishes or is abandoned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml.Linq;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geometry;
using Microsoft.Win32;
using System.Collections;

using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using GP = ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Editor;
using SoldeVik;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.Tools.CreateRandomSamplingPoints
{
  public sealed partial class CreateRandomSamplingPointsExecutor
  {
    public enum PointNumberUnits { MaxPerFeature, Percentage, Total };

    private partial class ConstrainingLayerValidation : SamplingBase
    {
      private int GenerateRandomPoints(List<SimplePoint> points, ESRI.ArcGIS.Geometry.IEnvelope ext, MinDistanceChecker checker, ESRI.ArcGIS.Geometry.IPoint pnt,
        long N, int n, TrackCancelHelper tch)
      {
        // Try to create the points randomly.
        double xmin, ymin, xmax, ymax;
        ext.QueryCoords(out xmin, out ymin, out xmax, out ymax);
        int lastCount = tch.Position;
        int range = 98 - lastCount;
        int count = 0;

        // N caps the number of attempts, including rejected draws, and n is the target count, so
        // the returned count is below n when the attempts run out first.
        while (N-- > 0 && count < n)
        {
          ThrowIfCancelled(tch);

          double x = global::IxdaVan.GridSampler.Lerp(Random.NextDouble(), xmin, xmax);
          double y = global::IxdaVan.GridSampler.Lerp(Random.NextDouble(), ymin, ymax);
          pnt.PutCoords(x, y);

          if (!RasterConstraintFilter.IsValidPoint(pnt) ||
            !LayerIndexSet.IsWithinConstrainingLayers(pnt) ||
            !checker.IsNearPoint(pnt))
            continue;

          // pnt is overwritten on the next pass, so the checker keeps a clone for its later
          // distance tests.
          checker.AddPoint(Localization2.GeometryUtils.Clone<ESRI.ArcGIS.Geometry.IPoint>(pnt));
          count++;
          points.Add(new SimplePoint(pnt.X, pnt.Y));
          // For example, with lastCount 10, range 88 and n 4, the first accepted point sets the
          // position to 10 + 2*44/4 = 32.
          tch.Position = lastCount + (count + 1) * (range / 2) / n;
        }

        return count;
      }
    }

    public static IEnumerable<IRow> EnumerateRows(ICursor cursor)
    {
      if (cursor == null)
        yield break;

      try
      {
        IRow row = cursor.NextRow();
        while (row != null)
        {
          yield return row;
          row = cursor.NextRow();
        }
      }
      finally
      {
        // This runs when the loop ends or when the caller disposes the enumerator early, for
        // example by breaking out of a foreach.
        Marshal.ReleaseComObject(cursor);
      }
    }

    public static IEnumerable<IFeature> EnumerateFeatures(IFeatureCursor cursor)
    {
      if (cursor == null)
        yield break;

      try
      {
        IFeature feature = cursor.NextFeature();
        while (feature != null)
        {
          yield return feature;
          feature = cursor.NextFeature();
        }
      }
      finally
      {
        Marshal.ReleaseComObject(cursor);
      }
    }
  }
}
