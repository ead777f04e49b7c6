// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IEnumVertex): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IEnumVertex
    {
        void Next(out IPoint outVertex, out int partIndex, out int vertexIndex);
        void put_Z(double Z);
        void Reset();
    }
}
