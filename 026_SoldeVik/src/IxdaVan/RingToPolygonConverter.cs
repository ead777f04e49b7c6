/*
 * Turns every geometry in the source into its own single-part polygon, one per read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
  sealed class RingToPolygonConverter : GeometryReaderBase
  {
    int index;
    IList<IGeometry> geometries;
    protected override void OnSourceAssigned()
    {
      index = 0;
      // Reads the whole source into a list once and restarts at the first item, so each newly
      // assigned source is read from the beginning.
      geometries = SoldeVik.Utils.AL.GeometryUtils.AsEnumerable(Source)
        .ToList();
    }
    protected override IGeometry ReadNextCore()
    {
      // Returns null once every geometry has been read, which marks the end for callers.
      if (index < 0 || index >= geometries.Count)
      {
        return null;
      }

      var 
        geometry = geometries[index];
      {
        IRing2 
          ring;
        if ((ring = geometry as IRing2) != null)
        {
          // Interior rings are reversed in place before they are wrapped, so the source ring
          // itself is changed.
          if (!ring.IsExterior)
          {
            ring.ReverseOrientation();
          }
        }
      }

      var 
        polygon = new PolygonClass();
      var 
        collection = polygon;
      var 
        part = geometry;
      var 
        before = Type.Missing;
      var 
        after = Type.Missing;

      collection.AddGeometry(part, ref before, ref after);
      // Tells the polygon its parts changed after AddGeometry.
      polygon.GeometriesChanged();
      index ++;
      return polygon;
    }
  }
}
