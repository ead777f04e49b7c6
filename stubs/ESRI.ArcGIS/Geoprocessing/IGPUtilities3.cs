// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPUtilities3): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

using ESRI.ArcGIS.DataSourcesFile;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPUtilities3
    {
        string Workspace { get; set; }
        IGPVariableManager VariableManager { get; set; }
        bool IsDatasetType(object unknown);
        IFeatureClass OpenFeatureClassFromString(string catalogPath);
        IName GetNameObjectFromLocation(string locationMoniker);
        object GetGxObject(IDataElement dataElement);
        IGPValue UnpackGPValue(object input);
        IDataset OpenDataset(IGPValue gpValue);
        bool Exists(IGPValue gpValue);
        IName CreateRasterDatasetName(string catalogPath);
        bool InApplication();
        ILayer FindMapLayer(string name);
        bool CanAddToMap();
        void RemoveInternalLayer(string name);
        void RemoveInternalLayerEx(ILayer layer);
        IGPValue MakeGPValueFromObject(object unk);
        void AddToMap(IGPValue gpValue, string name, bool temporary, object unkRenderer);
        IName CreateFeatureClassName(string catalogPath);
        IDataElement MakeDataElement(string catalogPath, IGPDataType dataType, IDEBrowseOptions expandOptions);
        void RemoveInternalTable(string name);
        IMap GetMap();
        object OpenFromString(string nameString);
        IRasterLayer OpenRasterLayerFromString(string catalogPath);
        IRasterDataset OpenRasterDatasetFromString(string catalogPath);
        void DecodeRasterLayer(IGPValue gpValue, out IRasterDataset rasterDataset);
        IRaster DecodeRaster(IGPValue gpValue);
        ILayer DecodeLayer(IGPValue gpValue);
        void DecodeFeatureLayer(IGPValue gpValue, out IFeatureClass featureClass, out IQueryFilter queryFilter);
        IEnvelope GetExtent(IGPValue gpValue, out esriGPExtentEnum extentType);
        void Delete(IGPValue gpValue);
        IDETable DecodeDETable(IGPValue gpValue);
        IGPTableView FindMapTable2(string name, out ITable table);
        IGPLayer FindMapLayer2(string name, out ILayer layer);
        void PackGPValue(IGPValue gpValue, object input);
        IGPValue CreateParameterValue(string text, IGPDataType dataType, esriGPParameterDirection direction);
        ITable FindMapTable(string name);
        void DecodeTableView(IGPValue gpValue, out ITable table, out IQueryFilter queryFilter);
        ILayer MakeLayer(IGPValue gpValue, string name, object unkRenderer);
        IFields GetFields(IGPValue gpValue);
        IName CreateParentFromCatalogPath(string catalogPath);
        ILayer OpenLayerFromLocation(string catalogPath);
        IGPLayer MakeGPLayerFromLayer(ILayer layer);
        void AddInternalLayer2(ILayer layer, IGPLayer gpLayer);
        IName CreateTableName(string catalogPath);
        ITable OpenTableFromString(string catalogPath);
        IDataElement MakeDataElementFromNameObject(IName name);
        IEnumLayer GetMapLayers();
        void RemoveInternalValues();
        IGPLayer MakeGPLayer(string catalogPath, IGPDataType dataType);
        IGPValue CreateFeatureLayer(string catalogPath);
        IGPValue GenerateDefaultOutputValue(IGPEnvironmentManager gpEnvironmentManager, string functionName, IGPParameter outputParameter, IGPValue inputGpValue, string extension, int outputFileBaseLimit);
        IField FindField(IGPValue gpValue, string name);
        IFeatureLayer OpenFeatureLayerFromString(string catalogPath);
        IDataset OpenDatasetFromLocation(string catalogPath);
        bool FieldExists(IGPValue gpValue, IField field);
    }
}
