// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesFile.IGPLayer): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
    public interface IGPLayer : IGPValue
    {
        IDataElement DataElement { get; set; }
    }
}
