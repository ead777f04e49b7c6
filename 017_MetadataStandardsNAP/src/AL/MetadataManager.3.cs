/*
 * Maps between sections of an XML metadata record and typed objects: each Get method reads
 * matching nodes into a list or citation, and each Set method removes the existing nodes and
 * rebuilds them from the object. Get methods return null when nothing matches. Otherwise they call
 * DecryptNode on the node they read and store in EncryptionNeeded whether any such call returned
 * true. Set methods pass that flag back to the writers, so values read by Get and passed to Set
 * keep their encryption state. Most Set methods write under the gmd:MD_DataIdentification node,
 * creating it if absent.
 */
#region

using System;
using System.Xml;
using MetadataEditor.Common.AL;
using Metadata.Standards.NAP.General;

#endregion

namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// Builds one gmd:resourceMaintenance element under n and writes each maintenance field
        /// into its own child, so the children appear in the order of the calls below.
        /// </summary>
        private void WriteMaintenanceInformation(XmlNode n, MD_MaintenanceInformation dd)
        {
            // Every later child is attached to this container rather than to n.
            XmlNode newContainerNodeResponsibleParty = CreateGMDNode(n, "gmd:resourceMaintenance");

            // One gmd:contact wrapper is created for each party, so an empty Contact collection
            // writes no contact element at all.
            foreach (CI_ResponsibleParty ciResponsibleParty in dd.Contact)
            {
                WriteResponsibleParty(CreateGMDNode(newContainerNodeResponsibleParty, "gmd:contact"), ciResponsibleParty);
            }

            WriteDateTime(CreateGMDNode(newContainerNodeResponsibleParty, "gmd:dateOfNextUpdate"), dd.DateOfNextUpdate);

            WriteMaintenanceFrequencyCode(CreateNode(newContainerNodeResponsibleParty, "gmd", "maintenanceAndUpdateFrequency", "gmd:MD_LegalConstraints"), dd.MaintenanceAndUpdateFrequency);

            foreach (NapString maintenanceNote in dd.MaintenanceNote)
            {
                WriteString(CreateGMDNode(newContainerNodeResponsibleParty, "gmd:maintenanceNote"), maintenanceNote);
            }

            foreach (MD_ScopeCode updateScope in dd.UpdateScope)
            {
                WriteScopeCode(CreateGMDNode(newContainerNodeResponsibleParty, "gmd:updateScope"), updateScope);
            }

            foreach (MD_ScopeDescription updateScopeDescription in dd.UpdateScopeDescription)
            {
                WriteScopeDescription(CreateGMDNode(newContainerNodeResponsibleParty, "gmd:updateScopeDescription"), updateScopeDescription);
            }

            // UserDefinedMaintenanceFrequency is cast to NapString before it is handed to
            // WritePeriodDuration.
            WritePeriodDuration(CreateGMDNode(newContainerNodeResponsibleParty, "gmd:userDefinedMaintenanceFrequency"), (NapString)dd.UserDefinedMaintenanceFrequency);
        }

        public MD_LegalConstraintsList GetMD_LegalConstraintsList()
        {
            XmlNodeList na = SelectNodes("gmd:resourceConstraints/gmd:MD_LegalConstraints");
            if (na.Count <= 0) // If the count is zero, return NULL to not create a specific class entry!
                return null;

            bool encryption = false;
            MD_LegalConstraintsList ret = new MD_LegalConstraintsList();
            foreach (XmlNode n in na)
            {
                // Only the gmd:useLimitation child is read; a constraint block without one is
                // skipped and adds nothing to the list.
                XmlNode e = SelectSingleNode(n, "gmd:useLimitation");
                if (e == null)
                { continue; }

                // DecryptNode is placed before the OR so that it runs on every node; written the
                // other way round, short-circuiting would skip decryption once the flag was true.
                // For example, with results false, true, false the flag ends as true.
                encryption = DecryptNode(e) || encryption;

                ret.Values.Add(ReadLegalConstraints(e));
            }

            ret.EncryptionNeeded = encryption;
            return ret;
        }

        public void SetMD_LegalConstraintsList(MD_LegalConstraintsList data)
        {
            // Existing constraint nodes are collected before any new ones are written, so the loop
            // below removes only the old entries.
            XmlNodeList na = SelectNodes("gmd:resourceConstraints/gmd:MD_LegalConstraints");

            XmlNode c = SelectOrCreateSingleNode("gmd:MD_DataIdentification");

            foreach (XmlNode n in na)
            {
                // The parent is the gmd:resourceConstraints wrapper. The constraint is detached
                // first, and then the wrapper is removed from its own parent, so no empty wrappers
                // are left behind.
                XmlNode e = n.ParentNode;
                if (e == null)
                    continue;

                e.RemoveChild(n);

                if (e.ParentNode == null)
                    continue;

                e.ParentNode.RemoveChild(e);
            }

            // Each value gets a new gmd:resourceConstraints/gmd:MD_LegalConstraints pair under
            // MD_DataIdentification, and the list-wide encryption flag is passed to each writer.
            foreach (MD_LegalConstraints legalConstraint in data.Values)
            {
                XmlNode newContainerNodeLegalConstraint = CreateNode(c, "gmd", "resourceConstraints", "gmd:MD_LegalConstraints");

                WriteLegalConstraints(newContainerNodeLegalConstraint, legalConstraint, data.EncryptionNeeded);
            }
        }

        public MD_ApplicationSchemaInformationList GetMD_ApplicationSchemaInformationList()
        {
            XmlNodeList na = SelectNodes("gmd:contentInfo/NAP:MD_ApplicationSchemaInformation");
            if (na.Count <= 0) // If the count is zero, return NULL to not create a specific class entry!
                return null;

            bool encryption = false;
            MD_ApplicationSchemaInformationList ret = new MD_ApplicationSchemaInformationList();
            foreach (XmlNode n in na)
            {
                // Entries are read from their gmd:name child; an entry that has no name is
                // skipped.
                XmlNode e = SelectSingleNode(n, "gmd:name");
                if (e == null)
                { continue; }

                encryption = DecryptNode(e) || encryption;

                ret.Values.Add((ParseApplicationSchemaInformation(e)));
            }

            ret.EncryptionNeeded = encryption;
            return ret;
        }

        public void SetMD_ApplicationSchemaInformationList(MD_ApplicationSchemaInformationList data)
        {
            XmlNode c = SelectOrCreateSingleNode("gmd:MD_DataIdentification");

            // SetMD_ContentInformationList passes the same gmd:contentInfo name to RemoveAllNode
            // under the same container, so each of these two setters can remove entries that the
            // other wrote.
            RemoveAllNode(c, "gmd:contentInfo");

            foreach (MD_ApplicationSchemaInformation info in data.Values)
            {
                XmlNode newContainerNodeApplicationSchemaInformation = CreateGMDNode(c, "gmd:contentInfo");
                WriteApplicationSchemaInformation(newContainerNodeApplicationSchemaInformation, info, data.EncryptionNeeded);
            }
        }

        public MD_PortrayalCatalogueReferenceList GetMD_PortrayalCatalogueReferenceList()
        {
            XmlNodeList na = SelectNodes("gmd:portrayalCatalogueInfo/gmd:MD_PortrayalCatalogueReference");
            if (na.Count <= 0) // If the count is zero, return NULL to not create a specific class entry!
                return null;

            bool encryption = false;
            MD_PortrayalCatalogueReferenceList ret = new MD_PortrayalCatalogueReferenceList();
            foreach (XmlNode n in na)
            {
                // The citation child is what gets decrypted and parsed; a reference without one is
                // skipped.
                XmlNode e = SelectSingleNode(n, "gmd:portrayalCatalogueCitation");
                if (e == null)
                { continue; }

                encryption = DecryptNode(e) || encryption;

                ret.Values.Add((ReadPortrayalCatalogueReference(e)));
            }

            ret.EncryptionNeeded = encryption;
            return ret;
        }

        public void SetMD_PortrayalCatalogueReferenceList(MD_PortrayalCatalogueReferenceList data)
        {
            XmlNode c = SelectOrCreateSingleNode("gmd:MD_DataIdentification");

            RemoveAllNode(c, "gmd:portrayalCatalogueInfo");

            foreach (MD_PortrayalCatalogueReference item in data.Values)
            {
                XmlNode newContainerNode = CreateGMDNode(c, "gmd:portrayalCatalogueInfo");
                WritePortrayalCatalogueReference(newContainerNode, item, data.EncryptionNeeded);
            }
        }

        public MD_ContentInformationList GetMD_ContentInformationList()
        {
            // The union matches both feature catalogue and image descriptions, and the XPath union
            // returns them in document order within one list.
            XmlNodeList na = SelectNodes("gmd:contentInfo/gmd:MD_FeatureCatalogueDescription|gmd:contentInfo/gmd:MD_ImageDescription");
            if (na.Count <= 0) // If the count is zero, return NULL to not create a specific class entry!
                return null;

            bool encryption = false;
            MD_ContentInformationList ret = new MD_ContentInformationList();
            foreach (XmlNode n in na)
            {
                // Unlike the other readers, this one decrypts the description element itself and
                // then parses only its first child node; an element with no children is skipped.
                if (n.ChildNodes.Count == 0)
                { continue; }

                encryption = DecryptNode(n) || encryption;

                XmlNode ChildNode = n.ChildNodes[0];

                ret.Values.Add((ReadContentInformation(ChildNode)));
            }

            ret.EncryptionNeeded = encryption;
            return ret;
        }

        public void SetMD_ContentInformationList(MD_ContentInformationList data)
        {
            XmlNode c = SelectOrCreateSingleNode("gmd:MD_DataIdentification");

            RemoveAllNode(c, "gmd:contentInfo");

            foreach (MD_ContentInformation info in data.Values)
            {
                // The encryption flag is applied to the gmd:contentInfo container, so false is
                // passed to the content writer to avoid marking the same data a second time.
                XmlNode newContainerNode = CreateGMDNode(c, "gmd:contentInfo", data.EncryptionNeeded);
                WriteContentInformation(newContainerNode, info, false);
            }
        }

        public CI_Citation GetDataIdentificationCitation()
        {
            // Without an MD_DataIdentification node this returns null. When the node exists, the
            // whole node is decrypted before its citation is read, so EncryptionNeeded covers the
            // entire section.
            XmlNode p = SelectSingleNode("gmd:identificationInfo/gmd:MD_DataIdentification");
            if (p == null) // No container, no entries !
                return null;

            bool encryption = DecryptNode(p);

            XmlNode n = SelectSingleNode(p, "gmd:citation");

            CI_Citation ret = ParseCitation(n);
            ret.EncryptionNeeded = encryption;

            return ret;
        }

        public void SetDataIdentificationCitation(CI_Citation data)
        {
            // A null argument throws instead of clearing the citation, so this setter cannot
            // remove a citation.
            if (data == null)
                throw new ArgumentNullException("data");

            // This setter finds its container through FindOrCreateDataNode instead of the
            // SelectOrCreateSingleNode call used by the list setters above.
            XmlNode c = FindOrCreateDataNode();

            // The old citation is removed before the new one is written, so after a call there is
            // one gmd:citation written by this method.
            RemoveNode(c, "gmd:citation");

            // As with content information, the encryption flag goes on the container and the inner
            // writer gets false.
            XmlNode newContainerNodeCitation = CreateGMDNode(c, "gmd:citation", data.EncryptionNeeded);
            WriteCitation(newContainerNodeCitation, data, false);
        }

        public CI_Citation GetServiceIdentificationCitation()
        {
            // Mirrors GetDataIdentificationCitation but reads SRV:SV_ServiceIdentification,
            // returning null when that section is absent and decrypting the whole section first.
            XmlNode p = SelectSingleNode("gmd:identificationInfo/SRV:SV_ServiceIdentification");
            if (p == null)
                return null;

            bool encryption = DecryptNode(p);

            XmlNode n = SelectSingleNode(p, "gmd:citation");

            CI_Citation ret = ParseCitation(n);
            ret.EncryptionNeeded = encryption;

            return ret;
        }
    }
}
