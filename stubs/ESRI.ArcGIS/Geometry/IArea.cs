// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IArea): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IArea
    {
        IPoint Centroid { get; }
        IPoint LabelPoint { get; }

        double Area { get; }
        void QueryCentroid(IPoint Center);
        void QueryLabelPoint(IPoint LabelPoint);
    }
}
