// Stand-in for the host's API (ESRI.ArcGIS.Carto.ILegendInfo): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface ILegendInfo
    {
        int LegendGroupCount { get; }
        ILegendGroup get_LegendGroup(int Index);
    }
}
