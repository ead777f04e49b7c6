namespace SoldeVik.IxdaVan.Tools.PolylinesToPolygons
{
  using System;
  using ESRI.ArcGIS.Carto;
  using Core.Enums;
  using SoldeVik.Utils.Configurator;

  #region Class: Polylines2PolygonParams
  /// <summary>
  /// <para>Contains the parameters used by the PolylinesToPolygons tool.</para>
  /// </summary>
  public class Polylines2PolygonParams : SoldeVik.IxdaVan.Tools.Many2One.Many2OneParams
  {
    #region Static Fields

    internal static readonly string LabelPointLayerPropertyName;

    internal static readonly string UseLabelPointPropertyName;
    #endregion
    
    #region Fields

    private IFeatureLayer labelPointLayer;
    
    private bool useLabelPoint;
    
    private PolygonBuildingAlgorithm polygonAlgorithm;
    #endregion
    
    #region Constructors

    static Polylines2PolygonParams()
    {
      Polylines2PolygonParams parameters = new Polylines2PolygonParams();
      LabelPointLayerPropertyName = ReflectionUtils.GetName(() => parameters.LabelPointLayer);
      UseLabelPointPropertyName = ReflectionUtils.GetName(() => parameters.UseLabelPoint);
    }
    
    #endregion
    
    #region Properties

    /// <summary>
    /// <para>If true, the <see cref="LabelPointLayer"/> is used to determine polygon 
    /// attribute values.</para>
    /// </summary>
    /// <value>default: false</value>
    public bool UseLabelPoint
    {
      get
      {
        return useLabelPoint;
      }
      set
      {
        if (useLabelPoint == value)
        {
          return;
        }
        useLabelPoint = value;
        if (!useLabelPoint)
        {
          labelPointLayer = null;
        }
        OnPropertyChanged(UseLabelPointPropertyName);
      }
    }
    
    /// <summary>
    /// <para>Contains the features of the point layer containing the attributes 
    /// of the output polygons.</para>
    /// </summary>
    public IFeatureLayer LabelPointLayer
    {
      get
      {
        return labelPointLayer;
      }
      set
      {
        if (Equals(labelPointLayer, value))
        {
          return;
        }
        labelPointLayer = value;
        OnPropertyChanged(LabelPointLayerPropertyName);
      }
    }
    
    /// <summary>
    /// <para>The algorithm to use when building polygons from polylines</para>
    /// </summary>
    public PolygonBuildingAlgorithm PolygonAlgorithm
    {
      get
      {
        return polygonAlgorithm;
      }
      set
      {
        polygonAlgorithm = value;
      }
    }
    #endregion
    
    #region Methods

    /// <summary>
    /// <para>Creates a new instance of this class with the same properties as 
    /// this instance.</para>
    /// </summary>
    /// <returns>
    /// <para>IParameters object. Type should be same as original object.</para>
    /// </returns>
    public override object Clone()
    {
      return new Polylines2PolygonParams
      {InputLayer = base.InputLayer, UseSelected = base.UseSelected, AddToCurrentMap = base.AddToCurrentMap, CreateSpatialIndex = base.CreateSpatialIndex, UseGroup = base.UseGroup, GroupFields = base.GroupFields, UseOrder = base.UseOrder, OrderFieldName = base.OrderFieldName, OutputStorage = (SoldeVik.IxdaVan.Tools.Many2One.OutputStorage)this.OutputStorage.Clone(), Tolerance = (SoldeVik.IxdaVan.Tools.Many2One.Tolerance)this.Tolerance.Clone(), UseLabelPoint = this.UseLabelPoint, LabelPointLayer = this.LabelPointLayer, PolygonAlgorithm = this.PolygonAlgorithm};
    }
    #endregion
  }
  #endregion
}
