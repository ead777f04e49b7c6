/*
 * Reads and writes four kinds of spatial-representation entries in the metadata XML document, each
 * through a Get/Set pair that follows the same pattern. Each Get selects matching nodes, runs
 * DecryptNode on each, converts it with the matching Read method and returns the items in a
 * ListableAbstractData. Each Set clears the existing entries of its kind, removes containers left
 * empty, then appends one new child per item under a single parent node and fills it with the
 * matching Write method. The EncryptionNeeded flag carries the DecryptNode results from Get
 * through the list and into the Write calls in Set.
 */
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using IxdaVan;

namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager
    {
        /// <summary>
        /// Returns null rather than an empty list when no node matches, so callers must check for
        /// null before using the result.
        /// </summary>
        public ListableAbstractData GetMD_GridSpatialRepresentationList()
        {
            // Combined with |= so one true result from DecryptNode keeps the flag true: node
            // results false, true, false give EncryptionNeeded true.
            bool encryptionNeeded = false;

            XmlNodeList res = SelectNodes(StringDecryptor.DecodeString("", 58591));
            if (res.Count <= 0)
                return null;

            ListableAbstractData data = new ListableAbstractData();
            foreach (XmlNode oNode in res)
            {
                // DecryptNode runs before the read so that ReadGridSpatialRepresentation sees the
                // node after DecryptNode has processed it.
                encryptionNeeded |= DecryptNode(oNode);

                data.Add(ReadGridSpatialRepresentation(oNode));

            }
            // Set once after the loop so the flag reflects every node in the list, not just the
            // last one.
            data.EncryptionNeeded = encryptionNeeded;

            return data;
        }

        /// <summary>
        /// Replaces the grid entries with the contents of data; an empty list clears the existing
        /// entries and writes none.
        /// </summary>
        public void SetMD_GridSpatialRepresentationList(ListableAbstractData data)
        {
            if (data == null)
                throw new ArgumentNullException(StringDecryptor.DecodeString("", 59574));

            // All new entries attach to this one parent, which is created if the document lacks
            // it.
            XmlNode gmd_mrs = SelectOrCreateSingleNode(StringDecryptor.DecodeString("", 62786));

            XmlNodeList referenceSystemInfos = SelectNodes(StringDecryptor.DecodeString("", 57889));

            // Containers are collected first and removed afterwards, so the document does not
            // change while referenceSystemInfos is still being enumerated.
            List<XmlNode> deleteList = new List<XmlNode>();
            foreach (XmlNode referenceSystemInfo in referenceSystemInfos)
            {
                RemoveAllNode(referenceSystemInfo, StringDecryptor.DecodeString("", 60547));

                // A container that still has children after the removal holds other content and is
                // kept.
                if (referenceSystemInfo.ChildNodes.Count > 0)
                    continue;

                deleteList.Add(referenceSystemInfo);
            }

            foreach (XmlNode toDelete in deleteList)
                gmd_mrs.RemoveChild(toDelete);

            // The typed foreach casts each item, so an item of another type throws
            // InvalidCastException partway through, after the old entries are already gone.
            foreach (MD_GridSpatialRepresentation datum in data)
            {
                XmlNode gmd_mrNode = CreateGMDNode(gmd_mrs,StringDecryptor.DecodeString("", 60124));
                // Passes the list-level flag, so every item is written with the same
                // EncryptionNeeded value.
                WriteGridSpatialRepresentation(gmd_mrNode, datum, data.EncryptionNeeded);
            }
        }

        /// <summary>
        /// Same flow as the grid reader, with its own selector and ReadVectorSpatialRepresentation;
        /// an empty match still yields null.
        /// </summary>
        public ListableAbstractData GetMD_VectorSpatialRepresentationList()
        {
            bool encryptionNeeded = false;

            XmlNodeList res = SelectNodes(StringDecryptor.DecodeString("", 60297));
            if (res.Count <= 0)
                return null;

            ListableAbstractData data = new ListableAbstractData();
            foreach (XmlNode oNode in res)
            {
                encryptionNeeded |= DecryptNode(oNode);

                data.Add(ReadVectorSpatialRepresentation(oNode));

            }
            data.EncryptionNeeded = encryptionNeeded;

            return data;
        }

        public void SetMD_VectorSpatialRepresentationList(ListableAbstractData data)
        {
            if (data == null)
                throw new ArgumentNullException(StringDecryptor.DecodeString("", 59574));

            XmlNode gmd_mrs = SelectOrCreateSingleNode(StringDecryptor.DecodeString("", 62786));

            XmlNodeList referenceSystemInfos = SelectNodes(StringDecryptor.DecodeString("", 57889));

            List<XmlNode> deleteList = new List<XmlNode>();
            foreach (XmlNode referenceSystemInfo in referenceSystemInfos)
            {
                // Only this removal selector and the writer differ from the grid setter; the
                // parent node, the container selector and the child name are the same.
                RemoveAllNode(referenceSystemInfo, StringDecryptor.DecodeString("", 57387));

                if (referenceSystemInfo.ChildNodes.Count > 0)
                    continue;

                deleteList.Add(referenceSystemInfo);
            }

            foreach (XmlNode toDelete in deleteList)
                gmd_mrs.RemoveChild(toDelete);

            // Each item is cast to MD_VectorSpatialRepresentation, so mixing in other
            // representation types fails at the cast.
            foreach (MD_VectorSpatialRepresentation datum in data)
            {
                XmlNode gmd_mrNode = CreateGMDNode(gmd_mrs,StringDecryptor.DecodeString("", 60124));
                WriteVectorSpatialRepresentation(gmd_mrNode, datum, data.EncryptionNeeded);
            }
        }

        /// <summary>
        /// Builds the list from ReadGeorectified; EncryptionNeeded is true if DecryptNode returned
        /// true for any matched node.
        /// </summary>
        public ListableAbstractData GetMD_GeorectifiedList()
        {
            bool encryptionNeeded = false;

            XmlNodeList res = SelectNodes(StringDecryptor.DecodeString("", 62247));
            if (res.Count <= 0)
                return null;

            ListableAbstractData data = new ListableAbstractData();
            foreach (XmlNode oNode in res)
            {
                encryptionNeeded |= DecryptNode(oNode);

                data.Add(ReadGeorectified(oNode));

            }
            data.EncryptionNeeded = encryptionNeeded;

            return data;
        }

        /// <summary>
        /// Rebuilds georectified entries under the same shared parent used by the other three
        /// setters.
        /// </summary>
        public void SetMD_GeorectifiedList(ListableAbstractData data)
        {
            if (data == null)
                throw new ArgumentNullException(StringDecryptor.DecodeString("", 59574));

            XmlNode gmd_mrs = SelectOrCreateSingleNode(StringDecryptor.DecodeString("", 62786));

            XmlNodeList referenceSystemInfos = SelectNodes(StringDecryptor.DecodeString("", 57889));

            List<XmlNode> deleteList = new List<XmlNode>();
            foreach (XmlNode referenceSystemInfo in referenceSystemInfos)
            {
                // The georectified-specific selector passed here decides what is stripped from
                // each container before the empty-container check.
                RemoveAllNode(referenceSystemInfo, StringDecryptor.DecodeString("", 62486));

                if (referenceSystemInfo.ChildNodes.Count > 0)
                    continue;

                deleteList.Add(referenceSystemInfo);
            }

            foreach (XmlNode toDelete in deleteList)
                gmd_mrs.RemoveChild(toDelete);

            foreach (MD_Georectified datum in data)
            {
                XmlNode gmd_mrNode = CreateGMDNode(gmd_mrs,StringDecryptor.DecodeString("", 60124));
                WriteGeorectified(gmd_mrNode, datum, data.EncryptionNeeded);
            }
        }

        /// <summary>
        /// Builds the list from ReadGeoreferenceable and returns null when no node matches.
        /// </summary>
        public ListableAbstractData GetMD_GeoreferenceableList()
        {
            bool encryptionNeeded = false;

            XmlNodeList res = SelectNodes(StringDecryptor.DecodeString("", 59056));
            if (res.Count <= 0)
                return null;

            ListableAbstractData data = new ListableAbstractData();
            foreach (XmlNode oNode in res)
            {
                encryptionNeeded |= DecryptNode(oNode);

                data.Add(ReadGeoreferenceable(oNode));

            }
            data.EncryptionNeeded = encryptionNeeded;

            return data;
        }

        /// <summary>
        /// Rebuilds georeferenceable entries; a null list throws before the document is touched.
        /// </summary>
        public void SetMD_GeoreferenceableList(ListableAbstractData data)
        {
            if (data == null)
                throw new ArgumentNullException(StringDecryptor.DecodeString("", 59574));

            XmlNode gmd_mrs = SelectOrCreateSingleNode(StringDecryptor.DecodeString("", 62786));

            XmlNodeList referenceSystemInfos = SelectNodes(StringDecryptor.DecodeString("", 57889));

            List<XmlNode> deleteList = new List<XmlNode>();
            foreach (XmlNode referenceSystemInfo in referenceSystemInfos)
            {
                // Containers that still have children after this removal stay in place.
                RemoveAllNode(referenceSystemInfo, StringDecryptor.DecodeString("", 60820));

                if (referenceSystemInfo.ChildNodes.Count > 0)
                    continue;

                deleteList.Add(referenceSystemInfo);
            }

            foreach (XmlNode toDelete in deleteList)
                gmd_mrs.RemoveChild(toDelete);

            foreach (MD_Georeferenceable datum in data)
            {
                XmlNode gmd_mrNode = CreateGMDNode(gmd_mrs,StringDecryptor.DecodeString("", 60124));
                // New entries are appended in list order, each one under its own freshly created
                // child.
                WriteGeoreferenceable(gmd_mrNode, datum, data.EncryptionNeeded);
            }
        }
    }
}
