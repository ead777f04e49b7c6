// Stand-in for the host's API (ESRI.ArcGIS.Geometry.UnknownCoordinateSystemClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public class UnknownCoordinateSystemClass : IUnknownCoordinateSystem, IControlPrecision2, IESRISpatialReferenceGEN, IClone
    {
        public string Name { get; set; }
        public int FactoryCode { get; set; }
        public int SpatialReferenceImpl { get; set; }
        public void GetDomain(out double XMin, out double XMax, out double YMin, out double YMax) { XMin = default; XMax = default; YMin = default; YMax = default; }
        public void IsPrecisionEqual(ISpatialReference otherSR, out bool IsPrecisionEqual) { IsPrecisionEqual = default; }
        public bool IsHighPrecision { get; set; }
        public void ExportToESRISpatialReference(out string str, out int cBytesWrote) { str = default; cBytesWrote = default; }
        public IClone Clone() { return default; }
        public bool IsEqual(IClone other) { return default; }

        public string Abbreviation { get; set; }
        public string Alias { get; set; }
        public string Remarks { get; set; }
        public bool IsIdentical(IClone other) { return default(bool); }

        public void Assign(IClone src) { }

        public void SetDefaultMResolution() { }
        public void SetDefaultXYResolution() { }
        public void SetDefaultZResolution() { }
    }
}
