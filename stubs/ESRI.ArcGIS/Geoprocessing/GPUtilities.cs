// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPUtilities): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

using ESRI.ArcGIS.DataSourcesFile;

namespace ESRI.ArcGIS.Geoprocessing
{
    /// <summary>
    /// No geoprocessing engine here: the utilities pack values into parameters and unpack them, keep the workspace and
    /// variable manager that are set, and give plain defaults for the rest (nothing found, nothing opened).
    /// </summary>
    public class GPUtilities : IGPUtilities3, IGPMessageManager
    {
        public string Workspace { get; set; }
        public IGPVariableManager VariableManager { get; set; }
        public bool IsDatasetType(object unknown) { return default(bool); }
        public IFeatureClass OpenFeatureClassFromString(string catalogPath) { return default(IFeatureClass); }
        public IName GetNameObjectFromLocation(string locationMoniker) { return default(IName); }
        public object GetGxObject(IDataElement dataElement) { return default(object); }
        public IGPValue UnpackGPValue(object input) => input is IGPParameter parameter ? parameter.Value : input as IGPValue;
        public IDataset OpenDataset(IGPValue gpValue) { return default(IDataset); }
        public bool Exists(IGPValue gpValue) { return default(bool); }
        public IName CreateRasterDatasetName(string catalogPath) { return default(IName); }
        public bool InApplication() { return default(bool); }
        public ILayer FindMapLayer(string name) { return default(ILayer); }
        public bool CanAddToMap() { return default(bool); }
        public void RemoveInternalLayer(string name) { }
        public void RemoveInternalLayerEx(ILayer layer) { }
        public IGPValue MakeGPValueFromObject(object unk) { return default(IGPValue); }
        public void AddToMap(IGPValue gpValue, string name, bool temporary, object unkRenderer) { }
        public IName CreateFeatureClassName(string catalogPath) { return default(IName); }
        public IDataElement MakeDataElement(string catalogPath, IGPDataType dataType, IDEBrowseOptions expandOptions) { return default(IDataElement); }
        public void RemoveInternalTable(string name) { }
        public IMap GetMap() { return default(IMap); }
        public object OpenFromString(string nameString) { return default(object); }
        public IRasterLayer OpenRasterLayerFromString(string catalogPath) { return default(IRasterLayer); }
        public IRasterDataset OpenRasterDatasetFromString(string catalogPath) { return default(IRasterDataset); }
        public void DecodeRasterLayer(IGPValue gpValue, out IRasterDataset rasterDataset) { rasterDataset = default(IRasterDataset); }
        public IRaster DecodeRaster(IGPValue gpValue) { return default(IRaster); }
        public ILayer DecodeLayer(IGPValue gpValue) { return default(ILayer); }
        public void DecodeFeatureLayer(IGPValue gpValue, out IFeatureClass featureClass, out IQueryFilter queryFilter) { featureClass = default(IFeatureClass); queryFilter = default(IQueryFilter); }
        public IEnvelope GetExtent(IGPValue gpValue, out esriGPExtentEnum extentType) { extentType = default(esriGPExtentEnum); return default(IEnvelope); }
        public void Delete(IGPValue gpValue) { }
        public IDETable DecodeDETable(IGPValue gpValue) { return default(IDETable); }
        public IGPTableView FindMapTable2(string name, out ITable table) { table = default(ITable); return default(IGPTableView); }
        public IGPLayer FindMapLayer2(string name, out ILayer layer) { layer = default(ILayer); return default(IGPLayer); }
        public void PackGPValue(IGPValue gpValue, object input)
        {
            if (input is IGPParameterEdit parameter)
                parameter.Value = gpValue;
        }
        public IGPValue CreateParameterValue(string text, IGPDataType dataType, esriGPParameterDirection direction) { return default(IGPValue); }
        public ITable FindMapTable(string name) { return default(ITable); }
        public void DecodeTableView(IGPValue gpValue, out ITable table, out IQueryFilter queryFilter) { table = default(ITable); queryFilter = default(IQueryFilter); }
        public ILayer MakeLayer(IGPValue gpValue, string name, object unkRenderer) { return default(ILayer); }
        public IFields GetFields(IGPValue gpValue) { return default(IFields); }
        public IName CreateParentFromCatalogPath(string catalogPath) { return default(IName); }
        public ILayer OpenLayerFromLocation(string catalogPath) { return default(ILayer); }
        public IGPLayer MakeGPLayerFromLayer(ILayer layer) { return default(IGPLayer); }
        public void AddInternalLayer2(ILayer layer, IGPLayer gpLayer) { }
        public IName CreateTableName(string catalogPath) { return default(IName); }
        public ITable OpenTableFromString(string catalogPath) { return default(ITable); }
        public IDataElement MakeDataElementFromNameObject(IName name) { return default(IDataElement); }
        public IEnumLayer GetMapLayers() { return default(IEnumLayer); }
        public void RemoveInternalValues() { }
        public IGPLayer MakeGPLayer(string catalogPath, IGPDataType dataType) { return default(IGPLayer); }
        public IGPValue CreateFeatureLayer(string catalogPath) { return default(IGPValue); }
        public IGPValue GenerateDefaultOutputValue(IGPEnvironmentManager gpEnvironmentManager, string functionName, IGPParameter outputParameter, IGPValue inputGpValue, string extension, int outputFileBaseLimit) { return default(IGPValue); }
        public IField FindField(IGPValue gpValue, string name) { return default(IField); }
        public IFeatureLayer OpenFeatureLayerFromString(string catalogPath) { return default(IFeatureLayer); }
        public IDataset OpenDatasetFromLocation(string catalogPath) { return default(IDataset); }
        public bool FieldExists(IGPValue gpValue, IField field) { return default(bool); }
        public void SetMessageText(esriGPMessageType messageType, int errorId, string text, int position, IGPMessages messages) { }
        public void SetMessage1Args(esriGPMessageType messageType, int errorId, string arg1, int position, IGPMessages messages) { }
    }
}
