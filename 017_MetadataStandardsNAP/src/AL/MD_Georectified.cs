/*
 * Grid spatial representation for georectified data. It adds check-point details, corner and
 * center points, a pixel orientation code and transformation dimension text to the inherited
 * dimension count, axis properties, cell geometry and transformation flag. No constructor is
 * defined, so the list fields start null and the others keep their type defaults.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_Georectified (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_Georectified : MD_GridSpatialRepresentation
    {
        private NapBoolean _checkPointAvailability;
        private NapString _checkPointDescription;
        /// <summary>
        /// No point count is enforced on the corner list here, and it must be assigned before
        /// points are added.
        /// </summary>
        private List<GM_Point> _cornerPoints;
        private GM_Point _centerPoint;
        private Standards.NAP.General.MD_PixelOrientationCode _pointInPixel;
        private NapString _transformationDimensionDescription;
	    /// <summary>
	    /// Unlike the single description above it, the mapping holds several NapString entries and
	    /// stays null until assigned.
	    /// </summary>
	    private List<NapString> _transformationDimensionMapping;

        public NapBoolean CheckPointAvailability { get { return _checkPointAvailability; } set { _checkPointAvailability = value; } }
        public NapString CheckPointDescription { get { return _checkPointDescription; } set { _checkPointDescription = value; } }
        public List<GM_Point> CornerPoints { get { return _cornerPoints; } set { _cornerPoints = value; } }
        public GM_Point CenterPoint { get { return _centerPoint; } set { _centerPoint = value; } }
        public General.MD_PixelOrientationCode PointInPixel { get { return _pointInPixel; } set { _pointInPixel = value; } }
        public NapString TransformationDimensionDescription { get { return _transformationDimensionDescription; } set { _transformationDimensionDescription = value; } }
	    public List<NapString> TransformationDimensionMapping { get { return _transformationDimensionMapping; } set { _transformationDimensionMapping = value; } }
    }
}
