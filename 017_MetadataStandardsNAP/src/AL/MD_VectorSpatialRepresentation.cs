/*
 * Describes vector data by a topology level code and a list of MD_GeometricObjects, each entry
 * pairing a geometry type code with a count. The constructor creates a default code and an empty
 * list, so a new instance has no null member and entries can be added directly.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_VectorSpatialRepresentation (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_VectorSpatialRepresentation
    {
        private Standards.NAP.General.MD_TopologyLevelCode _topologyLevel;
        private List<MD_GeometricObjects> _geometricObjects;

        public MD_VectorSpatialRepresentation()
        {
            _topologyLevel = new Standards.NAP.General.MD_TopologyLevelCode();
            _geometricObjects = new List<MD_GeometricObjects>();
        }

        public Standards.NAP.General.MD_TopologyLevelCode TopologyLevel { get { return _topologyLevel; } set { _topologyLevel = value; } }
        public List<MD_GeometricObjects> GeometricObjects { get { return _geometricObjects; } set { _geometricObjects = value; } }
    }
}
