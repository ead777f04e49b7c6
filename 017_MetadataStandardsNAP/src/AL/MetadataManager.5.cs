/*
 * Moves lists of metadata elements (maintenance information, reference systems, browse graphics
 * and keywords) between the XML document and data objects, under either a data-identification or a
 * service-identification parent. Each getter selects the matching nodes by a concatenated XPath,
 * decrypts them, and parses one child element from each. Each getter also ORs together the results
 * of DecryptNode into the list's EncryptionNeeded flag. Each setter finds or creates the parent,
 * removes the existing children of that element, and writes one new child per item, passing the
 * list's flag back at node creation.
 */
using System;
using System.Xml;

using SoldeVik;

using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;


namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// Replaces every maintenance-information element under the data identification node with
        /// the items in data; a null list throws, while an empty list leaves the parent with no
        /// such children.
        /// </summary>
        public void SetMD_MaintenanceInformationList(ListableAbstractData data)
        {
            if (data == null)
                throw new System.ArgumentNullException(SystemMessages.ERROR_DATA_MISSING);

            XmlNode nodeParent = this.FindOrCreateDataNode();
            // Existing children are cleared first so the written list replaces the stored one
            // instead of adding after it.
            this.RemoveAllNode(nodeParent, XPaths.MN_MD_MAINTENANCE_INFORMATION);

            // Each item is cast to MD_MaintenanceInformation, so an item of another type throws
            // InvalidCastException partway through, after earlier items were already written.
            foreach (MD_MaintenanceInformation item in data)
            {
                XmlNode node = this.CreateGMDNode(nodeParent, XPaths.MN_MD_MAINTENANCE_INFORMATION, data.EncryptionNeeded);
                WriteMaintenanceInformation(node, item);
            }
        }

        /// <summary>
        /// Returns null when no service maintenance nodes match, but returns an empty list when
        /// nodes match and none holds a maintenance-information child. For example, three matched
        /// nodes with one lacking the child give a list of two.
        /// </summary>
        public ListableAbstractData GetSV_ServiceMaintenanceInformationList()
        {
            XmlNodeList CitationNodes = this.SelectNodes(XPaths.PR_SV_SERVICE_IDENTIFICATION + XPaths.PR_SV_SERVICE_MAINTENANCE_INFORMATION);
           
            if (CitationNodes.Count <= 0)
                return null;

            bool encryptionNeeded = false;
            ListableAbstractData list = new ListableAbstractData();

            foreach (XmlNode nodeSVServiceMaint in CitationNodes)
            {
                // The flag stays true once any node's DecryptNode call returns true, so one such
                // node marks the whole list.
                encryptionNeeded |= this.DecryptNode(nodeSVServiceMaint);

                XmlNode MDMaintInfoNode = this.SelectSingleNode(nodeSVServiceMaint, XPaths.MN_MD_MAINTENANCE_INFORMATION);
                if (MDMaintInfoNode != null)
                {
                    list.Add(ParseMaintenanceInformation(MDMaintInfoNode));
                }
            }

            list.EncryptionNeeded = encryptionNeeded;
            return list;
        }

        /// <summary>
        /// The service counterpart of SetMD_MaintenanceInformationList, writing under the service
        /// node instead of the data node.
        /// </summary>
        public void SetSV_ServiceMaintenanceInformationList(ListableAbstractData data)
        {
            if (data == null)
                throw new System.ArgumentNullException(SystemMessages.ERROR_DATA_MISSING);

            XmlNode nodeParent = this.FindOrCreateServiceNode();
            this.RemoveAllNode(nodeParent, XPaths.MN_MD_MAINTENANCE_INFORMATION);

            foreach (MD_MaintenanceInformation item in data)
            {
                XmlNode node = this.CreateGMDNode(nodeParent, XPaths.MN_MD_MAINTENANCE_INFORMATION, data.EncryptionNeeded);
                WriteMaintenanceInformation(node, item);
            }
        }

        /// <summary>
        /// Unlike the other getters, only the inner reference-system node is decrypted, and only
        /// when it exists. A matched parent without that child adds nothing and leaves the flag
        /// unchanged.
        /// </summary>
        public new MD_ReferenceSystemList GetMD_ReferenceSystemList()
        {
            XmlNodeList referenceSystemInfoNodes = this.SelectNodes(XPaths.PR_MD_REFERENCE_SYSTEM_INFORMATION);
            if (referenceSystemInfoNodes.Count <= 0)
                return null;

            bool encryptionNeeded = false;
            MD_ReferenceSystemList result = new MD_ReferenceSystemList();
            foreach (XmlNode referenceSystemInfoNode in referenceSystemInfoNodes)
            {
                XmlNode referenceSystemNode = this.SelectSingleNode(referenceSystemInfoNode, XPaths.MN_MD_REFERENCE_SYSTEM_MD_REFERENCE_SYSTEM);
                if (referenceSystemNode != null)
                {
                    encryptionNeeded |= this.DecryptNode(referenceSystemNode);
                    result.Values.Add(ReadReferenceSystem(referenceSystemNode));
                }
            }

            result.EncryptionNeeded = encryptionNeeded;
            return result;
        }

        /// <summary>
        /// Writes under the reference-system-information node selected or created from the document
        /// root, after clearing its reference-system children.
        /// </summary>
        public new void SetMD_ReferenceSystemList(MD_ReferenceSystemList data)
        {
            XmlNode nodeParent = this.SelectOrCreateSingleNode(XPaths.PR_MD_REFERENCE_SYSTEM_INFORMATION);
            this.RemoveAllNode(nodeParent, XPaths.MN_MD_REFERENCE_SYSTEM_MD_REFERENCE_SYSTEM);

            foreach (MD_ReferenceSystem referenceSystem in data.Values)
            {
                XmlNode node = CreateGMDNode(nodeParent, XPaths.MN_MD_REFERENCE_SYSTEM_MD_REFERENCE_SYSTEM);
                // Here the encryption flag is handed to WriteReferenceSystem rather than to
                // CreateGMDNode, which is called without it.
                WriteReferenceSystem(referenceSystem, node, data.EncryptionNeeded);
            }

        }

        /// <summary>
        /// Same read pattern as the maintenance getter, applied to browse graphics under the
        /// service identification. Null means no matching nodes at all.
        /// </summary>
        public ListableAbstractData GetSV_ServiceIdentificationBrowseGraphic()
        {
            XmlNodeList CitationNodes = this.SelectNodes(XPaths.PR_SV_SERVICE_IDENTIFICATION + XPaths.PR_BROWSE_GRAPHIC);

            if (CitationNodes.Count <= 0)
                return null;

            bool encryptionNeeded = false;
            ListableAbstractData c = new ListableAbstractData();

            foreach (XmlNode nodeServiceIdentification in CitationNodes)
            {
                encryptionNeeded |= this.DecryptNode(nodeServiceIdentification);

                XmlNode MDBrowseGraphicNode = this.SelectSingleNode(nodeServiceIdentification, XPaths.MN_MD_DATA_IDENTIFICATION_BROWSE_GRAPHIC);

                if (MDBrowseGraphicNode != null)
                {
                    c.Add(ReadBrowseGraphic(MDBrowseGraphicNode));
                }
            }
            // Set after the loop so the list carries the combined result of every DecryptNode
            // call.
            c.EncryptionNeeded = encryptionNeeded;
            return c;
        }

        /// <summary>
        /// Replaces the browse graphics under the service node; items must be MD_BrowseGraphic or
        /// the cast in the loop throws.
        /// </summary>
        public void SetSV_ServiceIdentificationBrowseGraphic(ListableAbstractData data)
        {
            if (data == null)
                throw new System.ArgumentNullException(SystemMessages.ERROR_DATA_MISSING);

            XmlNode nodeParent = this.FindOrCreateServiceNode();
            this.RemoveAllNode(nodeParent, XPaths.MN_MD_DATA_IDENTIFICATION_BROWSE_GRAPHIC);

            foreach (MD_BrowseGraphic item in data)
            {
                XmlNode node = this.CreateGMDNode(nodeParent, XPaths.MN_MD_DATA_IDENTIFICATION_BROWSE_GRAPHIC, data.EncryptionNeeded);
                WriteBrowseGraphic(node, item);
            }
        }

        /// <summary>
        /// Reads browse graphics under the data identification path and skips matched nodes that
        /// lack a browse-graphic child.
        /// </summary>
        public ListableAbstractData GetMD_DataIdentificationBrowseGraphic()
        {
            XmlNodeList CitationNodes = this.SelectNodes(XPaths.PR_MD_DATA_IDENTIFICATION + XPaths.PR_BROWSE_GRAPHIC);   
            
            if (CitationNodes.Count <= 0)
                return null;

            bool encryptionNeeded = false;
            ListableAbstractData c = new ListableAbstractData();

            foreach (XmlNode nodeIdentDataIdentification in CitationNodes)
            {
                encryptionNeeded |= this.DecryptNode(nodeIdentDataIdentification);

                XmlNode nodeMDGraphicDescription = this.SelectSingleNode(nodeIdentDataIdentification, XPaths.MN_MD_DATA_IDENTIFICATION_BROWSE_GRAPHIC);

                if (nodeMDGraphicDescription != null)
                {
                    c.Add(ReadBrowseGraphic(nodeMDGraphicDescription));
                }
            }
            c.EncryptionNeeded = encryptionNeeded;
            return c;
        }

        /// <summary>
        /// Mirror of GetMD_DataIdentificationBrowseGraphic: the flag a caller got from the getter
        /// can be passed back here unchanged through data.EncryptionNeeded.
        /// </summary>
        public void SetMD_DataIdentificationBrowseGraphic(ListableAbstractData data)
        {
            if (data == null)
                throw new System.ArgumentNullException(SystemMessages.ERROR_DATA_MISSING);

            XmlNode nodeParent = this.FindOrCreateDataNode();
            this.RemoveAllNode(nodeParent, XPaths.MN_MD_DATA_IDENTIFICATION_BROWSE_GRAPHIC);

            foreach (MD_BrowseGraphic item in data)
            {
                XmlNode node = this.CreateGMDNode(nodeParent, XPaths.MN_MD_DATA_IDENTIFICATION_BROWSE_GRAPHIC, data.EncryptionNeeded);
                WriteBrowseGraphic(node, item);
            }
        }

        /// <summary>
        /// Reads one keywords element per matched data-identification node. Matched nodes without
        /// keywords add nothing to the list but still count toward the encryption flag.
        /// </summary>
        public ListableAbstractData GetMD_DataIdentificationKeywords()
        {
            XmlNodeList CitationNodes = this.SelectNodes(XPaths.PR_MD_DATA_IDENTIFICATION + XPaths.PR_KEYWORDS);

            if (CitationNodes.Count <= 0)
                return null;

            bool encryptionNeeded = false;
            ListableAbstractData c = new ListableAbstractData();

            foreach (XmlNode nodeIdentDataIdentification in CitationNodes)
            {
                encryptionNeeded |= this.DecryptNode(nodeIdentDataIdentification);

                XmlNode nodeDescKeywords = this.SelectSingleNode(nodeIdentDataIdentification, XPaths.MN_MD_DATA_IDENTIFICATION_KEYWORDS);

                if (nodeDescKeywords != null)
                {
                    c.Add(ReadKeywords(nodeDescKeywords));
                }
            }
            c.EncryptionNeeded = encryptionNeeded;
            return c;
        }

        /// <summary>
        /// Replaces all keyword blocks under the data node, creating that node first if the
        /// document lacks it.
        /// </summary>
        public void SetMD_DataIdentificationKeywords(ListableAbstractData data)
        {
            if (data == null)
                throw new System.ArgumentNullException(SystemMessages.ERROR_DATA_MISSING);

            XmlNode nodeParent = this.FindOrCreateDataNode();
            this.RemoveAllNode(nodeParent, XPaths.MN_MD_DATA_IDENTIFICATION_KEYWORDS);

            // Items must be MD_Keywords; each gets its own new child created with the list-wide
            // encryption flag.
            foreach (MD_Keywords item in data)
            {
                XmlNode node = this.CreateGMDNode(nodeParent, XPaths.MN_MD_DATA_IDENTIFICATION_KEYWORDS, data.EncryptionNeeded);
                WriteKeywords(node, item);
            }
        }
    }
}
