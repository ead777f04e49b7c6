// Stand-in for the host's API (ESRI.ArcGIS.Geometry.AngularUnitClass): a plain class written from the suite's calls; no GIS engine. Keeps the unit that is defined.
namespace ESRI.ArcGIS.Geometry
{
    public class AngularUnitClass : IAngularUnit, IAngularUnitEdit
    {
        public void DefineEx(string Name, string Alias, string abbreviation, string remarks, ref double RadiansPerUnit) { this.Name = Name; this.RadiansPerUnit = RadiansPerUnit; }
        public double RadiansPerUnit { get; set; }
        public string Name { get; set; }
        public int FactoryCode { get; set; }
    }
}
