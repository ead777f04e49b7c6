// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IAttachmentManager): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IAttachmentManager
    {
        IEnumAttachment GetAttachmentsByAttachmentIDs(ILongArray attachmentIds, bool infoOnly);
        IEnumAttachment GetAttachmentsByParentIDs(ILongArray parentIds, bool infoOnly);
        void AddAttachment(int parentId, IAttachment attachment);
        void UpdateAttachment(IAttachment attachment);
        void DeleteAttachment(int attachmentId);
    }
}
