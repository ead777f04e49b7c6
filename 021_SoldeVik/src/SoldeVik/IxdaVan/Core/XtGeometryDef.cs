namespace SoldeVik.IxdaVan.Core
{
  /// <summary>
  /// Describes geometry.
  /// </summary>
  public class XtGeometryDef : IXtGeometryDef
  {
    IXtGeometryDefBridge _parent;


    /// <summary>
    /// Initializes a new instance of the <see cref="XtGeometryDef"/> class.
    /// </summary>
    public XtGeometryDef(IXtGeometryDefBridge geometryDefBridge)
    {
      _parent = geometryDefBridge;
    }

    /// <summary>
    /// Gets the average number of points in the geometry.
    /// </summary>
    public int AvgNumPoints
    {
      get { return _parent.AvgNumPoints; }
    }

    /// <summary>
    /// Gets or sets the type of the geometry.
    /// </summary>
    public XtGeometryType GeometryType
    {
      get { return _parent.GeometryType; }
      set { _parent.GeometryType = value; }
    }

    /// <summary>
    /// Gets the number of grids for spatial indexing in the geometry.
    /// </summary>
    public int GridCount
    {
      get { return _parent.GridCount; }
    }

    /// <summary>
    /// Gets a value specifying whether M values are stored/ supported in the geometry.
    /// </summary>
    public bool HasM
    {
      get { return _parent.HasM; }
    }

    /// <summary>
    /// Gets a value specifying whether Z values are stored/ supported in the geometry.
    /// </summary>
    public bool HasZ
    {
      get { return _parent.HasZ; }
    }

    /// <summary>
    /// Gets or sets spatial reference referenced by geometry.
    /// </summary>
    public IXtSpatialReference SpatialReference
    {
      get { return XtSpatialReference.Create(_parent.SpatialReference); }
      set { _parent.SpatialReference = value.Bridge; }
    }

    /// <summary>
    /// Returns the grid size for spatial indexing in the geometry.
    /// </summary>
    public double GetGridSize(int index)
    {
      return _parent.GetGridSize(index);
    }

    /// <summary>
    /// Returns a string representation of the current <see cref="XtGeometryDef"/> object.
    /// </summary>
    public override string ToString()
    {
      string type;
      switch (this.GeometryType)
      {
        case XtGeometryType.Point:
          type = IxdaVan.Core.Properties.EnumRes.GeometryType_Point;
          break;
        case XtGeometryType.Multipoint:
          type = IxdaVan.Core.Properties.EnumRes.GeometryType_Multipoint;
          break;
        case XtGeometryType.Line:
          type = IxdaVan.Core.Properties.EnumRes.GeometryType_Line;
          break;
        case XtGeometryType.Path:
          type = "Path";
          break;
        case XtGeometryType.Ring:
          type = "Ring";
          break;
        case XtGeometryType.Polygon:
          type = IxdaVan.Core.Properties.EnumRes.GeometryType_Polygon;
          break;
        case XtGeometryType.Envelope:
          type = "Envelope";
          break;
        case XtGeometryType.Multipatch:
          type = IxdaVan.Core.Properties.EnumRes.GeometryType_Multipatch;
          break;
        default:
          type = "Any";
          break;
      }

      string z = (this.HasZ && this.GeometryType != XtGeometryType.Multipatch) ? "HasZ " : string.Empty;
      string m = this.HasM ? "HasM " : string.Empty;

      return (type + ' ' + z + m).TrimEnd();
    }
  }
}
