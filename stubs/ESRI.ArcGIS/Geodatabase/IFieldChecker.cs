// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFieldChecker): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFieldChecker
    {
        IWorkspace InputWorkspace { get; set; }
        IWorkspace ValidateWorkspace { get; set; }
        void Validate(IFields Fields, out IEnumFieldError Error, out IFields FixedFields);
        int ValidateTableName(string TableName, out string FixedName);
    }
}
