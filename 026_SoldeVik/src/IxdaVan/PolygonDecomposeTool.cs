/*
 * Runs polygon decomposition as a feature class conversion. Run builds a PolygonDecomposeConverter
 * from the input layer and its selection setting, the output feature class, the field mapping, the
 * area threshold and the created ID field name. It runs the converter with the given tracker and
 * then copies its IsDecomposed and HasInvalidGeometry flags, so callers can report rows with empty
 * shapes or rejected rings.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
  internal sealed class PolygonDecomposeTool : FeatureClassConverter<PolygonDecomposeParameters>
  {
    private bool isDecomposed;
    private bool hasInvalidGeometry;

    public bool IsDecomposed
    {
      get
      {
        return isDecomposed;
      }
      private set
      {
        isDecomposed = value;
      }
    }

    public bool HasInvalidGeometry
    {
      get
      {
        return hasInvalidGeometry;
      }
      private set
      {
        hasInvalidGeometry = value;
      }
    }

    public PolygonDecomposeTool(PolygonDecomposeParameters toolParameters)
      : base(esriGeometryType.esriGeometryPolygon, toolParameters)
    {
    }

    public override void Run(ITrackCancel trackCancel)
    {
      PolygonDecomposeConverter converter = new PolygonDecomposeConverter((IAttributeTable)parameters.InputLayer, parameters.UseInputLayerSelection)
      {
        OutputFeatureClass = this.OutputFeatureClass,
        FieldMapping = fieldIndexes,
        AreaThreshold = parameters.AreaThreshold,
        IdFieldName = createdIdFieldName
      };
      converter.Run(trackCancel, null);
      // The flags are copied only after converter.Run returns.
      IsDecomposed = converter.IsDecomposed;
      HasInvalidGeometry = converter.HasInvalidGeometry;
    }

    /// <summary>
    /// Left empty, so the tool makes no field changes here before or after the conversion.
    /// </summary>
    public override void PrepareFields(IFields fields)
    {
    }

    public override void PostProcessFields(IFields fields)
    {
    }

    /// <summary>
    /// Always true, so the source fields are used for this conversion.
    /// </summary>
    public override bool UseSourceFields
    {
      get
      {
        return true;
      }
    }
  }
}
