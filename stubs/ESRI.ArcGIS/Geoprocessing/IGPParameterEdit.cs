// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPParameterEdit): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPParameterEdit
    {
        string Name { get; set; }
        string DisplayName { get; set; }
        IGPDataType DataType { get; set; }
        IGPValue Value { get; set; }
        esriGPParameterDirection Direction { get; set; }
        esriGPParameterType ParameterType { get; set; }
        IGPDomain Domain { get; set; }
        bool Enabled { get; set; }
        bool Altered { get; set; }
        bool HasBeenValidated { get; set; }
        string Category { get; set; }
        IGPChoiceList ChoiceList { get; set; }
        UID ControlCLSID { get; set; }
        string DefaultEnvironmentName { get; set; }
        int DisplayOrder { get; set; }
        IEnumBSTR ParameterDependencies { get; set; }
    }
}
