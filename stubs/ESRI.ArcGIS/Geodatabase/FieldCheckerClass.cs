// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.FieldCheckerClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public class FieldCheckerClass : IFieldChecker, FieldChecker
    {
        public IWorkspace InputWorkspace { get; set; }
        public IWorkspace ValidateWorkspace { get; set; }
        public void Validate(IFields Fields, out IEnumFieldError Error, out IFields FixedFields) { Error = default; FixedFields = default; }
        public int ValidateTableName(string TableName, out string FixedName) { FixedName = default; return default; }
    }
}
