// Stand-in for the host's API (ESRI.ArcGIS.Framework.ICommandItem): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public interface ICommandItem
    {
        bool Group { get; set; }
        UID ID { get; }
        int Index { get; }
        void Delete();
        void Refresh();
        void Reset();
    }
}
