// Stand-in for the host's API (ESRI.ArcGIS.Carto.ILegendGroup): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface ILegendGroup
    {
        bool Visible { get; set; }
    }
}
