/*
 * Reads and writes parts of the identification section of an XML metadata document: the service
 * citation, the general data identification fields, the geographic extents of data and service
 * identification, and the maintenance frequency entries. Each getter selects its nodes and passes
 * each through DecryptNode, OR-ing the boolean results into an EncryptionNeeded flag on the
 * returned object. A getter returns null when it finds nothing to read. Each setter rejects a null
 * argument and finds or creates the parent identification node. It then removes the existing
 * elements of the kind it writes and recreates them from the data, passing EncryptionNeeded to
 * each node it creates.
 */
using System;
using System.Xml;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// To manage a NAP metadata XML file.
    /// </summary>
    public partial class MetadataManager : MetadataManagerBase
    {
        #region Get/Set methods
        #region MD_Maintenance

        public void SetServiceIdentificationCitation(CI_Citation data)
        {
            if(data == null)
            {
                throw new ArgumentNullException("data");
            }

            // The old gmd:citation is removed before a new one is created, so the written citation
            // comes only from data.
            XmlNode citationNode = this.FindOrCreateServiceNode();
            RemoveNode(citationNode, "gmd:citation");
            XmlNode ciNode = CreateGMDNode(citationNode, "gmd:citation", data.EncryptionNeeded);
            this.WriteCitation(ciNode, data, false);
        }
        #endregion

        #region GeneralDataIdentification
        /// <summary>
        /// Walks the direct children of the node selected by IdentificationInfo and matches them on
        /// LocalName, so the namespace prefix does not matter. Repeating elements are added to
        /// lists, while scalar fields keep the last occurrence. For example, two language children
        /// and one abstract give a Language list of 2 entries and set dataFound. Returns null when
        /// that node is missing or has no recognised child.
        /// </summary>
        public GeneralDataIdentificationData GetGeneralDataIdentification()
        {
            GeneralDataIdentificationData result = new GeneralDataIdentificationData();

            // dataFound becomes true on any recognised child, even when its value reads empty, and
            // so decides between null and a result.
            bool dataFound = false;
            bool encryptionNeeded = false;
            XmlNode mdDataIdentification = SelectSingleNode(IdentificationInfo);

            if (mdDataIdentification != null)
            {
                foreach (XmlNode child in mdDataIdentification.ChildNodes)
                {
                    switch (child.LocalName)
                    {
                        case "abstract":
                            dataFound = true;
                            // Each child is decrypted before it is read, so the reader sees the
                            // decrypted content.
                            encryptionNeeded |= DecryptNode(child);
                            result.Abstract = ReadString(child);
                            break;
                        case "purpose":
                            dataFound = true;
                            encryptionNeeded |= DecryptNode(child);
                            result.Purpose = ReadString(child);
                            break;
                        case "characterSet":
                            dataFound = true;
                            encryptionNeeded |= DecryptNode(child);
                            result.CharacterSet.Add(ReadCharacterSetCode(child));
                            break;
                        case "language":
                            dataFound = true;
                            encryptionNeeded |= DecryptNode(child);
                            result.Language.Add(ReadString(child));
                            break;
                        case "topicCategory":
                            dataFound = true;
                            encryptionNeeded |= DecryptNode(child);
                            result.TopicCategory.Add(ParseTopicCategoryCode(child));
                            break;
                        case "environmentDescription":
                            dataFound = true;
                            encryptionNeeded |= DecryptNode(child);
                            result.EnvironmentDescription = ReadString(child);
                            break;
                        case "supplementalInformation":
                            dataFound = true;
                            encryptionNeeded |= DecryptNode(child);
                            result.SupplementalInformation = ReadString(child);
                            break;
                    }
                }
            }

            // EncryptionNeeded is only set on a result that is actually returned.
            if (dataFound)
            {
                result.EncryptionNeeded = encryptionNeeded;
            }
            else
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Overwrites the data identification fields from data. The abstract goes through
        /// SelectOrCreateSingleNode, which reuses an existing node, and the other strings go
        /// through WriteStringNode. The three repeating elements are rewritten from scratch.
        /// </summary>
        public void SetGeneralDataIdentification(GeneralDataIdentificationData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            XmlNode dataIdentificationNode = this.FindOrCreateDataNode();

            this.WriteString(this.SelectOrCreateSingleNode(dataIdentificationNode, "gmd", "abstract", "gco:CharacterString", data.EncryptionNeeded), data.Abstract);
            this.WriteStringNode(dataIdentificationNode, "gmd", "purpose", "gco:CharacterString", data.Purpose, data.EncryptionNeeded);
            this.WriteStringNode(dataIdentificationNode, "gmd", "environmentDescription", "gco:CharacterString", data.EnvironmentDescription, data.EncryptionNeeded);
            this.WriteStringNode(dataIdentificationNode, "gmd", "supplementalInformation", "gco:CharacterString", data.SupplementalInformation, data.EncryptionNeeded);

            // Every existing language element is removed before one is created per list entry.
            // This keeps the document from collecting duplicates across calls, and an empty list
            // leaves no language element.
            base.RemoveAllNode(dataIdentificationNode, "language");
            foreach (NapString language in data.Language)
            {
                this.WriteString(CreateGMDNode(dataIdentificationNode, "language", data.EncryptionNeeded), language);
            }
            base.RemoveAllNode(dataIdentificationNode, "characterSet");
            foreach (MD_CharacterSetCode set in data.CharacterSet)
            {
                this.WriteCharacterSetCode(CreateGMDNode(dataIdentificationNode, "characterSet", data.EncryptionNeeded), set);
            }
            base.RemoveAllNode(dataIdentificationNode, "topicCategory");
            foreach (MD_TopicCategoryCode item in data.TopicCategory)
            {
                this.WriteTopicCategoryCode(this.CreateGMDNode(dataIdentificationNode, "topicCategory", data.EncryptionNeeded), item);
            }

        }

        /// <summary>
        /// The wildcard step matches every kind of identification element, so extents under service
        /// identification are collected here as well. Only the EX_GeographicBoundingBox inside each
        /// EX_Extent is read, and other extent content is ignored. Returns null only when no
        /// EX_Extent exists. If extents exist but none has a bounding box, an empty list is
        /// returned.
        /// </summary>
        public EX_ExtentList GetDataIdentificationExtent()
        {
            EX_ExtentList exList = new EX_ExtentList();
            bool hasValues = false;
            XmlNodeList nodes = SelectNodes("gmd:identificationInfo/*/gmd:extent/gmd:EX_Extent");
            if (nodes.Count <= 0)
            {
                return null;
            }
            foreach (XmlNode nod in nodes)
            {
                // Decryption has to happen before the bounding box lookup, because the child is
                // searched inside the decrypted node.
                hasValues |= DecryptNode(nod);
                XmlNode geo = SelectSingleNode(nod, "gmd:EX_GeographicBoundingBox");

                if (geo !=null)
                {
                    EX_Extent extent = ReadExtent(geo);
                    exList.Extents.Add(extent);
                }
            }

            exList.EncryptionNeeded = hasValues;
            return exList;
        }

        /// <summary>
        /// Replaces all EX_Extent elements under the data identification node with one element per
        /// item, in list order. An empty Extents list only removes the existing elements.
        /// </summary>
        public void SetDataIdentificationExtent(EX_ExtentList data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            XmlNode idNode = this.FindOrCreateDataNode();
            RemoveAllNode(idNode, "gmd:EX_Extent");
            foreach (EX_Extent item in data.Extents)
            {
                XmlNode extentNode = CreateGMDNode(idNode, "gmd:EX_Extent", data.EncryptionNeeded);
                this.WriteExtent(extentNode, item);
            }

        }

        /// <summary>
        /// Same as GetDataIdentificationExtent, but the path is limited to
        /// srv:SV_ServiceIdentification. It returns null when that path has no EX_Extent.
        /// </summary>
        public EX_ExtentList GetServiceIdentificationExtent()
        {
            EX_ExtentList exList = new EX_ExtentList();
            bool hasValues = false;
            XmlNodeList nodes = SelectNodes("gmd:identificationInfo/srv:SV_ServiceIdentification/gmd:extent/gmd:EX_Extent");
            if (nodes.Count <= 0) 
            {
                return null;
            }
            foreach (XmlNode nod in nodes)
            {
                hasValues |= DecryptNode(nod);
                XmlNode geo = SelectSingleNode(nod, "gmd:EX_GeographicBoundingBox");

                if (geo !=null)
                {
                    EX_Extent extent = ReadExtent(geo);
                    exList.Extents.Add(extent);
                }
            }

            exList.EncryptionNeeded = hasValues;
            return exList;
        }

        /// <summary>
        /// Mirrors SetDataIdentificationExtent, but on the node returned by
        /// FindOrCreateServiceNode.
        /// </summary>
        public void SetServiceIdentificationExtent(EX_ExtentList data)
        {
            if (data == null)
            {

                throw new ArgumentNullException("data");
            }
            XmlNode idNode = this.FindOrCreateServiceNode();
            RemoveAllNode(idNode, "gmd:EX_Extent");
            foreach (EX_Extent item in data.Extents)
            {
                XmlNode extentNode = CreateGMDNode(idNode, "gmd:EX_Extent", data.EncryptionNeeded);
                this.WriteExtent(extentNode, item);
            }

        }
#endregion


        #region MD_MaintenanceInformation
        /// <summary>
        /// Gathers maintenance information from every identification element and adds one entry for
        /// each MD_MaintenanceInformation node that has an MD_MaintenanceFrequencyCode child. Nodes
        /// without that child still count towards EncryptionNeeded. Returns null only when no
        /// maintenance information node exists.
        /// </summary>
        public ListableAbstractData GetMD_MaintenanceInformationList()
        {
            ListableAbstractData result = new ListableAbstractData();
            bool containsData = false;
            XmlNodeList maintenanceInformationNodes = this.SelectNodes("gmd:identificationInfo/*/gmd:resourceMaintenance/gmd:MD_MaintenanceInformation");
            if (maintenanceInformationNodes.Count <= 0)
            {
                return null;
            }
            // more than 1
            foreach (XmlNode maintenanceInformationNode in maintenanceInformationNodes)
            {
                // Each node is decrypted before its frequency code is looked up, and the result is
                // combined across all nodes.
                containsData |= this.DecryptNode(maintenanceInformationNode);
                XmlNode maintenanceFrequencyCodeNode = this.SelectSingleNode(maintenanceInformationNode, "gmd:MD_MaintenanceFrequencyCode");

                if (maintenanceFrequencyCodeNode != null)
                {
                    result.Add(this.ParseMaintenanceInformation(maintenanceFrequencyCodeNode));
                }
            }

            ((AbstractData)result).EncryptionNeeded = containsData;
            return result;
        }
#endregion
#endregion
    }
}
