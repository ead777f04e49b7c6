/*
 * A settable parameter object that implements IDisperseParameters. It carries the input layer and
 * selection flag, tolerance, radius and pattern, the field indexes, two output feature classes, a
 * field mapping and a dictionary of output geometries keyed by integer. Each property only reads
 * and writes its own backing field, with no validation or defaults beyond the type defaults.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Tools.DispersePoints;

namespace SoldeVik.IxdaVan.Tools.Interactive
{
    public class DisperseParameters : IDisperseParameters
    {
        /// <summary>
        /// Stays null until a caller assigns it, like the other reference-typed members here, so
        /// whoever builds this object must fill every member a consumer reads.
        /// </summary>
        private IFeatureLayer _InputLayer;
        public IFeatureLayer InputLayer { get { return _InputLayer; } set { _InputLayer = value; } }

        private bool _UseSelectedFeatures;
        public bool UseSelectedFeatures { get { return _UseSelectedFeatures; } set { _UseSelectedFeatures = value; } }

        private double _RealTolerance;
        public double RealTolerance { get { return _RealTolerance; } set { _RealTolerance = value; } }

        private double _RealDisperseRadius;
        public double RealDisperseRadius { get { return _RealDisperseRadius; } set { _RealDisperseRadius = value; } }

        private DispersePattern _Pattern;
        public DispersePattern Pattern { get { return _Pattern; } set { _Pattern = value; } }

        /// <summary>
        /// Index fields default to 0, which is itself a valid index, so an unassigned index cannot
        /// be told apart from one set to the first field.
        /// </summary>
        private int _OIDFieldIndex;
        public int OIDFieldIndex { get { return _OIDFieldIndex; } set { _OIDFieldIndex = value; } }

        private int _XFieldIndex;
        public int XFieldIndex { get { return _XFieldIndex; } set { _XFieldIndex = value; } }

        private int _YFieldIndex;
        public int YFieldIndex { get { return _YFieldIndex; } set { _YFieldIndex = value; } }

        private IFeatureClass _OutputPointsFC;
        public IFeatureClass OutputPointsFC { get { return _OutputPointsFC; } set { _OutputPointsFC = value; } }

        private IFeatureClass _OutputLinesFC;
        public IFeatureClass OutputLinesFC { get { return _OutputLinesFC; } set { _OutputLinesFC = value; } }

        private List<int> _FieldMapping;
        public List<int> FieldMapping { get { return _FieldMapping; } set { _FieldMapping = value; } }

        /// <summary>
        /// The setter stores the caller's dictionary reference, so changes through either reference
        /// are seen by the other.
        /// </summary>
        private Dictionary<int, IGeometry> _OutputPoints;
        public Dictionary<int, IGeometry> OutputPoints { get { return _OutputPoints; } set { _OutputPoints = value; } }
    }
}
