/*
 * Reads and writes four parts of a gmd/srv-namespaced metadata XML document: extra
 * service-identification fields, distribution formats, distributors and digital transfer options.
 * Each Get method selects nodes by XPath and passes each one through DecryptNode. It ORs those
 * results into one EncryptionNeeded flag, parses the typed child, and returns null when nothing is
 * found. Each Set method gets the parent element and removes every existing child of the element
 * names it owns. It then adds one child per item, all created with the data object's single
 * EncryptionNeeded flag, so a Set replaces rather than merges.
 */
using System;
using System.Xml;
using MetadataEditor.Common;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager: MetadataManagerBase
    {
        #region MD_ServiceIdentification 2B

        /// <summary>
        /// Returns null both when there is no SV_ServiceIdentification element and when it has none
        /// of the five handled children; other children are ignored. Repeated credit, status,
        /// pointOfContact and coupledResource elements accumulate in lists, but couplingType is a
        /// single value, so the last one in document order wins.
        /// </summary>
        public SV_ServiceIdentificationOtherData GetSV_ServiceIdentificationOtherData()
        {
            SV_ServiceIdentificationOtherData data = new SV_ServiceIdentificationOtherData();

            bool encryption = false;

            // The do/while(false) runs exactly once and only serves as a block; the early returns
            // leave the method directly.
            do
            {
                bool hasChildren = false;

                XmlNode serviceNode = SelectSingleNode("/gmd:MD_Metadata/gmd:identificationInfo/srv:SV_ServiceIdentification");
                if (serviceNode == null) return null;

                foreach (XmlNode node in serviceNode.ChildNodes)
                {
                    switch (node.LocalName)
                    {
                        case "credit":
                            hasChildren = true;
                            // DecryptNode runs before the read, so the read sees the node after
                            // any change DecryptNode makes. A single true result, for example one
                            // encrypted status among three plain credits, marks the whole result
                            // EncryptionNeeded.
                            encryption |= DecryptNode(node);
                            data.Credit.Add(ReadString(node));
                            break;
                        case "status":
                            hasChildren = true;
                            encryption |= DecryptNode(node);
                            data.Status.Add(ReadProgressCode(node));
                            break;
                        case "pointOfContact":
                            hasChildren = true;
                            encryption |= DecryptNode(node);
                            // A pointOfContact without a CI_ResponsibleParty child still sets
                            // hasChildren and feeds the flag, but adds no entry.
                            XmlNode contact = SelectSingleNode(node, "gmd:CI_ResponsibleParty");
                            if (contact != null) data.PointOfContact.Add(ParseResponsibleParty(contact));
                            break;
                        case "couplingType":
                            hasChildren = true;
                            encryption |= DecryptNode(node);
                            data.CouplingType = ReadCouplingType(node);
                            break;
                        case "coupledResource":
                            hasChildren = true;
                            encryption |= DecryptNode(node);
                            // The .// path searches at any depth under coupledResource, not only
                            // direct children, and the first serviceReference found is used.
                            XmlNode serviceReference = SelectSingleNode(node, ".//srv:serviceReference");
                            if (serviceReference != null) data.CoupledResource.Add(ReadCoupledResource(serviceReference));
                            break;
                    }
                }
                if (!hasChildren) return null;
            } while (false);

            data.EncryptionNeeded = encryption;

            return data;
        }

        /// <summary>
        /// Clears the five owned element kinds before writing, so calling it twice with the same
        /// data leaves one copy rather than two. Every written node gets the same EncryptionNeeded
        /// flag, whichever nodes were encrypted when they were read.
        /// </summary>
        public void SetSV_ServiceIdentificationOtherData(SV_ServiceIdentificationOtherData data)
        {
            XmlNode parent = FindOrCreateServiceNode();

            RemoveAllNode(parent, "gmd:credit");
            RemoveAllNode(parent, "gmd:status");
            RemoveAllNode(parent, "gmd:pointOfContact");
            RemoveAllNode(parent, "gmd:couplingType");
            RemoveAllNode(parent, "gmd:coupledResource");

            foreach (NapString credit in data.Credit)
                WriteString(CreateGMDNode(parent, "gmd:credit", data.EncryptionNeeded), credit);
            foreach (MD_ProgressCode status in data.Status)
                WriteProgressCode(CreateGMDNode(parent, "gmd:status", data.EncryptionNeeded), status);
            foreach (CI_ResponsibleParty contact in data.PointOfContact)
                WriteResponsibleParty(CreateGMDNode(parent, "gmd:pointOfContact", data.EncryptionNeeded), contact);
            // Unlike the list fields, couplingType is written once on every call, whatever value
            // CouplingType holds.
            WriteCouplingType(CreateGMDNode(parent, "gmd:couplingType", data.EncryptionNeeded), data.CouplingType);
            foreach (SV_CoupledResource resource in data.CoupledResource)
                WriteCoupledResource(CreateGMDNode(parent, "gmd:coupledResource", data.EncryptionNeeded), resource);
        }

        #endregion
        #region MD_DistributionFormat

        /// <summary>
        /// Adds one entry per distributionFormat that has an MD_Format child; wrappers without one
        /// still feed the encryption flag. No matching nodes gives null rather than an empty list,
        /// so callers must check for null.
        /// </summary>
        public ListableAbstractData GetMD_DistributionFormat()
        {
            ListableAbstractData ret = new ListableAbstractData();

            bool encryption = false;

            do
            {
                XmlNodeList nodeList = SelectNodes("/gmd:MD_Metadata/gmd:distributionInfo/gmd:MD_Distribution/gmd:distributionFormat");
                if (nodeList.Count <= 0) return null;
                foreach (XmlNode node in nodeList)
                {
                    encryption |= DecryptNode(node);
                    XmlNode formatNode = SelectSingleNode(node, "gmd:MD_Format");
                    if (formatNode != null)
                    {
                        ret.Add(ReadFormat(formatNode));
                    }
                }
            } while (false);

            ret.EncryptionNeeded = encryption;

            return ret;
        }

        public void SetMD_DistributionFormat(ListableAbstractData data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));

            XmlNode parent = SelectOrCreateSingleNode("/gmd:MD_Metadata/gmd:distributionInfo/gmd:MD_Distribution");

            // An empty list still removes every existing distributionFormat and leaves none.
            RemoveAllNode(parent, "gmd:distributionFormat");

            foreach (MD_Format format in data)
            {
                // All format nodes share the list-level EncryptionNeeded flag; there is no
                // per-item setting.
                XmlNode node = CreateGMDNode(parent, "gmd:distributionFormat", data.EncryptionNeeded);
                WriteFormat(node, format);
            }
        }

        #endregion
        #region MD_DistributionContacts

        /// <summary>
        /// Works like GetMD_DistributionFormat, but for distributor elements, reading each
        /// MD_Distributor child.
        /// </summary>
        public ListableAbstractData GetMD_DistributionContacts()
        {
            ListableAbstractData ret = new ListableAbstractData();

            bool encryption = false;

            do
            {
                XmlNodeList nodeList = SelectNodes("/gmd:MD_Metadata/gmd:distributionInfo/gmd:MD_Distribution/gmd:distributor");
                if (nodeList.Count <= 0) return null;
                foreach (XmlNode node in nodeList)
                {
                    encryption |= DecryptNode(node);
                    XmlNode distributorNode = SelectSingleNode(node, "gmd:MD_Distributor");
                    if (distributorNode != null)
                    {
                        ret.Add(ReadDistributor(distributorNode));
                    }
                }
            } while (false);

            ret.EncryptionNeeded = encryption;

            return ret;
        }

        public void SetMD_DistributionContacts(ListableAbstractData data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));

            XmlNode parent = SelectOrCreateSingleNode("/gmd:MD_Metadata/gmd:distributionInfo/gmd:MD_Distribution");

            // Removing the distributor elements also drops everything nested in them, including
            // the distributorTransferOptions that GetMD_DistributionOptions reads.
            RemoveAllNode(parent, "gmd:distributor");

            foreach (MD_Distributor contact in data)
            {
                XmlNode node = CreateGMDNode(parent, "gmd:distributor", data.EncryptionNeeded);
                WriteDistributor(node, contact);
            }
        }

        #endregion
        #region MD_DigitalTransferOptions

        /// <summary>
        /// The XPath spans every distributor, so transfer options from all distributors are
        /// flattened into one list without recording their owner. For example, two distributors
        /// holding one and two options yield three entries.
        /// </summary>
        public ListableAbstractData GetMD_DistributionOptions()
        {
            ListableAbstractData ret = new ListableAbstractData();

            bool encryption = false;

            do
            {
                XmlNodeList nodeList = SelectNodes("/gmd:MD_Metadata/gmd:distributionInfo/gmd:MD_Distribution/gmd:distributor/gmd:MD_Distributor/gmd:distributorTransferOptions");
                if (nodeList.Count <= 0) return null;
                foreach (XmlNode node in nodeList)
                {
                    encryption |= DecryptNode(node);
                    XmlNode dtoNode = SelectSingleNode(node, "gmd:MD_DigitalTransferOptions");
                    if (dtoNode != null)
                    {
                        ret.Add(ReadDigitalTransferOptions(dtoNode));
                    }
                }
            } while (false);

            ret.EncryptionNeeded = encryption;

            return ret;
        }

        /// <summary>
        /// Throws on null data. An empty list removes every existing distributionTransferOptions
        /// child of MD_Distribution and writes nothing.
        /// </summary>
        public void SetMD_DistributionOptions(ListableAbstractData data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));

            XmlNode parent = SelectOrCreateSingleNode("/gmd:MD_Metadata/gmd:distributionInfo/gmd:MD_Distribution");

            RemoveAllNode(parent, "gmd:distributionTransferOptions");

            foreach (MD_DigitalTransferOptions options in data)
            {
                XmlNode node = CreateGMDNode(parent, "gmd:distributionTransferOptions", data.EncryptionNeeded);
                WriteDigitalTransferOptions(node, options);
            }
        }

        #endregion
    }
}
