// Stand-in for the host's API (ESRI.ArcGIS.Carto.IPageLayout3): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IPageLayout3
    {
        bool DelayEvents { get; set; }
    }
}
