// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ILinearUnitEdit): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ILinearUnitEdit
    {
        void DefineEx(string Name, string Alias, string abbreviation, string remarks, ref double MetersPerUnit);
    }
}
