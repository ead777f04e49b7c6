/*
 * Grid spatial representation for georeferenceable data. It adds control-point and
 * orientation-parameter availability flags, an orientation description, georeferenced parameters
 * held as one Record and a list of parameter citations. The inherited grid fields also apply.
 * Without a constructor, ParameterCitation and OrientationParameterDescription start null and the
 * remaining fields keep their type defaults.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_Georeferenceable (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_Georeferenceable : MD_GridSpatialRepresentation
    {
        private NapBoolean _controlPointAvailability;
        private NapBoolean _orientationParameterAvailability;
        private NapString _orientationParameterDescription;
        private Record _georeferencedParameters;
        private List<CI_Citation> _parameterCitation;

        public NapBoolean ControlPointAvailability { get { return _controlPointAvailability; } set { _controlPointAvailability = value; } }
        public NapBoolean OrientationParameterAvailability { get { return _orientationParameterAvailability; } set { _orientationParameterAvailability = value; } }
        public NapString OrientationParameterDescription { get { return _orientationParameterDescription; } set { _orientationParameterDescription = value; } }
        public Record GeoreferencedParameters { get { return _georeferencedParameters; } set { _georeferencedParameters = value; } }
        public List<CI_Citation> ParameterCitation { get { return _parameterCitation; } set { _parameterCitation = value; } }
    }
}
