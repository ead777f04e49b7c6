/*
 * Converts contact metadata between XML nodes and objects for responsible parties, contacts,
 * telephones and addresses. Each Parse method walks the direct children of the node it is given,
 * matches each child by local name, and fills a new object; children with other names are ignored.
 * Wrapper children such as contactInfo or phone hold the real element, which is found with
 * SelectSingleNode before being parsed. Each Write method checks its arguments, creates one
 * element under the given parent, and then adds child elements for the object's fields. Parsing
 * nests from ParseResponsibleParty into ParseContact and then into ParseTelephone and
 * ParseAddress, and writing nests the same way.
 */
namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
    {
        /// <summary>
        /// Throws on a null node. If a name such as individualName appears more than once, the
        /// later child overwrites the earlier value. Fields with no matching child keep whatever
        /// the CI_ResponsibleParty constructor set.
        /// </summary>
        private CI_ResponsibleParty ParseResponsibleParty(System.Xml.XmlNode node)
        {
            if (node == null)
                throw new System.ArgumentNullException();
            CI_ResponsibleParty x = new CI_ResponsibleParty();
            foreach (System.Xml.XmlNode childNode in node.ChildNodes)
            {
                // Matching uses LocalName, so the element's prefix plays no part, but the
                // comparison is exact and case-sensitive.
                string name = childNode.LocalName;
                if (name == "individualName")
                    x.IndividualName = ReadString(childNode);
                else if (name == "organisationName")
                    x.OrganizationName = ReadString(childNode);
                else if (name == "positionName")
                    x.PositionName = ReadString(childNode);
                else if (name == "contactInfo")
                {
                    // If contactInfo has no nap:CI_Contact inside it, ContactInfo is left
                    // unassigned rather than set to an empty contact.
                    System.Xml.XmlNode nd = SelectSingleNode(childNode, "nap:CI_Contact");
                    if (nd != null)
                        x.ContactInfo = ParseContact(nd);
                }
                else if (name == "role")
                    x.Role = ParseRoleCode(childNode);
            }
            return x;
        }

        /// <summary>
        /// The three name fields are written only when they are non-empty, so a null or empty name
        /// produces no element. contactInfo and role are always written.
        /// </summary>
        private void WriteResponsibleParty(System.Xml.XmlNode node, CI_ResponsibleParty x)
        {
            if (node == null)
                throw new System.ArgumentNullException();
            if (x == null)
                throw new System.ArgumentNullException();

            System.Xml.XmlNode nd = CreateNode(node, "nap:CI_ResponsibleParty", "nap:role", C.NAP_DEFAULT_PROFILE);
            if (!string.IsNullOrEmpty(x.IndividualName))
                WriteString(CreateNode(nd, "nap:CI_ResponsibleParty", "individualName", C.NAP_DEFAULT_PROFILE), x.IndividualName);
            if (!string.IsNullOrEmpty(x.OrganizationName))
                WriteString(CreateNode(nd, "nap:CI_ResponsibleParty", "organisationName", C.NAP_DEFAULT_PROFILE), x.OrganizationName);
            if (!string.IsNullOrEmpty(x.PositionName))
                WriteString(CreateNode(nd, "nap:CI_ResponsibleParty", "positionName", C.NAP_DEFAULT_PROFILE), x.PositionName);
            // ContactInfo must not be null here, because WriteContact throws ArgumentNullException
            // for a null contact.
            WriteContact(CreateNode(nd, "nap:CI_ResponsibleParty", "contactInfo", C.NAP_DEFAULT_PROFILE), x.ContactInfo);
            WriteRoleCode(CreateNode(nd, "nap:CI_ResponsibleParty", "role", C.NAP_DEFAULT_PROFILE), x.Role);
        }

        /// <summary>
        /// Follows the same pattern as ParseResponsibleParty. Phone, address and online resource
        /// are each read from their typed child element and left unset when that element is absent.
        /// The two text fields are read directly from the child.
        /// </summary>
        private CI_Contact ParseContact(System.Xml.XmlNode node)
        {
            if (node == null)
                throw new System.ArgumentNullException();
            CI_Contact x = new CI_Contact();
            foreach (System.Xml.XmlNode childNode in node.ChildNodes)
            {
                string name = childNode.LocalName;
                if (name == "phone")
                {
                    System.Xml.XmlNode nd = SelectSingleNode(childNode, "nap:CI_Telephone");
                    if (nd != null)
                        x.Phone = ParseTelephone(nd);
                }
                else if (name == "address")
                {
                    System.Xml.XmlNode nd = SelectSingleNode(childNode, "nap:CI_Address");
                    if (nd != null)
                        x.Address = ParseAddress(nd);
                }
                else if (name == "onlineResource")
                {
                    System.Xml.XmlNode nd = SelectSingleNode(childNode, "nap:CI_OnlineResource");
                    if (nd != null)
                        x.OnlineResource = ReadOnlineResource(nd);
                }
                else if (name == "hoursOfService")
                    x.HoursOfService = ReadString(childNode);
                else if (name == "contactInstructions")
                    x.ContactInstructions = ReadString(childNode);
            }
            return x;
        }

        private void WriteContact(System.Xml.XmlNode node, CI_Contact x)
        {
            if (node == null)
                throw new System.ArgumentNullException();
            if (x == null)
                throw new System.ArgumentNullException();

            // All three container elements are created before any of them is filled. This keeps
            // the output order as phone, address, onlineResource, followed by the two string
            // nodes.
            System.Xml.XmlNode nd = CreateNode(node, "nap:CI_ResponsibleParty", "nap:CI_Contact", C.NAP_DEFAULT_PROFILE);
            System.Xml.XmlNode nd1 = CreateNode(nd, "nap:CI_ResponsibleParty", "phone", C.NAP_DEFAULT_PROFILE);
            System.Xml.XmlNode nd2 = CreateNode(nd, "nap:CI_ResponsibleParty", "address", C.NAP_DEFAULT_PROFILE);
            System.Xml.XmlNode nd3 = CreateNode(nd, "nap:CI_ResponsibleParty", "onlineResource", C.NAP_DEFAULT_PROFILE);
            // A null Phone makes WriteTelephone throw, and the empty phone, address and
            // onlineResource containers would already be in the document.
            WriteTelephone(nd1, x.Phone);
            WriteAddress(nd2, x.Address);
            WriteOnlineResource(nd3, x.OnlineResource);
            WriteStringNode(nd, "nap:CI_ResponsibleParty", "hoursOfService", C.NAP_DEFAULT_PROFILE, x.HoursOfService, false);
            WriteStringNode(nd, "nap:CI_ResponsibleParty", "contactInstructions", C.NAP_DEFAULT_PROFILE, x.ContactInstructions, false);
        }

        /// <summary>
        /// Voice and Facsimile are filled with Add and no null check, so the constructor must
        /// create both lists. Each occurrence of a number is appended, and the order within each
        /// list follows the document order.
        /// </summary>
        private CI_Telephone ParseTelephone(System.Xml.XmlNode node)
        {
            if (node == null)
                throw new System.ArgumentNullException();
            CI_Telephone x = new CI_Telephone();
            foreach (System.Xml.XmlNode childNode in node.ChildNodes)
            {
                string name = childNode.LocalName;
                if (name == "voice")
                    x.Voice.Add(ReadString(childNode));
                else if (name == "facsimile")
                    x.Facsimile.Add(ReadString(childNode));
            }
            return x;
        }

        private void WriteTelephone(System.Xml.XmlNode node, CI_Telephone x)
        {
            if (node == null)
                throw new System.ArgumentNullException();
            if (x == null)
                throw new System.ArgumentNullException();

            System.Xml.XmlNode nd = CreateNode(node, "nap:CI_ResponsibleParty", "nap:CI_Telephone", C.NAP_DEFAULT_PROFILE);
            // All voice numbers are written before all facsimile numbers. A telephone read as
            // voice A, facsimile B, voice C is therefore written back as voice A, voice C,
            // facsimile B.
            foreach (NapString v in x.Voice)
                WriteString(CreateNode(nd, "nap:CI_ResponsibleParty", "voice", C.NAP_DEFAULT_PROFILE), v);
            foreach (NapString v in x.Facsimile)
                WriteString(CreateNode(nd, "nap:CI_ResponsibleParty", "facsimile", C.NAP_DEFAULT_PROFILE), v);
        }

        /// <summary>
        /// The single-valued fields keep the last matching child, so two city elements "X" then "Y"
        /// leave City as "Y". Only electronicMailAddress builds up a list, with one entry added per
        /// occurrence.
        /// </summary>
        private CI_Address ParseAddress(System.Xml.XmlNode node)
        {
            if (node == null)
                throw new System.ArgumentNullException();
            CI_Address x = new CI_Address();
            foreach (System.Xml.XmlNode childNode in node.ChildNodes)
            {
                string name = childNode.LocalName;
                if (name == "deliveryPoint")
                    x.DeliveryPoint = ReadString(childNode);
                else if (name == "city")
                    x.City = ReadString(childNode);
                else if (name == "administrativeArea")
                    x.AdministrativeArea = ReadString(childNode);
                else if (name == "postalCode")
                    x.PostalCode = ReadString(childNode);
                else if (name == "country")
                    x.Country = ReadString(childNode);
                else if (name == "electronicMailAddress")
                    x.ElectronicMailAddress.Add(ReadString(childNode));
            }
            return x;
        }
    }
}
