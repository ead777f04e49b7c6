// Stand-in for the host's API (ESRI.ArcGIS.Carto.IGraphicSnapEnvironment): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IGraphicSnapEnvironment
    {
        double SnapTolerance { get; set; }
        int SnapAgentOrder { get; set; }
        int SnapAgentCount { get; }
        IGraphicSnap get_SnapAgent(int Index);
        void AddSnapAgent(IGraphicSnap snapAgent);
        void ClearSnapAgents();
    }
}
