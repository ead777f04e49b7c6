// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IAttachment): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IAttachment
    {
        int AttachmentID { get; }
        string Name { get; set; }
        int Size { get; }
        string ContentType { get; set; }
        IMemoryBlobStream Data { get; set; }
    }
}
