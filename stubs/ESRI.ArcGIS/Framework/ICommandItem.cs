// Stand-in for the host's API (ESRI.ArcGIS.Framework.ICommandItem): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Framework
{
    public interface ICommandItem
    {
        string Caption { get; set; }
        ICommand Command { get; }
        bool Group { get; set; }
        UID ID { get; }
        int Index { get; }
        string Name { get; }
        string Tooltip { get; set; }
        esriCommandTypes Type { get; }
        void Execute();
        void Delete();
        void Refresh();
        void Reset();
    }
}
