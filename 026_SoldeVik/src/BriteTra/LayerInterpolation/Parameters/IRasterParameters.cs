using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace BriteTra.LayerInterpolation.Parameters
{
    /// <summary>
    /// The output raster that <see cref="LayerInterpolator"/> creates: where, its name and format, its extent and cells.
    /// </summary>
    [ComVisible(true)]
    public interface IRasterParameters
    {
        LayerInterpolator.RasterType OutputRasterType { get; }

        string WorkspacePath { get; }

        string RasterName { get; }

        bool Permanent { get; }

        IEnvelope Envelope { get; }

        double CellSize { get; }

        rstPixelType PixelType { get; }

        int XCells { get; }

        int YCells { get; }
    }
}
