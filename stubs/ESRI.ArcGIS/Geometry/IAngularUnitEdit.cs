// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IAngularUnitEdit): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IAngularUnitEdit
    {
        void DefineEx(string Name, string Alias, string abbreviation, string remarks, ref double RadiansPerUnit);
    }
}
