// Stand-in for the host's API (ESRI.ArcGIS.Carto.ILayerExtensions): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface ILayerExtensions
    {
        int ExtensionCount { get; }
        object get_Extension(int Index);
        void AddExtension(object ext);
        void RemoveExtension(int Index);
    }
}
