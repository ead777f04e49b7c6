// Stand-in for the host's API (ESRI.ArcGIS.SystemUI.IToolBarDef): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.SystemUI
{
    public interface IToolBarDef
    {
        string Caption { get; }
        int ItemCount { get; }
        string Name { get; }
        void GetItemInfo(int pos, IItemDef itemDef);
    }
}
