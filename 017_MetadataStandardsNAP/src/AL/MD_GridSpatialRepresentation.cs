/*
 * Base grid description shared by MD_Georectified and MD_Georeferenceable: a dimension count,
 * per-axis MD_Dimension entries, a cell geometry code and a transformation-parameter availability
 * flag. The setters keep NumberOfDimensions and the axis list independent, so a count of 2 with
 * three axis entries is stored as given.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_GridSpatialRepresentation (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_GridSpatialRepresentation
    {
        private NapInteger _numberOfDimensions;
        private List<MD_Dimension> _axisDimensionProperties;
        private Standards.NAP.General.MD_CellGeometryCode _cellGeometry;
        private NapBoolean _transformationParameterAvailability;

        public NapInteger NumberOfDimensions { get { return _numberOfDimensions; } set { _numberOfDimensions = value; } }
        public List<MD_Dimension> AxisDimensionProperties { get { return _axisDimensionProperties; } set { _axisDimensionProperties = value; } }
        public General.MD_CellGeometryCode CellGeometry { get { return _cellGeometry; } set { _cellGeometry = value; } }
        public NapBoolean TransformationParameterAvailability { get { return _transformationParameterAvailability; } set { _transformationParameterAvailability = value; } }
    }
}
