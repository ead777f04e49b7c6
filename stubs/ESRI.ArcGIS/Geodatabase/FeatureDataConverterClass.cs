// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.FeatureDataConverterClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public class FeatureDataConverterClass : IFeatureDataConverter
    {
        public IEnumInvalidObject ConvertTable(IDatasetName InputDatasetName, IQueryFilter InputQueryFilter, IDatasetName outputDatasetName, IFields OutputFields, string ConfigKey, int FlushInterval, int parentHWnd) { return default; }
    }
}
