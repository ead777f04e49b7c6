// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFieldError): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFieldError
    {
        int FieldIndex { get; }
        esriFieldNameErrorType FieldError { get; }
    }
}
