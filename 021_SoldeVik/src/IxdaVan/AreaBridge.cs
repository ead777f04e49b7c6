using SoldeVik.IxdaVan.Core;
using ESRI.ArcGIS.Geometry;


namespace IxdaVan
{
  /// <summary>
  /// Implements <see cref="IXtAreaBridge"/>. Bridge between internal SoldeVik XtArea and requested ESRI IArea interface.
  /// </summary>
  sealed class AreaBridge : IXtAreaBridge
  {
    IArea _area;


    /// <summary>
    /// Initializes a new instance of the <see cref="AreaBridge"/> class. This method cannot be invoked externally.
    /// </summary>
    public AreaBridge(IArea area)
    {
      _area = area;
    }

    /// <summary>
    /// Gets the area.
    /// </summary>
    public double Area
    {
      get { return _area.Area; }
    }


    /// <summary>
    /// Center of gravity for the polygon - assumes a constant density across its extent.
    /// </summary>
    public XtPoint Centroid
    {
      get { return XtAoFactory.Instance.ConstructXtGeometry(_area.Centroid) as XtPoint; }
    }


    /// <summary>
    /// Point that is guaranteed to be within the polygon and suitable for label placement.
    /// </summary>
    public XtPoint LabelPoint
    {
      get { return XtAoFactory.Instance.ConstructXtGeometry(_area.LabelPoint) as XtPoint; }
    }


    /// <summary>
    /// Queries the center of gravity for the polygon - assumes a constant density across its extent.
    /// </summary>
    public void QueryCentroid(XtPoint center)
    {
      _area.QueryCentroid((IPoint)center.Bridge.Geometry);
    }


    /// <summary>
    /// Queries a point that is guaranteed to be within the polygon and suitable for label placement.
    /// </summary>
    public void QueryLabelPoint(XtPoint labelPoint)
    {
      _area.QueryLabelPoint((IPoint)labelPoint.Bridge.Geometry);
    }
  }
}
