using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    /// <summary>Parameters controlling IDW calculations.</summary>
    internal sealed class IdwParameters
    {
        private readonly double power;
        private int cellSize;
        private SoldeVik.IxdaVan.Core.Enums.IDWAlgorithmType searchAlgorithm;

        /// <summary>Constructor.</summary>
        /// <param name="searchAlgorithm">Search algorithm.</param>
        /// <param name="cellSize">Maximum number of points.</param>
        /// <param name="lcPointMinDistance">Minimum distance to point.</param>
        /// <param name="lcPointsMaxDistance">Maximum distance to points.</param>
        /// <param name="power">Power parameter of the IDW function.</param>
        public IdwParameters(SoldeVik.IxdaVan.Core.Enums.IDWAlgorithmType searchAlgorithm, int cellSize, double lcPointMinDistance, double lcPointsMaxDistance, double power)
        {
            this.power = power;
            this.cellSize = cellSize;
            this.searchAlgorithm = searchAlgorithm;
        }

        /// <summary>Reference scale.</summary>
        public static int ReferenceScale
        {
            get
            {
                return 1000;
            }
        }

        /// <summary>Scale factor.</summary>
        public static double ScaleFactor
        {
            get
            {
                return 0.75;
            }
        }

        /// <summary>Default exponent.</summary>
        public static double DefaultExponent
        {
            get
            {
                return 0.5;
            }
        }

        /// <summary>Gets the number of levels for the given count and exponent.</summary>
        /// <param name="cellSize">Requested count.</param>
        /// <param name="power">Exponent.</param>
        /// <returns>Number of levels, at least 1 for counts of 1000 and more.</returns>
        public static int PyramidLevelCount(int cellSize, double power)
        {
            if (cellSize < 1000)
            {
                return cellSize;
            }

            double num2 = System.Math.Log(1000.0 / cellSize, 0.75);
            int num = (int)(System.Math.Pow(power, num2) * cellSize);
            if (num <= 1)
            {
                return 1;
            }

            return num;
        }

        /// <summary>Gets the number of neighbors for the given count and exponent.</summary>
        /// <param name="cellSize">Requested count.</param>
        /// <param name="power">Exponent, greater than 0 and not greater than 1.</param>
        /// <returns>Number of neighbors, not greater than the requested count.</returns>
        public static int ComputeNeighborCount(int cellSize, double power)
        {
            if (power > 1.0 || power <= 0.0)
            {
                throw new ArgumentOutOfRangeException(StringLookup.Decrypt("", 59511), power, StringLookup.Decrypt("", 58555));
            }

            double levels = PyramidLevelCount(cellSize, power);
            int num = (int)System.Math.Floor(cellSize / levels * cellSize / levels);
            if (num >= cellSize)
            {
                return cellSize;
            }

            return num;
        }

        /// <summary>IDW power.</summary>
        public double Power => power;

        /// <summary>Maximum number of points.</summary>
        public int MaxPoints => cellSize;

        /// <summary>IDW search algorithm.</summary>
        public SoldeVik.IxdaVan.Core.Enums.IDWAlgorithmType Algorithm => searchAlgorithm;
    }

    /// <summary>Feature layer to rasterize.</summary>
    internal class LayerSource
    {
        private readonly IFeatureLayer layer;
        private readonly bool ignoreSelection;
        private readonly string columnName;
        private readonly ILayer rasterLayer;
        private readonly bool rasterLayerCreated;
        private readonly int columnIndex = -1;

        /// <summary>Gets the wrapped feature layer.</summary>
        public IFeatureLayer FeatureLayer => layer;

        /// <summary>Gets the value column name.</summary>
        public string FieldName
        {
            get
            {
                return columnName;
            }
        }

        /// <summary>Gets the value column index.</summary>
        public int FieldIndex
        {
            get
            {
                return columnIndex;
            }
        }

        /// <summary>Gets the selection flag passed on creation.</summary>
        public bool IgnoreSelection
        {
            get
            {
                return ignoreSelection;
            }
        }

        /// <summary>Gets the associated layer if any.</summary>
        public ILayer ParentLayer => rasterLayer;

        /// <summary>Gets the flag passed together with the associated layer.</summary>
        public bool AutoRefresh => rasterLayerCreated;

        /// <summary>Initializes a new instance of the <see cref="LayerSource"/> class.</summary>
        /// <param name="featureClass">The point feature class.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="rasterLayer">The associated layer.</param>
        /// <param name="rasterLayerCreated">The flag for the associated layer.</param>
        public LayerSource(IFeatureClass featureClass, string columnName, ILayer rasterLayer = null, bool rasterLayerCreated = true)
        {
            if (featureClass == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 57477));
            }

            if (((IGeoDataset)featureClass).Extent.IsEmpty)
            {
                throw new ArgumentException(StringLookup.Decrypt("", 61368), StringLookup.Decrypt("", 57477));
            }

            int num = featureClass.FindField(columnName);
            if (num < 0)
            {
                throw new ArgumentException(StringLookup.Decrypt("", 60281), StringLookup.Decrypt("", 58857));
            }

            if (featureClass.ShapeFieldName == columnName)
            {
                if (!featureClass.Fields.get_Field(num).GeometryDef.HasZ)
                {
                    throw new ArgumentException(StringLookup.Decrypt("", 60839), StringLookup.Decrypt("", 58857));
                }
            }

            if (featureClass.ShapeType != esriGeometryType.esriGeometryPoint)
            {
                throw new ArgumentException(StringLookup.Decrypt("", 63439));
            }

            this.layer = SoldeVik.Utils.AL.TableUtils.ToAttributeTable((ITable)featureClass) as IFeatureLayer;
            this.columnName = columnName;
            this.columnIndex = num;
            this.ignoreSelection = false;
            this.rasterLayer = rasterLayer;
            this.rasterLayerCreated = rasterLayerCreated;
        }

        /// <summary>Initializes a new instance of the <see cref="LayerSource"/> class.</summary>
        /// <param name="layer">The feature layer.</param>
        /// <param name="isSelectedElements">The selection flag.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="rasterLayer">The associated layer.</param>
        /// <param name="rasterLayerCreated">The flag for the associated layer.</param>
        public LayerSource(IFeatureLayer layer, bool isSelectedElements, string columnName, ILayer rasterLayer = null, bool rasterLayerCreated = true)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 63222));
            }

            if (layer.AreaOfInterest.IsEmpty)
            {
                throw new ArgumentException(StringLookup.Decrypt("", 61623), StringLookup.Decrypt("", 63222));
            }

            int columnIndex = ((ITable)layer).FindField(columnName);
            if (columnIndex < 0)
            {
                throw new ArgumentException(StringLookup.Decrypt("", 60281), StringLookup.Decrypt("", 58857));
            }

            this.layer = layer;
            this.columnName = columnName;
            this.columnIndex = columnIndex;
            this.ignoreSelection = isSelectedElements;
            this.rasterLayer = rasterLayer;
            this.rasterLayerCreated = rasterLayerCreated;
        }
    }
}
