// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPDataTypeBase): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geoprocessing
{
    /// <summary>
    /// Stand-in helper: what the stand-in's data types share. A type checks a value by its data type's name.
    /// </summary>
    public abstract class GPDataTypeBase : IGPDataType
    {
        public abstract string Name { get; }
        public virtual string DisplayName => Name.StartsWith("GP") ? Name.Substring(2) : Name;
        public UID ControlCLSID => null;
        public IName FullName => null;
        public int HelpContext => 0;
        public string HelpFile => null;
        public string MetadataFile => null;
        public abstract IGPValue CreateValue(string text);

        public IGPMessage ValidateDataType(IGPDataType type) =>
            type?.Name == Name ? null : new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, Description = type?.Name };

        public IGPMessage ValidateValue(IGPValue value, IGPDomain domain) =>
            value?.DataType?.Name == Name
                ? domain?.MemberOf(value)
                : new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, Description = value?.GetAsText() };
    }
}
