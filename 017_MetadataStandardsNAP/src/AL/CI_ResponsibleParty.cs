/*
 * Represents a party responsible for a resource through its names, contact details and role.
 * ToString gives the individual name alone, while CreateCaption picks the first non-empty name.
 */
using System;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class CI_ResponsibleParty
    {
        NapString _individualName;
        NapString _organizationName;
        NapString _positionName;
        /// <summary>
        /// Created up front so ContactInfo is not null on a new party, though the contact's own
        /// members start unset.
        /// </summary>
        CI_Contact _contactInfo = new CI_Contact();
        CI_RoleCode _role;

        public override string ToString()
        {
            return _individualName;
        }

        public NapString IndividualName
        {
            get { return _individualName; }
            set { _individualName = value; }
        }

        public NapString OrganizationName
        {
            get { return _organizationName; }
            set { _organizationName = value; }
        }

        public NapString PositionName
        {
            get { return _positionName; }
            set { _positionName = value; }
        }

        public CI_Contact ContactInfo
        {
            get { return _contactInfo; }
            set { _contactInfo = value; }
        }

        public CI_RoleCode Role
        {
            get { return _role; }
            set { _role = value; }
        }

        /// <summary>
        /// Checks the individual, organization, then position name. For example, with no individual
        /// name and organization "Survey" it returns "Survey", and with all three empty it falls
        /// back to the resource caption.
        /// </summary>
        public static string CreateCaption(CI_ResponsibleParty contact)
        {
            if (!string.IsNullOrEmpty(contact.IndividualName)) return contact.IndividualName;
            if (!string.IsNullOrEmpty(contact.OrganizationName)) return contact.OrganizationName;
            return !string.IsNullOrEmpty(contact.PositionName) ? contact.PositionName : Resources.DefaultContactCaption;
        }
    }
}
