// Stand-in for the host's API (ESRI.ArcGIS.SystemUI.IMenuDef): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.SystemUI
{
    public interface IMenuDef
    {
        string Caption { get; }
        int ItemCount { get; }
        string Name { get; }
        void GetItemInfo(int pos, IItemDef itemDef);
    }
}
