// Stand-in for the host's API (ESRI.ArcGIS.Carto.FeatureLayerClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
    public class FeatureLayerClass : IGeoFeatureLayer, IFeatureLayer2, IDataLayer, IFeatureSelection, IFeatureLayerDefinition2, ILayerFields, IDisplayTable, IAttributeTable
    {
        public bool DisplayAnnotation { get; set; }
        public IFeatureClass DisplayFeatureClass { get; set; }
        public IFeatureClass FeatureClass { get; set; }
        public bool Selectable { get; set; }
        public IFeatureCursor Search(IQueryFilter QueryFilter, bool Recycling) { return default; }
        public string Name { get; set; }
        public bool Visible { get; set; }
        public bool Valid { get; set; }
        public esriGeometryType ShapeType { get; set; }
        public IName DataSourceName { get; set; }
        public ISelectionSet SelectionSet { get; set; }
        public void SelectionChanged() { }
        public ISelectionSet DefinitionSelectionSet { get; set; }
        public IFeatureLayer CreateSelectionLayer(string LayerName, bool useCurrentSelection, string joinTableNames, string Expression) { return default; }
        public string DefinitionExpression { get; set; }
        public int FieldCount { get; set; }
        public IField get_Field(int Index) { return default; }
        public IFieldInfo get_FieldInfo(int Index) { return default; }
        public int FindField(string FieldName) { return default; }
        public ITable DisplayTable { get; set; }
        public ISelectionSet DisplaySelectionSet { get; set; }
        public ICursor SearchDisplayTable(IQueryFilter pQueryFilter, bool Recycling) { return default; }

        public string DisplayField { get; set; }
        public double MaximumScale { get; set; }
        public double MinimumScale { get; set; }

        public IndexedProperty<int, IField> Field => null;
        public IndexedProperty<int, IFieldInfo> FieldInfo => null;
        public ITable AttributeTable { get; set; }
        public IFeatureRenderer Renderer { get; set; }
        public void Clear() { }
        public void SelectFeatures(IQueryFilter Filter, esriSelectionResultEnum Method, bool justOne) { }
    }
}
