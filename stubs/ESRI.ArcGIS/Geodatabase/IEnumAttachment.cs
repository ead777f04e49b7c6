// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IEnumAttachment): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IEnumAttachment
    {
        IAttachment Next();
        void Reset();
    }
}
