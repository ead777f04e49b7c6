// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRowChanges): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRowChanges
    {
        object get_OriginalValue(int Index);
        bool get_ValueChanged(int Index);
    }
}
