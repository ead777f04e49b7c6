// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IRasterWorkspace2): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterWorkspace2 : IRasterWorkspace
    {
        IRasterDataset CreateRasterDataset(string Name, string Format, IPoint Origin, int ColumnCount, int RowCount, double cellSizeX, double cellSizeY, int numBands, rstPixelType PixelType, ISpatialReference SpatialReference, bool Permanent);
    }
}
