// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFeature): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFeature : IObject
    {
        new IObjectClass Class { get; }
        IEnvelope Extent { get; }
        esriFeatureType FeatureType { get; }
        new IFields Fields { get; }
        new bool HasOID { get; }
        new int OID { get; }
        IGeometry Shape { get; set; }
        IGeometry ShapeCopy { get; }
        new ITable Table { get; }
        new void Delete();
        new void Store();
        new object get_Value(int Index);
        new void set_Value(int Index, object Value);
    }
}
