// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IPixelBlock3): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IPixelBlock3 : IPixelBlock
    {
        object get_PixelData(int plane);
        void set_PixelData(int plane, object value);
    }
}
