/*
 * Holds a raster tile's position, width, height and float pixel grid.
 */
namespace SoldeVik.Algorithms.Core
{
    public class RasterTile
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float[,] Pixels { get; set; }    
    }
}
