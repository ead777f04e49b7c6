/*
 * Describes an offline storage medium: a name code, density values with their units, a volume
 * count, medium format codes and a free-text note. The constructor creates a default or empty
 * instance for every field except DensityUnits, so most properties are non-null on a new medium.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_Medium (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_Medium
    {
        private Standards.NAP.General.MD_MediumNameCode _name;
        private List<NapReal> _density;
        private NapString _densityUnits;
        private NapInteger _volumes;
        private List<Standards.NAP.General.MD_MediumFormatCode> _mediumFormat;
        private NapString _mediumNote;

        public MD_Medium()
        {
            _name = new Standards.NAP.General.MD_MediumNameCode();
            _density = new List<NapReal>();
            // DensityUnits alone starts null, so code that reads it must check it even though
            // Density starts as an empty list.
            _densityUnits = null;
            _volumes = new NapInteger();
            _mediumFormat = new List<Standards.NAP.General.MD_MediumFormatCode>();
            _mediumNote = new NapString();
        }

        public Standards.NAP.General.MD_MediumNameCode Name { get { return _name; } set { _name = value; } }
        public List<NapReal> Density { get { return _density; } set { _density = value; } }
        public NapString DensityUnits { get { return _densityUnits; } set { _densityUnits = value; } }
        public NapInteger Volumes { get { return _volumes; } set { _volumes = value; } }
        public List<Standards.NAP.General.MD_MediumFormatCode> MediumFormat { get { return _mediumFormat; } set { _mediumFormat = value; } }
        public NapString MediumNote { get { return _mediumNote; } set { _mediumNote = value; } }
    }
}
