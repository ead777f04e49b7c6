/*
 * Pairs a distributor's contact with a list of standard order processes. The constructor creates
 * both, so neither is null on a new instance.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_Distributor (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_Distributor
    {
        private CI_ResponsibleParty _distributorContact;
	    /// <summary>
	    /// The order processes are exposed through the property named Version.
	    /// </summary>
	    private List<MD_StandardOrderProcess> _version;

        public MD_Distributor()
        {
            _distributorContact = new CI_ResponsibleParty();
            _version = new List<MD_StandardOrderProcess>();
        }

	    public CI_ResponsibleParty DistributorContact { get { return _distributorContact; } set { _distributorContact = value; } }
        public List<MD_StandardOrderProcess> Version { get { return _version; } set { _version = value; } }
    }
}
