/*
 * Keeps a list of responsible parties. The list is created once and the property has no setter, so
 * callers add or remove entries in place and can never swap the list.
 */
using System.Collections.Generic;
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// GeneralContacts respossibleparties.
    /// </summary>
    [System.Serializable]
    public class GeneralContactsData : AbstractData
    {
        private readonly List<CI_ResponsibleParty> _contacts;

        public List<CI_ResponsibleParty> Contacts
        {
            get { return _contacts; }
        }

        public GeneralContactsData()
        {
            _contacts = new List<CI_ResponsibleParty>();
        }
    }
}
