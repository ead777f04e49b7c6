// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ISpatialReference): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReference : ISpatialReferenceInfo
    {
        string Name { get; }
        int FactoryCode { get; }
        int SpatialReferenceImpl { get; }
        void GetDomain(out double XMin, out double XMax, out double YMin, out double YMax);
        void IsPrecisionEqual(ISpatialReference otherSR, out bool IsPrecisionEqual);
        string Abbreviation { get; }
        string Alias { get; }
        string Remarks { get; }
    }
}
