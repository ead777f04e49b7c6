// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.AttachmentClass): keeps what is set; its size is its data's.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public class AttachmentClass : IAttachment
    {
        public int AttachmentID { get; set; }
        public string Name { get; set; }
        public string ContentType { get; set; }
        public IMemoryBlobStream Data { get; set; }
        public int Size => (Data as MemoryBlobStreamClass)?.Bytes.Count ?? 0;
    }
}
