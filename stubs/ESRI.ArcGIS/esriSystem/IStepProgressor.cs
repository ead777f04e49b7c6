// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IStepProgressor): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IStepProgressor : IProgressor
    {
        int MaxRange { get; set; }
        int MinRange { get; set; }
        int Position { get; set; }
        int StepValue { get; set; }
        int OffsetPosition(int offsetValue);
    }
}
