// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IGPDataType): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGPDataType
    {
        string Name { get; }
        string DisplayName { get; }
        UID ControlCLSID { get; }
        IName FullName { get; }
        int HelpContext { get; }
        string HelpFile { get; }
        string MetadataFile { get; }
        IGPValue CreateValue(string text);
        IGPMessage ValidateDataType(IGPDataType type);
        IGPMessage ValidateValue(IGPValue value, IGPDomain domain);
    }
}
