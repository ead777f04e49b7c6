/*
 * Looks up a value for a geometry from a layer and holds a layer with an index. For each non-empty
 * geometry, MaxOidValueLookup finds the layer's features that contain it and keeps, in Value, the
 * display-field value of the one with the lowest OID.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
  internal class MaxOidValueLookup : GeometryAggregator
  {
    private readonly IFeatureLayer lyr;
    private readonly ISpatialReference sr;
    private readonly ISpatialFilter spatialFilter;
    private readonly int tableOID = -1;

    public MaxOidValueLookup(int pIdxJoinFldOID, IFeatureLayer pLyr)
      : base(-1, pIdxJoinFldOID)
    {
      lyr = pLyr;

      var fc = (IFeatureClass)((IDisplayTable)pLyr).DisplayTable;
      // Index of the layer's display field, read from each matching feature.
      tableOID = fc.FindField(pLyr.DisplayField);

      sr = GeoHelpers.GetSpatialReference(fc as IDataset);

      var filter = spatialFilter = new SpatialFilterClass();
      filter.SubFields = string.Format(@"{0}, {1}", fc.OIDFieldName, pLyr.DisplayField);
      filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelContains;
      filter.GeometryField = fc.ShapeFieldName;
    }

    public override void Add(IRow pRow)
    {
    }

    public override void ProcessGeometry(IGeometry pFromGeom)
    {
      if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(pFromGeom))
        return;

      var tmp = pFromGeom;
      SoldeVik.Utils.AL.GeometryUtils.CloneAndProject(tmp, sr);

      var layer = lyr;
      var filter = spatialFilter;

      filter.Geometry = tmp;
      int idOID = int.MaxValue;
      // Reset on each call, so a geometry with no containing feature leaves Value null.
      Value = null;

      foreach (var feat in SoldeVik.Utils.AL.LayerUtils.GetFeatures(layer, filter, false, true))
      {
        // A lower OID replaces the kept value; for OIDs 9, 4, 6 Value ends with the field of OID
        // 4.
        if (idOID > feat.OID)
        {
          idOID = feat.OID;
          Value = feat.get_Value(tableOID);
        }
      }
    }
  }

  internal sealed class LayerSelection
  {
    #region Properties

    public int Index
    {
      get; set;
    }

    public IFeatureLayer Layer
    {
      get; set;
    }

    /// <summary>
    /// True once a layer has been assigned.
    /// </summary>
    public bool HasLayer
    {
      get
      {
        return Layer != null;
      }
    }
    #endregion
  }
}
