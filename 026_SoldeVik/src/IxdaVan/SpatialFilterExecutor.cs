/*
 * Configures and runs a ThiessenPolygonTableRestructurer over the input layer, writing into the
 * given output feature class. When an extent is set, it is projected into the output spatial
 * reference and becomes an intersects filter. OutputName and SearchTolerance are read only when
 * the restructurer is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Tools.BuildThiessenPolygons;

namespace IxdaVan
{
  internal sealed class SpatialFilterExecutor : ThiessenPolygonsExecutorBase
  {
    string _uniqueIDField;
    double _tolerance;

    public string OutputName
    {
      get
      {
        return (this._uniqueIDField);
      }
      set
      {
        // Trims surrounding whitespace, and null stays null.
        this._uniqueIDField = (value != null ? value.Trim() : null);
      }
    }

    public double SearchTolerance
    {
      get
      {
        return (this._tolerance);
      }
      set
      {
        this._tolerance = (value);
      }
    }

    protected override void ExecuteInternal(ITrackCancel trackCancel, IFeatureClass outputFeatureClass, IList<int> fieldMapping)
    {
      IEnvelope extentProjected = null;
      ISpatialFilter filter = null;

      // A null or empty extent skips filtering, so filter and extentProjected both stay null and
      // are passed on as null.
      if (!SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty((IGeometry)this.Extent))
      {
        string shapeFieldName = this.InputFeatureLayer.FeatureClass.ShapeFieldName;

        extentProjected = SoldeVik.Utils.AL.GeometryUtils.CloneAndProject<IEnvelope>(this.Extent, this.OutputSpatialReference);

        filter = new SpatialFilterClass
        {
          Geometry = extentProjected,
          SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
          GeometryField = shapeFieldName,
        };

        // Returns shapes in the output spatial reference, the same one the extent was projected
        // into.
        filter.set_OutputSpatialReference(shapeFieldName, this.OutputSpatialReference);
      }

      // Each index in fieldMapping becomes one ConversionInfo, in the same order.
      var conversions = fieldMapping.Select(fieldIndex => new ConversionInfo(fieldIndex)).ToArray();

      var executor = new ThiessenPolygonTableRestructurer(this.InputFeatureLayer as IAttributeTable, this.UseSelectedFeatures, filter, extentProjected, this.ExpandExtent, this.OutputName);
      ((AttributeTableOutput)executor).OutputTable = (ITable)outputFeatureClass;
      executor.FieldMapping = conversions;
      executor.Tolerance = this.SearchTolerance;

      // No messages object is passed; only trackCancel is supplied.
      executor.Run(trackCancel, (IGPMessages)null);
    }
  }
}
