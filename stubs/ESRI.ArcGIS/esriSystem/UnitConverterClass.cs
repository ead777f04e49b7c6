// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.UnitConverterClass): a plain class written from the suite's calls; no GIS engine. Converts between the linear units by their length in meters.
namespace ESRI.ArcGIS.esriSystem
{
    public class UnitConverterClass : IUnitConverter
    {
        private static readonly double[] MetersPerUnit = { double.NaN, 0.0254, 0.0254 / 72, 0.3048, 0.9144, 1609.344, 1852, 0.001, 0.01, 1, 1000, double.NaN, 0.1 };

        public double ConvertUnits(double dValue, esriUnits inUnits, esriUnits outUnits) => inUnits == outUnits ? dValue : dValue * MetersPerUnit[(int)inUnits] / MetersPerUnit[(int)outUnits];
    }
}
