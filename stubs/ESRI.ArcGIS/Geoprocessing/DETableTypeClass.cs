// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.DETableTypeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    /// <summary>
    /// No datasets are opened here: a text makes no value of this type.
    /// </summary>
    public class DETableTypeClass : GPDataTypeBase
    {
        public override string Name => "DETable";
        public override IGPValue CreateValue(string text) => null;
    }
}
