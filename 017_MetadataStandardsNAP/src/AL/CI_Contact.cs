/*
 * Groups the contact channels for a party (telephone, address, online resource, service hours and
 * instructions) as a serializable holder that CI_ResponsibleParty creates for each new instance.
 */
using System;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class CI_Contact
    {
        /// <summary>
        /// None of these fields is initialized, so every member of a freshly built contact is null
        /// until assigned. Callers must check before reading nested values.
        /// </summary>
        CI_Telephone _phone;
        CI_Address _address;
        CI_OnlineResource _onlineResource;
        NapString _hoursOfService;
        NapString _contactInstructions;

        public CI_Telephone Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        public CI_Address Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public CI_OnlineResource OnlineResource
        {
            get { return _onlineResource; }
            set { _onlineResource = value; }
        }

        public NapString HoursOfService
        {
            get { return _hoursOfService; }
            set { _hoursOfService = value; }
        }

        public NapString ContactInstructions
        {
            get { return _contactInstructions; }
            set { _contactInstructions = value; }
        }
    }
}
