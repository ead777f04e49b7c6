// Stand-in for the host's API (ESRI.ArcGIS.Geometry.LinearUnitClass): a plain class written from the suite's calls; no GIS engine. Keeps the unit that is defined.
namespace ESRI.ArcGIS.Geometry
{
    public class LinearUnitClass : ILinearUnit, ILinearUnitEdit
    {
        public void DefineEx(string Name, string Alias, string abbreviation, string remarks, ref double MetersPerUnit) { this.Name = Name; this.MetersPerUnit = MetersPerUnit; }
        public double MetersPerUnit { get; set; }
        public string Name { get; set; }
        public int FactoryCode { get; set; }
    }
}
