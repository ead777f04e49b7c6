// Stand-in for the host's API (ESRI.ArcGIS.Framework.IDocumentDirty2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface IDocumentDirty2
    {
        void SetDirty();
    }
}
