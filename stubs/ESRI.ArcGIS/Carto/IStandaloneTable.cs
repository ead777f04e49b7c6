// Stand-in for the host's API (ESRI.ArcGIS.Carto.IStandaloneTable): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IStandaloneTable
    {
        string Name { get; set; }
        ITable Table { get; set; }
        bool Valid { get; }

        string DisplayField { get; set; }
    }
}
