// Stand-in for the host's API (ESRI.ArcGIS.SystemUI.IItemDef): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.SystemUI
{
    public interface IItemDef
    {
        string ID { get; set; }
        bool Group { get; set; }
        int SubType { get; set; }
    }
}
