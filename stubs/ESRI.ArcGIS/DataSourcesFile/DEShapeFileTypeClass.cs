// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesFile.DEShapeFileTypeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace ESRI.ArcGIS.DataSourcesFile
{
    /// <summary>
    /// No datasets are opened here: a text makes no value of this type.
    /// </summary>
    public class DEShapeFileTypeClass : GPDataTypeBase
    {
        public override string Name => "DEShapeFile";
        public override IGPValue CreateValue(string text) => null;
    }
}
