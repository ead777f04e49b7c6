// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFeatureDataConverter): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFeatureDataConverter
    {
        IEnumInvalidObject ConvertTable(IDatasetName InputDatasetName, IQueryFilter InputQueryFilter, IDatasetName outputDatasetName, IFields OutputFields, string ConfigKey, int FlushInterval, int parentHWnd);
    }
}
