// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFieldsEdit): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFieldsEdit : IFields
    {
        void AddField(IField Field);
    }
}
