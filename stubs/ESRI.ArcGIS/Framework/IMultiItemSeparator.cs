// Stand-in for the host's API (ESRI.ArcGIS.Framework.IMultiItemSeparator): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface IMultiItemSeparator
    {
        bool get_Separator(int index);
    }
}
