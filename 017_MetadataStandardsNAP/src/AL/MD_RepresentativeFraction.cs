/*
 * Stores a scale as the denominator of a fraction. The constructor creates a NapInteger holding
 * default(int), so an unset scale reads as 0 rather than null.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MD_RepresentativeFraction
    {
        private NapInteger _denominator;

        public MD_RepresentativeFraction()
        {
            _denominator = new NapInteger();
        }
        public NapInteger Denominator
        {
            get { return _denominator; }
            set { _denominator = value; }
        }
    }
}
