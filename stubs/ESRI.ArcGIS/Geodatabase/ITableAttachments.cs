// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ITableAttachments): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ITableAttachments
    {
        bool HasAttachments { get; }
        void AddAttachments();
        IAttachmentManager AttachmentManager { get; }
    }
}
