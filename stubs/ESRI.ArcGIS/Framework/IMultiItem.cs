// Stand-in for the host's API (ESRI.ArcGIS.Framework.IMultiItem): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface IMultiItem
    {
        string Caption { get; }
        int HelpContextID { get; }
        string HelpFile { get; }
        string Message { get; }
        string Name { get; }
        int OnPopup(object hook);
        void OnItemClick(int index);
        int get_ItemBitmap(int index);
        string get_ItemCaption(int index);
        bool get_ItemChecked(int index);
        bool get_ItemEnabled(int index);
    }
}
