/*
 * Describes resolution as an equivalent scale and a distance. The constructor creates both
 * objects, so neither property is null on a new instance, and the scale's denominator starts at 0.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MD_Resolution
    {
        private MD_RepresentativeFraction _equivalentScale;
        private Distance _distance;

        public MD_Resolution()
        {
            _equivalentScale = new MD_RepresentativeFraction();
            _distance = new Distance();
        }

        public MD_RepresentativeFraction EquivalentScale
        {
            get { return _equivalentScale; }
            set { _equivalentScale = value; }
        }
        public Distance Distance
        {
            get { return _distance; }
            set { _distance = value; }
        }
    }

}
