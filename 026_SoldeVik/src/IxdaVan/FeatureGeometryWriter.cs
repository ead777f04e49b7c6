/*
 * Writes polygons collected in a batch accumulator into a target feature class through an insert
 * cursor, and can fill one field of each row from a source layer. Callers Add geometries, Commit
 * to join them, then WriteTo runs Begin and Prepare with the target table and distance and reads
 * geometries back until none remain. Each non-empty geometry loses Z when the target has none,
 * becomes the buffer's shape, gets its join value from setJoinFieldValue, and is inserted.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
  internal sealed class FeatureGeometryWriter : PolylineUnionBase
  {
    private readonly IAttributeTable targetTable;
    private readonly double distance;

    private readonly GeometryBatch2 featureJoinAccumulator = new GeometryBatch2();

    private IFeatureLayer lyr;
    private ISpatialReference sr;
    private ISpatialFilter spatialFilter;
    /// <summary>
    /// True when the target feature class stores Z; otherwise written geometries have Z cleared.
    /// </summary>
    private bool targetHasZ;

    /// <summary>
    /// Index of the source layer's display field; stays -1 when no source layer was set up, which
    /// skips the join.
    /// </summary>
    private int idxToFldOID = -1;
    /// <summary>
    /// Field index in the target buffer that receives the joined value; -1 skips the join.
    /// </summary>
    private int idxJoinFldOID = -1;

    public FeatureGeometryWriter(IAttributeTable pTTbl, double pDist, int pIdxJoinFldOID, IFeatureLayer pLyr)
    {
      targetTable = pTTbl;
      distance = pDist;

      // Without both a join index and a layer, lyr stays null and rows get only their shape.
      if (pIdxJoinFldOID >= 0)
      {
        if (pLyr != null)
        {
          setupFeatureSource(pLyr, pIdxJoinFldOID);
        }
      }

      var toFC = (IFeatureClass)SoldeVik.Utils.AL.TableUtils.GetTable(targetTable);
      targetHasZ = SoldeVik.Utils.AL.FeatureClassUtils.GetHasZ(toFC);
    }

    private void setupFeatureSource(IFeatureLayer pSourceFL, int pIdxSourceFldOID)
    {
      lyr = pSourceFL;
      spatialFilter = new SpatialFilterClass();
      idxJoinFldOID = pIdxSourceFldOID;

      sr = ((IGeoDataset)pSourceFL).SpatialReference;

      spatialFilter.GeometryField = pSourceFL.FeatureClass.ShapeFieldName;
      // Only source features whose shape contains the written geometry are matched.
      spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelContains;

      // only need two fields to do the join
      spatialFilter.SubFields = pSourceFL.FeatureClass.OIDFieldName + @", " + pSourceFL.DisplayField;

      idxToFldOID = pSourceFL.FeatureClass.FindField(pSourceFL.DisplayField);
    }


    public override void Add(IGeometry geometry)
    {
      featureJoinAccumulator.Add(geometry);
    }

    public override void Commit() { featureJoinAccumulator.Join(); }
    public override void Clear()
    {
      featureJoinAccumulator.Finish();
      featureJoinAccumulator.Dispose();
    }

    protected override ESRI.ArcGIS.Geometry.esriGeometryType GeometryType
    {
      get { return esriGeometryType.esriGeometryPolygon; }
    }

    public override void WriteTo(ICursor pCursor, IRowBuffer pRowBuffer)
    {
      var featureBuffer = pRowBuffer as IFeatureBuffer;
      featureJoinAccumulator.Begin();
      featureJoinAccumulator.Prepare(targetTable, distance);
      // Begin and Prepare run even for a non-feature buffer, but nothing is inserted then.
      if (featureBuffer == null)
        return;

      while (true) //for each geometry
      {
        var geom = featureJoinAccumulator.GetCurrentGeometry();
        if (geom == null)
          break;

        if (!geom.IsEmpty)
        {
          if (!targetHasZ && geom is IZAware)
            SoldeVik.Utils.AL.GeometryUtils.ClearZ(geom);

          setJoinFieldValue(geom, featureBuffer);
          pCursor.InsertRow(pRowBuffer);
        }
      }
    }

    private void setJoinFieldValue(IGeometry pFromGeom, IFeatureBuffer pFeatBuf)
    {
      IDisplayTable dispTbl = null;
      var targFeatBuffer = pFeatBuf;

      IGeometry fromGeomClone = null;

      targFeatBuffer.Shape = fromGeomClone;

      try
      {
        pFeatBuf.Shape = pFromGeom; //gives more reliable results in some situations to do this
      }
      catch { }

      if (lyr == null)
        return;

      if (idxJoinFldOID < 0)
        return;

      if (idxToFldOID < 0)
        return;

      // The query uses a clone projected into the source layer's spatial reference, leaving the
      // written shape unchanged.
      var qf = fromGeomClone = ((IClone)pFromGeom).Clone() as IGeometry;
      qf.Project(sr);

      spatialFilter.Geometry = qf;

      var sourceCursor = (dispTbl = lyr as IDisplayTable) != null ? (IFeatureCursor)dispTbl.SearchDisplayTable(spatialFilter, true) : lyr.Search(spatialFilter, true);
      int idOID = int.MaxValue;
      object value = null;
      while (true)  //for each found object
      {
        IFeature feat1;
        if ((feat1 = sourceCursor.NextFeature()) == null)
          break;

        // Starting from int.MaxValue, a feature counts only when its OID is below all seen so far;
        // for OIDs 7, 3, 5 the value comes from OID 3.
        if (idOID <= feat1.OID)
        {
          continue;
        }

        // keep the value of the found feature with the lowest OID
        idOID = feat1.OID;
        value = feat1.get_Value(idxToFldOID);
      }

      // With no containing feature, the join field is set to null.
      targFeatBuffer.set_Value(idxJoinFldOID, value);
    }

    public override List<IGeometry> GetGeometries()
    {
      return null;
    }
  }
}
