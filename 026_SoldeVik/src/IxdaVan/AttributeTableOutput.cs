/*
 * Writes processed attribute-table rows into an output table through an insert cursor.
 * AttributeTableOutput holds the target table and a topological delegate, which defaults to
 * AttributeTableProcessor.SimplifyGeometry, and it returns that table as the output dataset.
 * Nested RowWriter subclasses get an insert cursor and a row buffer when they are built, fill
 * fields through SetRowValue and shapes through WriteShape, and flush and release the cursor on
 * Dispose. WriteShape sets a geometry's Z and M flags to match the feature class. When assigning
 * the shape fails, it picks a recovery by COM error code: SetShapeWithZAware, ResetNonSimpleZs, or
 * the delegate followed by domain clipping.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;

using SoldeVik.Common.Converters;

namespace IxdaVan
{
  public class AttributeTableOutput : AttributeTableProcessor
  {
    /// <summary>
    /// WriteShape calls this with the geometry that failed and true. It uses the result only when
    /// the result also implements ITopologicalOperator2.
    /// </summary>
    public delegate ESRI.ArcGIS.Geometry.ITopologicalOperator TopologicalOperation(ESRI.ArcGIS.Geometry.ITopologicalOperator operand, bool flag);
    /// <summary>
    /// Created on the first SetShapeWithZAware call and then shared by every instance.
    /// </summary>
    static ESRI.ArcGIS.Geometry.IGeometryFactory geometryFactory;
    public TopologicalOperation Operation { get; set; }
    public ESRI.ArcGIS.Geodatabase.ITable OutputTable { get; set; }
    public AttributeTableOutput(ESRI.ArcGIS.Carto.IAttributeTable attributeTable, bool flag) : base(attributeTable, flag)
    {
      // RowWriter copies this delegate in its constructor, so a replacement must be assigned
      // before any writer is built.
      Operation = new TopologicalOperation(AttributeTableProcessor.SimplifyGeometry);
    }
    protected override ESRI.ArcGIS.Geodatabase.IDataset GetOutputDataset()
    {
      return (ESRI.ArcGIS.Geodatabase.IDataset)OutputTable;
    }
    /// <summary>
    /// Sets a conversion's Index to -1 when the output field at the same list position is not
    /// editable. Entries that are already negative are left alone. For example, with Index values
    /// [3, -1, 5] and field 2 read-only, the list becomes [3, -1, -1].
    /// </summary>
    protected void ResetUneditableIndexes(System.Collections.Generic.IList<SoldeVik.Common.Converters.ConversionInfo> conversions)
    {
      var 
        fields = OutputTable.Fields;
      {
        var 
          index = default(int);
        for (index = 0; index < conversions.Count; index++)
        {
          if (conversions[index].Index >= 0)
          {
            if (!fields
              .get_Field(index).Editable)
            {
              conversions[index].Index = -1;
            }
          }
        }
      }
    }

    /// <summary>
    /// Applies the same rule to a plain index list: entry i becomes -1 when output field i is not
    /// editable and the entry is not already negative.
    /// </summary>
    protected void ResetUneditableIndexes(System.Collections.Generic.IList<int> indexes)
    {
      var 
        fields = OutputTable.Fields;
      {
        var 
          index = default(int);
        for (index = 0; index < indexes.Count; index++)
        {
          if (indexes[index] >= 0)
          {
            if (!fields
              .get_Field(index).Editable)
            {
              indexes[index] = -1;
            }
          }
        }
      }
    }
    /// <summary>
    /// Replaces the buffer's shape with an empty geometry of the feature class's shape type,
    /// carrying only the requested Z awareness. WriteShape falls back to this on
    /// ShapeMismatchError.
    /// </summary>
    protected static void SetShapeWithZAware(ESRI.ArcGIS.Geodatabase.IFeatureBuffer featureBuffer, bool zAware)
    {
      var 
        shapeType = ((ESRI.ArcGIS.Geodatabase.IFeatureClass)((ESRI.ArcGIS.Geodatabase.IFeature)featureBuffer).Class).ShapeType;
      if (geometryFactory == null)
      {
        geometryFactory = (ESRI.ArcGIS.Geometry.IGeometryFactory)SoldeVik.Utils.AL.GeometryUtils.GetGeometryEnvironment();
      }

      ESRI.ArcGIS.Geometry.IGeometry geometry = default(ESRI.ArcGIS.Geometry.IGeometry);
      geometryFactory.CreateEmptyGeometryByType(shapeType, out geometry);
      (geometry as ESRI.ArcGIS.Geometry.IZAware).ZAware = zAware;

      featureBuffer.Shape = geometry;
    }
    /// <summary>
    /// Gives a geometry usable Z values after a Z-related rejection. Geometries that implement IZ
    /// first get their non-simple Zs calculated, and any that are still not Z-simple are set to a
    /// constant Z of -1. Other point collections get Z -1 on every vertex, and a lone point gets Z
    /// -1.
    /// </summary>
    static void ResetNonSimpleZs(ESRI.ArcGIS.Geometry.IGeometry geometry)
    {
      if (geometry is ESRI.ArcGIS.Geometry.IZ)
      {
        var 
          zGeometry = geometry as ESRI.ArcGIS.Geometry.IZ;
        try
        {
          zGeometry.CalculateNonSimpleZs();
        }
        catch (System.Runtime.InteropServices.COMException exception)
        {
          // Only an error whose low 16 bits equal 606 is swallowed, so the constant-Z step below
          // can still run. Every other COM error propagates.
          if ((exception.ErrorCode & 0xFFFF) != 606)
          {
            throw;
          }
        }
        var 
          zAware = zGeometry as ESRI.ArcGIS.Geometry.IZAware;
        // A geometry without IZAware cannot report whether its Zs are simple, so it also gets the
        // constant Z.
        if (zAware == null || !zAware.ZSimple)
        {
          zGeometry.SetConstantZ(-1);
        }
      }
      else
      {
        {
          ESRI.ArcGIS.Geometry.IPointCollection points;
          if ((points = geometry as ESRI.ArcGIS.Geometry.IPointCollection) != null)
          {
            var 
              vertices = points.EnumVertices;
            vertices.Reset();
            do
            {
              ESRI.ArcGIS.Geometry.IPoint vertex = default(ESRI.ArcGIS.Geometry.IPoint);
              var 
                partIndex = default(int);
              var 
                vertexIndex = default(int);
              vertices.Next(out vertex, out partIndex, out vertexIndex);
              // Next returns a null vertex once the enumeration is used up, which ends the loop.
              if (vertex == null)
              {
                break;
              }

              // put_Z writes through the enumerator to the vertex it just returned.
              vertices.put_Z(-1);
            } while(true);
            return;
          }
          ESRI.ArcGIS.Geometry.IPoint point;
          if ((point = geometry as ESRI.ArcGIS.Geometry.IPoint) != null)
          {
            point.Z = -1;
          }
        }
      }
    }
    public abstract class RowWriter : AttributeTableProcessor.RowOperator
    {
      /// <summary>
      /// hasZ and hasM stay false, and operation stays null, when OutputTable is null or is not a
      /// feature class.
      /// </summary>
      readonly bool hasZ;
      readonly bool hasM;
      readonly AttributeTableOutput.TopologicalOperation operation;
      protected RowWriter(AttributeTableOutput output)
      {
        ESRI.ArcGIS.Geodatabase.IFeatureClass featureClass;
        var 
          table = output.OutputTable;
        if (table != null)
        {
          // Insert(true) opens a buffered insert cursor, so rows may not reach the table until the
          // Flush in Dispose.
          Cursor = table.Insert(true);
          RowBuffer = table.CreateRowBuffer();
          if ((featureClass = table as ESRI.ArcGIS.Geodatabase.IFeatureClass) != null)
          {
            hasZ = SoldeVik.Utils.AL.FeatureClassUtils.GetHasZ(featureClass);
            hasM = SoldeVik.Utils.AL.FeatureClassUtils.GetHasM(featureClass);
            operation = output.Operation;
          }
        }
      }
      public ESRI.ArcGIS.Geodatabase.ICursor Cursor { get; private set; }
      public ESRI.ArcGIS.Geodatabase.IRowBuffer RowBuffer { get; private set; }
      protected void WriteShape(ESRI.ArcGIS.Geometry.IGeometry geometry)
      {
        const int 
          ShapeRejectedError = -2147220936
        ;
        const int 
          ShapeMismatchError = -2147219199
        ;
        const int 
          UndefinedZError = -2147219196
        ;
        var 
          featureBuffer = RowBuffer as ESRI.ArcGIS.Geodatabase.IFeatureBuffer;
        // A buffer that is not a feature buffer has no shape, so nothing is written.
        if (featureBuffer == null)
        {
          return;
        }
        // Clearing first means a null geometry leaves the row with no shape, rather than the shape
        // of the previous row held in the reused buffer.
        featureBuffer.Shape = null;
        if (geometry == null)
        {
          return;
        }
        {
          ESRI.ArcGIS.Geometry.IZAware 
            zAware;
          // Sets the geometry's Z and M flags to the feature class's values. This changes the
          // caller's geometry object.
          if ((zAware = geometry as ESRI.ArcGIS.Geometry.IZAware) != null)
          {
            zAware.ZAware = hasZ;
          }

          if (geometry is ESRI.ArcGIS.Geometry.IMAware)
          {
            var 
              mAware = geometry as ESRI.ArcGIS.Geometry.IMAware;
            mAware.MAware = hasM;
          }
        }

        try
        {
          featureBuffer.Shape = geometry;
        }
        catch (System.Runtime.InteropServices.COMException exception)
        {
          // ShapeRejectedError leads to one repeat of the same assignment. Control then still
          // falls through to the delegate-and-clip path below.
          if (exception.ErrorCode == ShapeRejectedError)
          {
            featureBuffer.Shape = geometry;
          }
          else if (exception.ErrorCode == ShapeMismatchError)
          {
            // On ShapeMismatchError the geometry is dropped and an empty shape of the class's type
            // is stored instead. That shape keeps the geometry's Z awareness, or uses false when
            // the geometry has none.
            var 
              geometryZAware = geometry as ESRI.ArcGIS.Geometry.IZAware;
            AttributeTableOutput.SetShapeWithZAware(featureBuffer, geometryZAware != null ? geometryZAware.ZAware : false);
            return;
          }
          else if ((uint)(exception.ErrorCode - UndefinedZError) <= 1u)
          {
            // The unsigned subtraction matches UndefinedZError and the code one above it.
            // UndefinedZError+1 gives 1, while any smaller code wraps to a large unsigned value
            // and fails the test. The Zs are then repaired and the shape is assigned again.
            AttributeTableOutput.ResetNonSimpleZs(geometry);
            featureBuffer.Shape = geometry;
            return;
          }
          // For any other error, the delegate runs with true. If its result supports
          // ITopologicalOperator2, that result is clipped to the domain and any clipping failure
          // is ignored. The original geometry reference is what gets stored at the end.
          var 
            topologicalOperator = operation((ESRI.ArcGIS.Geometry.ITopologicalOperator)geometry, true) as ESRI.ArcGIS.Geometry.ITopologicalOperator2;
          if (topologicalOperator != null)
          {
            try
            {
              topologicalOperator.ClipToDomain();
            }
            catch
            {
            }
          }
          else
          {
            // Without a usable operator, non-point geometries are emptied, so the final assignment
            // stores an empty shape. Points are stored as they are.
            if (geometry != null && geometry.GeometryType != ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint)
            {
              geometry.SetEmpty();
            }
          }

          featureBuffer.Shape = geometry;
        }
      }
      /// <summary>
      /// Copies the flag only when the source implements IZAware. A target without IZAware is left
      /// untouched by SetZAware.
      /// </summary>
      protected static void CopyZAwareFrom(ESRI.ArcGIS.Geometry.IGeometry target, ESRI.ArcGIS.Geometry.IGeometry source)
      {
        var 
          sourceZAware = source as ESRI.ArcGIS.Geometry.IZAware;
        {
          ESRI.ArcGIS.Geometry.IZAware 
            zAware = sourceZAware;
          if (zAware != null)
          {
            SetZAware(target, zAware.ZAware);
          }
        }
      }
      protected static void SetZAware(ESRI.ArcGIS.Geometry.IGeometry geometry, bool value)
      {
        var 
          geometryZAware = geometry as ESRI.ArcGIS.Geometry.IZAware;
        {
          ESRI.ArcGIS.Geometry.IZAware 
            zAware = geometryZAware;
          if (zAware != null)
          {
            zAware.ZAware = value;
          }
        }
      }
      protected void SetRowValue(int index, object value)
      {
        RowBufferExtensions.SetFieldValue(RowBuffer, index, value);
      }
      /// <summary>
      /// The IsDisposed check and the nulled Cursor make sure the flush and the COM release happen
      /// at most once.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
        if (!base.IsDisposed)
        {
          ESRI.ArcGIS.Geodatabase.ICursor cursor = Cursor;
          if (cursor != null)
          {
            cursor.Flush();
            System.Runtime.InteropServices.Marshal.ReleaseComObject(Cursor
              as object);
            Cursor = null;
          }
        }
        base.Dispose(disposing);
      }
    }
  }
}
