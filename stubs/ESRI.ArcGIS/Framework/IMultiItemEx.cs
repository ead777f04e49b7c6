// Stand-in for the host's API (ESRI.ArcGIS.Framework.IMultiItemEx): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface IMultiItemEx
    {
        int get_ItemHelpContextID(int index);
        string get_ItemHelpFile(int index);
        string get_ItemMessage(int index);
    }
}
