/*
 * Exposes a geoprocessing extent parameter as an envelope that can be read and written. Reads wrap
 * the stored envelope in a new XtEnvelope, and writes store the bridged geometry back and raise
 * change notifications for Extent, Value and DisplayValue. PropertyNames holds the notification
 * names, resolved from property lambdas.
 */
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
  public sealed class XtExtentParameter : XtBaseParameter<SoldeVikGPExtentParameter>
  {
    public XtExtentParameter(string toolName, string paramName,
                              XtParameterType paramType = XtParameterType.Required,
                              XtParameterDirection paramDirection = XtParameterDirection.Input)
      : base(toolName, paramName, paramType, paramDirection)
    {
    }

    #region IXtExtentParameter implementation
    public IEnvelope Value { get { return GpParameter.Value; } }

    public XtEnvelope Extent
    {
      get
      {
        // A new wrapper is built on every read, so two reads give distinct objects over the same
        // envelope.
        return GpParameter.Value != null ? new XtEnvelope(new EsriGeometryBridge(GpParameter.Value)) : null;
      }
      set
      {
        // Null and empty extents are both stored as null, so an empty extent reads back as null.
        GpParameter.Value = value != null && !value.IsEmpty
                               ? value.Bridge.Geometry as IEnvelope
                               : null;

        OnPropertyChanged(PropertyNames.Extent);
        OnPropertyChanged(PropertyNames.Value);
        OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
      }
    }

    public object AoRef
    {
      get { return Extent == null ? null : Extent.Bridge.Geometry; }
    }
    #endregion IXtExtentParameter implementation

    #region public static class PropertyNames { ... }
    public static class PropertyNames
    {
      public static readonly string Extent;
      public static readonly string Value;

      static PropertyNames()
      {
        // Resolved once in the static constructor from lambdas, so renaming a property keeps these
        // names in step.
        Extent = ReflectionUtils.GetPropertyName<XtExtentParameter, XtEnvelope>(parameter => parameter.Extent);
        Value = ReflectionUtils.GetPropertyName<XtExtentParameter, IEnvelope>(parameter => parameter.Value);
      }
    }
    #endregion public static class PropertyNames { ... }
  }
}
