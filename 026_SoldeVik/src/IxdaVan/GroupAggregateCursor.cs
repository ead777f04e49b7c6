namespace IxdaVan
{
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using ESRI.ArcGIS.Carto;
  using ESRI.ArcGIS.Geodatabase;
  using SoldeVik.Common.Converters;
  using SoldeVik.IxdaVan.Core.Enums;

  #region Internal Class: GroupAggregateCursor
  internal sealed class GroupAggregateCursor : GroupedRowOperation
  {
    #region Fields

    private readonly LayerSelection layerSelection;
    
    private readonly PolygonBuildingAlgorithm algorithm;
    
    private readonly double tolerance;
    #endregion
    
    #region Constructors

    /// <summary>
    /// <para>Initializes a new instance of the <see cref="GroupAggregateCursor"/> 
    /// class.</para>
    /// </summary>
    /// <param name="attributeTable">Attribute table.</param>
    /// <param name="useMultipart">if set to <c>true</c> [use multipart].</param>
    /// <param name="algorithm">The algorithm.</param>
    /// <param name="queryFilter">The query filter.</param>
    /// <param name="outputFeatureClass">The output feature class.</param>
    /// <param name="data">Converter data.</param>
    /// <param name="tolerance">Tolerance.</param>
    /// <param name="layerSelection">The layer selection.</param>
    public GroupAggregateCursor(IAttributeTable attributeTable, bool useMultipart, PolygonBuildingAlgorithm algorithm, IQueryFilter queryFilter, IFeatureClass outputFeatureClass, GroupConverterData data, double tolerance, LayerSelection layerSelection) : base(attributeTable, useMultipart, queryFilter, outputFeatureClass, data)
    {
      this.layerSelection = layerSelection;
      this.algorithm = algorithm;
      this.tolerance = tolerance;
    }
    
    #endregion
    
    #region Methods

    /// <summary>
    /// <para>When overridden in a derived class, creates a new <see 
    /// cref="T:OperatorBase`3"/> for the worker thread.</para>
    /// </summary>
    /// <param name="inputCursor">The input cursor.</param>
    /// <returns>
    /// <para>The operator.</para>
    /// </returns>
    protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
    {
      List<Aggregator> aggregators = new List<Aggregator>(ConverterData.GroupFieldIndexes.Count);
      IEnumerable<Aggregator> groupAggregators = ((IEnumerable)(from fieldIndex in ConverterData.GroupFieldIndexes
      select new FirstValueAggregator(fieldIndex, ConverterData.FieldMapping.FindIndex(mappedIndex => mappedIndex == fieldIndex)))).OfType<Aggregator>();
      aggregators.AddRange(groupAggregators);
      if (layerSelection.HasLayer)
      {
        aggregators.Add(new MaxOidValueLookup(layerSelection.Index, layerSelection.Layer));
      }
      if (algorithm == PolygonBuildingAlgorithm.Default)
      {
        int valueIndex = ConverterData.FieldMapping.FindIndex(m => m >= 0);
        return new GroupedRowOperation.IndexedValueRowWriter(this, new FeatureGeometryWriter(base.SourceTable, tolerance, layerSelection.HasLayer? layerSelection.Index : -1, layerSelection.HasLayer? layerSelection.Layer : null), valueIndex, aggregators);
      }
      return new GroupedRowOperation.AggregatingRowWriter(this, new PolygonUnionOperator(), aggregators);
    }
    #endregion
  }
  #endregion
}
