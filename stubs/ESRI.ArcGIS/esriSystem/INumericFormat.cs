// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.INumericFormat): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface INumericFormat : INumberFormat
    {
        esriNumericAlignmentEnum AlignmentOption { get; set; }
        int AlignmentWidth { get; set; }
        esriRoundingOptionEnum RoundingOption { get; set; }
        int RoundingValue { get; set; }
        bool ShowPlusSign { get; set; }
        bool UseSeparator { get; set; }
        bool ZeroPad { get; set; }
    }
}
