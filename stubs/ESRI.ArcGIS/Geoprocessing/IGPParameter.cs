// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPParameter): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPParameter
    {
        string Name { get; }
        string DisplayName { get; }
        IGPDataType DataType { get; }
        IGPValue Value { get; }
        esriGPParameterDirection Direction { get; }
        esriGPParameterType ParameterType { get; }
        IGPDomain Domain { get; }
        bool Enabled { get; }
        bool Altered { get; }
        bool HasBeenValidated { get; }
        string Category { get; }
        IGPChoiceList ChoiceList { get; }
        UID ControlCLSID { get; }
        string DefaultEnvironmentName { get; }
        int DisplayOrder { get; }
        IEnumBSTR ParameterDependencies { get; }
    }
}
