// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPParameterClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPParameterClass : IGPParameter3, IGPParameterEdit3, IClone
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public IGPDataType DataType { get; set; }
        public IGPValue Value { get; set; }
        public esriGPParameterDirection Direction { get; set; }
        public esriGPParameterType ParameterType { get; set; }
        public IGPDomain Domain { get; set; }
        public bool Enabled { get; set; }
        public bool Altered { get; set; }
        public bool HasBeenValidated { get; set; }
        public string Category { get; set; }
        public IGPChoiceList ChoiceList { get; set; }
        public UID ControlCLSID { get; set; }
        public string DefaultEnvironmentName { get; set; }
        public int DisplayOrder { get; set; }
        public IEnumBSTR ParameterDependencies { get; set; }
        public bool Managed { get; set; }
        public IGPSchema Schema { get; set; }

        public void AddDependency(string name)
        {
            var dependencies = ParameterDependencies as EnumBSTRClass ?? new EnumBSTRClass();
            dependencies.Add(name);
            ParameterDependencies = dependencies;
        }

        public IClone Clone() => (IClone)MemberwiseClone();
        public bool IsEqual(IClone other) => ReferenceEquals(this, other);
        public bool IsIdentical(IClone other) { return default(bool); }

        public void Assign(IClone src) { }
    }
}
