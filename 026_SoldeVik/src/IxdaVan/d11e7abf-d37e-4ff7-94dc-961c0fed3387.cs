/*
 * Merges the polylines of one group into a single line geometry. PolylineUnionBase reads the
 * polylines held by its TypedGeometryBuffer base and unions them into one polyline with
 * CreateGeometry. It then passes that polyline to PolylinePathOrderer.OrderPaths, whose output
 * becomes the source geometries. CreateGeometry starts from an empty geometry of the requested
 * type. It either builds a topological union of the inputs or, for types without a topological
 * operator, appends their parts one by one. PolygonUnionOperator is the sealed subclass that
 * reports a polygon type and is used by the grouped aggregating writer when the polygon algorithm
 * is not Default.
 */
namespace IxdaVan
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using ESRI.ArcGIS.Geometry;
  using SoldeVik.Utils;
  
  #region Internal Class: PolylineUnionBase
  /// <summary>
  /// Subclasses supply GeometryType; the union logic here reads only the buffered Geometries.
  /// </summary>
  internal abstract class PolylineUnionBase : TypedGeometryBuffer<IPolyline>
  {
    protected override IEnumerable<IGeometry> GetSourceGeometries()
    {
      IPolyline firstPolyline = Geometries.FirstOrDefault();
      // The spatial reference comes from the first buffered polyline alone, so every buffered line
      // is taken to share it; with an empty buffer a null reference is passed on.
      ISpatialReference spatialReference = firstPolyline != null ? firstPolyline.SpatialReference : null;
      // The union is requested as a polyline here, and the as-cast gives OrderPaths null if
      // CreateGeometry returns something other than a polyline.
      return PolylinePathOrderer.OrderPaths(CreateGeometry(esriGeometryType.esriGeometryPolyline, Geometries, spatialReference) as IPolyline);
    }
    
    private static IPolyline CombinePaths(IEnumerable<IPolyline> polylines, ISpatialReference spatialReference)
    {
      IPolyline result = (IPolyline)SoldeVik.Utils.AL.GeometryUtils.CreateEmptyGeometry(esriGeometryType.esriGeometryPolyline, spatialReference);
      IGeometryCollection collection = result as IGeometryCollection;
      foreach (var polyline in polylines)
      {
        IGeometryCollection parts = polyline as IGeometryCollection;
        if (parts == null)
        {
          object before = Type.Missing;
          object after = Type.Missing;
          collection.AddGeometry(polyline, ref before, ref after);
          continue;
        }
        for (int index = 0; index < parts.GeometryCount; index++)
        {
          IGeometry part = parts.Geometry[index];
          object before = Type.Missing;
          object after = Type.Missing;
          collection.AddGeometry(part, ref before, ref after);
        }
      }
      return result;
    }
    
    /// <summary>
    /// Builds one geometry of geometryType from all the polylines, in the given spatial reference.
    /// </summary>
    private static IGeometry CreateGeometry(esriGeometryType geometryType, IEnumerable<IPolyline> polylines, ISpatialReference spatialReference)
    {
      // A point cannot hold several inputs, so it is widened to a multipoint, which is a geometry
      // collection.
      if (geometryType == esriGeometryType.esriGeometryPoint)
      {
        geometryType = esriGeometryType.esriGeometryMultipoint;
      }
      IGeometry result = SoldeVik.Utils.AL.GeometryUtils.CreateEmptyGeometry(geometryType, spatialReference);
      IGeometryCollection collection = result as IGeometryCollection;
      // A type whose empty instance is not an IGeometryCollection cannot receive parts, so it is
      // rejected before any input is read.
      if (collection == null)
      {
        throw new ArgumentException("type", "should be esriGeometryPolyline or esriGeometryPolygon");
      }
      // A geometry that supports topological operations is filled by a union, which merges
      // overlapping and touching inputs; any other collection gets the input parts appended
      // unchanged.
      ITopologicalOperator topologicalOperator = collection as ITopologicalOperator;
      if (topologicalOperator != null)
      {
        // The bag takes the result's spatial reference so the union is computed in one coordinate
        // system.
        IGeometryCollection bag = new GeometryBagClass
        {SpatialReference = spatialReference};
        foreach (var polyline in polylines)
        {
          // Each input is simplified before the union, because ConstructUnion expects
          // topologically simple geometries.
          SoldeVik.Utils.AL.GeometryUtils.Simplify<IPolyline>(polyline);
          object before = Type.Missing;
          object after = Type.Missing;
          bag.AddGeometry(polyline, ref before, ref after);
        }
        // ConstructUnion replaces the contents of the empty result with the union of every
        // geometry in the bag.
        topologicalOperator.ConstructUnion(bag as IEnumGeometry);
      }
      else
      {
        // Each polyline's parts are appended in input order, and an input that is not a collection
        // is appended whole; leaving before and after as Type.Missing adds each item at the end.
        foreach (var polyline in polylines)
        {
          IGeometryCollection parts = polyline as IGeometryCollection;
          if (parts == null)
          {
            object before = Type.Missing;
            object after = Type.Missing;
            collection.AddGeometry(polyline, ref before, ref after);
            continue;
          }
          for (int index = 0; index < parts.GeometryCount; index++)
          {
            IGeometry part = parts.Geometry[index];
            object before = Type.Missing;
            object after = Type.Missing;
            collection.AddGeometry(part, ref before, ref after);
          }
        }
      }
      return result;
    }
    
    private static IGeometryCollection CreateGeometryCollection(esriGeometryType geometryType, IEnumerable<IGeometry> geometries, ISpatialReference spatialReference)
    {
      if (geometryType == esriGeometryType.esriGeometryPoint)
      {
        geometryType = esriGeometryType.esriGeometryMultipoint;
      }
      IGeometryCollection collection = SoldeVik.Utils.AL.GeometryUtils.CreateEmptyGeometry(geometryType, spatialReference) as IGeometryCollection;
      if (collection == null)
      {
        throw new ArgumentException("type", "should be esriGeometryPolyline or esriGeometryPolygon");
      }
      ITopologicalOperator topologicalOperator = collection as ITopologicalOperator;
      if (topologicalOperator != null)
      {
        IGeometryCollection bag = new GeometryBagClass
        {SpatialReference = spatialReference};
        foreach (var geometry in geometries)
        {
          SoldeVik.Utils.AL.GeometryUtils.Simplify<IGeometry>(geometry);
          object before = Type.Missing;
          object after = Type.Missing;
          bag.AddGeometry(geometry, ref before, ref after);
        }
        topologicalOperator.ConstructUnion(bag as IEnumGeometry);
      }
      else
      {
        foreach (var geometry in geometries)
        {
          IGeometryCollection parts = geometry as IGeometryCollection;
          if (parts == null)
          {
            object before = Type.Missing;
            object after = Type.Missing;
            collection.AddGeometry(geometry, ref before, ref after);
            continue;
          }
          for (int index = 0; index < parts.GeometryCount; index++)
          {
            IGeometry part = parts.Geometry[index];
            object before = Type.Missing;
            object after = Type.Missing;
            collection.AddGeometry(part, ref before, ref after);
          }
        }
      }
      return collection;
    }
  }
  #endregion
  
  #region Internal Class: PolygonUnionOperator
  /// <summary>
  /// Inherits the union and path ordering unchanged and only reports a polygon geometry type.
  /// </summary>
  internal sealed class PolygonUnionOperator : PolylineUnionBase
  {
    protected override esriGeometryType GeometryType
    {
      get
      {
        return esriGeometryType.esriGeometryPolygon;
      }
    }
  }
  #endregion
}
