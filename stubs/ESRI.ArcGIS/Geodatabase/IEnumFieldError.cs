// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IEnumFieldError): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IEnumFieldError
    {
        IFieldError Next();
        void Reset();
    }
}
