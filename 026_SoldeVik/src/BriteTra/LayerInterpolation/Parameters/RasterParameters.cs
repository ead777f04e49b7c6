namespace BriteTra.LayerInterpolation.Parameters
{
    using System;
    using System.Data;
    using System.Text;

    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;

    using Microsoft.Win32;
    using System.Runtime.InteropServices;
    using RasterType = LayerInterpolator.RasterType;

    /// <summary>
    /// Парамеры интерполяции для записи результирующей поверхности в растр
    /// </summary>
    [Guid("a296bdc6-c9bd-45ef-8361-b0246a3c6d75")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class RasterParameters : IRasterParameters
    {
        /// <summary>
        /// Путь к папке, в которой будет записан растр
        /// </summary>
        private readonly string workspacePath;
        /// <summary>
        /// Название растра
        /// </summary>
        private readonly string rasterName;
        /// <summary>
        /// Обрабатываемая область
        /// </summary>
        private readonly IEnvelope envelope;
        private readonly RasterType outputRasterType = RasterType.ImagineImage;
        private readonly double cellSize = 50;

        /// <summary>
        /// Параметры интерполяции для записи растра
        /// </summary>
        /// <param name="workspacePath">Путь к папке, в которой будет записан растр</param>
        /// <param name="rasterName">Название растра</param>
        /// <param name="envelope">Обрабатываемая область</param>
        /// <param name="outputRasterType">Тип результирующего растра</param>
        /// <param name="cellSize">Размер стороны ячейки растра</param>
        internal RasterParameters(string workspacePath, string rasterName, IEnvelope envelope, RasterType outputRasterType, double cellSize)
        {
            // An empty extent is rejected like a missing one, both with ArgumentNullException, so
            // XCells and YCells never work on an empty envelope.
            if (envelope == null || envelope.IsEmpty) throw new ArgumentNullException(ResManager.ResManager.GetString(30140));
            this.workspacePath = workspacePath;
            this.rasterName = rasterName;
            this.outputRasterType = outputRasterType;
            this.cellSize = cellSize;
            // The extent is cloned so later edits to the caller's envelope cannot shift the raster
            // this object describes.
            this.envelope = (IEnvelope)((IClone)envelope).Clone();
        }

        /// <summary>
        /// Получить максимально возможное разрешение растра.
        /// </summary>
        /// <returns>Максимально возможное разрешение растра. Растры размером более чем 4096 * 4096 пикселей
        /// получаются слишком огромными и не умещаются в RAM при последующей обработке.</returns>
        public static int GetMaxResolution()
        {
            // Cap on cells per side. Per the summary, rasters larger than 4096 × 4096 are too
            // large for later processing in memory.
            return 4096;
        }

        /// <summary>
        /// Получить количество ячеек растра.
        /// </summary>
        /// <param name="length">Длина в метрах.</param>
        /// <param name="cellSize">Размер стороны ячейки в метрах.</param>
        /// <returns>Количество ячеек растра.</returns>
        public static int CalculateCellsCount(double length, double cellSize)
        {
            // A zero cell size yields 0 cells rather than a division by zero.
            if (cellSize == 0)
                return 0;
            // Rounds half up to the nearest whole cell. For example, 1020 m at 50 m gives 20.4, so
            // 20 cells, and 1025 m gives 20.5, so 21. XCells and YCells round the same way but
            // have no zero guard.
            return (int)Math.Floor(length / cellSize + 0.5);
        }
        #region IRasterParameters members
        /// <summary>
        /// Тип растра
        /// </summary>
        public RasterType OutputRasterType
        { get { return outputRasterType; } }

        /// <summary>
        /// Путь к папке, в которой будет записан растр
        /// </summary>
        public string WorkspacePath
        { get { return workspacePath; } }

        /// <summary>
        /// Название растра
        /// </summary>
        public string RasterName
        { get { return rasterName; } }

        /// <summary>
        /// Является ли растр постоянным
        /// </summary>
        public bool Permanent
        { get { return true; } }

        /// <summary>
        /// Обрабатываемая область
        /// </summary>
        public IEnvelope Envelope
        { get { return envelope; } }

        /// <summary>
        /// Размер ячейки
        /// </summary>
        public double CellSize
        { get { return cellSize; } }

        /// <summary>
        /// Тип данных в ячейках результирующего растра.
        /// </summary>
        public rstPixelType PixelType
        { get { return rstPixelType.PT_FLOAT; } }

        /// <summary>
        /// Количество ячеек растра по X
        /// </summary>
        public int XCells
        { get { return (int)Math.Floor(envelope.Width / CellSize + 0.5); } }

        /// <summary>
        /// Количество ячеек растра по Y
        /// </summary>
        public int YCells
        { get { return (int)Math.Floor(envelope.Height / CellSize + 0.5); } }
        #endregion
    }
}
