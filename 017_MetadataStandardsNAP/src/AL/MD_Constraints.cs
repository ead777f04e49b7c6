/*
 * Holds a list of use-limitation texts. The constructor starts the list empty so entries can be
 * added at once, though the setter still accepts null.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_Constraints (constraints.md)
    /// </summary>
    [System.Serializable]
    public class MD_Constraints
    {
        private List<NapString> _useLimitation;

        public List<NapString> UseLimitation { get { return _useLimitation; } set { _useLimitation = value; } }

        public MD_Constraints()
        {
            _useLimitation = new List<NapString>();
        }
    }
}
