/*
 * Reads and writes keyword, aggregation, operation and constraint entries found under
 * gmd:identificationInfo in an XML metadata document. Each getter selects the
 * gmd:identificationInfo nodes, decrypts each one through DecryptNode, picks the service or data
 * identification element beneath it, and collects what a Read helper returns into a
 * ListableAbstractData. That list's EncryptionNeeded is true if any DecryptNode call returned
 * true. Each setter finds or creates its parent node, clears the old entries at its path, then
 * creates one node per item (passing the list's EncryptionNeeded) and hands it to a Write helper.
 * Getters return null when their search finds nothing, and setters throw ArgumentNullException on
 * null data.
 */
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;
using System;
using System.Xml;
using System.Linq;

namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        //MD_KeywordsのNodeを取得します。

        public ListableAbstractData GetMD_ServiceIdentificationKeywords()
        {
            XmlNode MdService = null;
            ListableAbstractData rtnData = new ListableAbstractData();

            // Accumulates across the loop, so one encrypted identificationInfo marks the whole
            // returned list as needing encryption.
            bool isEncripted = false;

            // srv:SV_ServiceIdentification
            // gmd:MD_DataIdentification
            XmlNodeList ndlSearch = base.SelectNodes("./gmd:identificationInfo");
            // Null is returned only when no identificationInfo exists at all; if some exist but
            // none holds a service element, an empty list is returned instead.
            if (ndlSearch.Count <= 0) return null;

            foreach (XmlNode ndLocate in ndlSearch)
            {
                // DecryptNode is the left operand so it runs for every node; with the operands
                // swapped, || would short-circuit after the first true and leave later nodes
                // undecrypted.
                isEncripted
                    = base.DecryptNode(ndLocate) || isEncripted;

                MdService
                    = base.SelectSingleNode(ndLocate, "./srv:SV_ServiceIdentification");

                if (MdService != null)
                {
                    // Yields one entry per identificationInfo that has a service element: three
                    // identificationInfo nodes with two service ones give two entries.
                    rtnData.Add(ReadKeywords(MdService));
                }
            }

            {
                // Set only after the loop, once every node has reported its encryption state.
                rtnData.EncryptionNeeded = isEncripted;
                return rtnData;
            }
        }

        public void SetMD_ServiceIdentificationKeywords(ListableAbstractData data)
        {
            if (data == null) { throw new ArgumentNullException("MDI001"); }

            XmlNode MdMD = FindOrCreateServiceNode();
            // Existing matches at this path are cleared before the loop, so the written entries
            // replace the old ones rather than adding to them.
            this.RemoveAllNode(MdMD, "./gmd:identificationInfo");

            // The foreach casts each item to MD_Keywords, so an item of another type throws
            // InvalidCastException partway through, after earlier items were already written.
            foreach (MD_Keywords keyword in data)
            {
                // Every created node gets the same EncryptionNeeded flag taken from the list as a
                // whole.
                XmlNode ndLocate
                    = CreateGMDNode(MdMD, "./gmd:identificationInfo", data.EncryptionNeeded);

                this.WriteKeywords(ndLocate, keyword);
            }
        }

        //MD_AggregateInformationを取得します。

        public ListableAbstractData GetMD_DataIdentificationAggregateInformation()
        {
            XmlNode MdData = null;
            ListableAbstractData rtnData = new ListableAbstractData();

            bool isEncripted = false;

            // srv:SV_ServiceIdentification
            // gmd:MD_DataIdentification
            XmlNodeList ndlSearch
                = this.SelectNodes("./gmd:identificationInfo");
            if (ndlSearch.Count <= 0) return null;

            foreach (XmlNode ndLocate in ndlSearch)
            {
                isEncripted
                    = this.DecryptNode(ndLocate) || isEncripted;

                MdData
                    = base.SelectSingleNode(ndLocate, "./gmd:MD_DataIdentification");

                if (MdData != null)
                {
                    // Aggregation entries here come from the data identification element, while
                    // GetSV_ServiceIdentificationAggregateInformation reads the same structure
                    // from the service element.
                    rtnData.Add(this.ReadAggregateInformation(MdData));
                }
            }

            {
                rtnData.EncryptionNeeded = isEncripted;
                return rtnData;
            }
        }

        public void SetMD_DataIdentificationAggregateInformation(ListableAbstractData data)
        {
            if (data == null) { throw new ArgumentNullException("MDI001"); }

            // Writes go under the data identification node, matching where
            // GetMD_DataIdentificationAggregateInformation reads.
            XmlNode MdMD = FindOrCreateDataNode();
            this.RemoveAllNode(MdMD, "./gmd:aggregationInfo");

            foreach (MD_AggregateInformation aggregateInformation in data)
            {
                XmlNode ndLocate
                    = CreateGMDNode(MdMD, "./gmd:aggregationInfo", data.EncryptionNeeded);

                this.WriteAggregateInformation(ndLocate, aggregateInformation);
            }
        }

        //SV_ServiceIdentification

        public ListableAbstractData GetSV_ServiceIdentificationAggregateInformation()
        {
            XmlNode MdService = null;
            ListableAbstractData rtnData = new ListableAbstractData();

            bool isEncripted = false;

            // srv:SV_ServiceIdentification
            // gmd:MD_DataIdentification
            XmlNodeList ndlSearch
                = base.SelectNodes("./gmd:identificationInfo");
            if (ndlSearch.Count <= 0) return null;

            foreach (XmlNode ndLocate in ndlSearch)
            {
                isEncripted
                    = base.DecryptNode(ndLocate) || isEncripted;

                MdService
                    = base.SelectSingleNode(ndLocate, "./srv:SV_ServiceIdentification");

                if (MdService != null)
                {
                    // Uses the same reader as the data-identification getter, applied to the
                    // service element.
                    rtnData.Add(this.ReadAggregateInformation(MdService));
                }
            }

            {
                rtnData.EncryptionNeeded = isEncripted;
                return rtnData;
            }
        }

        public void SetSV_ServiceIdentificationAggregateInformation(ListableAbstractData data)
        {
            if (data == null) { throw new ArgumentNullException("MDI001"); }

            XmlNode MdMD = FindOrCreateServiceNode();
            // Clears only aggregationInfo entries, so other children of the service node stay in
            // place.
            this.RemoveAllNode(MdMD, "./gmd:aggregationInfo");

            foreach (MD_AggregateInformation aggregateInformation in data)
            {
                XmlNode ndLocate
                    = CreateGMDNode(MdMD, "./gmd:aggregationInfo", data.EncryptionNeeded);

                this.WriteAggregateInformation(ndLocate, aggregateInformation);
            }
        }

        public ListableAbstractData GetSV_ServiceIdentificationOperation()
        {
            XmlNode MdService = null;
            ListableAbstractData rtnData = new ListableAbstractData();

            bool isEncripted = false;

            //   srv:SV_ServiceIdentification
            // - gmd:MD_DataIdentification
            XmlNodeList ndlSearch
                = base.SelectNodes("./gmd:identificationInfo");
            if (ndlSearch.Count <= 0) return null;

            foreach (XmlNode ndLocate in ndlSearch)
            {
                isEncripted
                    = base.DecryptNode(ndLocate) || isEncripted;

                MdService
                    = base.SelectSingleNode(ndLocate, "./srv:SV_ServiceIdentification");

                if (MdService != null)
                {
                    // One SV_OperationMetadata result per service element found.
                    rtnData.Add(this.ReadOperationMetadata(MdService));
                }
            }

            {
                rtnData.EncryptionNeeded = isEncripted;
                return rtnData;
            }
        }

        /// <summary>
        /// SV_ServiceIdentification
        /// srv:operation
        /// srv:SV_OperationMetadata
        /// </summary>
        public void SetSV_ServiceIdentificationOperation(ListableAbstractData data)
        {
            if (data == null) { throw new ArgumentNullException("MDI001"); }

            // data
            XmlNode MdMD = FindOrCreateServiceNode();
            this.RemoveAllNode(MdMD, "./srv:operation");

            foreach (SV_OperationMetadata svOperationMetadata in data)
            {
                // Unlike the other setters, this creates the node through base.CreateNode with an
                // extra path and an empty string argument instead of CreateGMDNode.
                XmlNode ndLocate
                    = base.CreateNode(MdMD, "./srv:SV_ServiceIdentification", "./srv:operation", "", data.EncryptionNeeded);

                this.WriteOperationMetadata(ndLocate, svOperationMetadata);
            }
        }

        public ListableAbstractData GetSV_ServiceIdentificationGeneralConstraints()
        {

            ListableAbstractData listData = new ListableAbstractData();

            // The single path spans every identificationInfo and every operation, so invocation
            // names from all services are gathered in document order.
            XmlNodeList metadataNodeList
                = SelectNodes("./gmd:identificationInfo/srv:SV_ServiceIdentification/srv:operation/srv:SV_OperationMetadata/srv:invocationName");

            if (metadataNodeList.Count <= 0) { return null; }

            // Unlike the other getters, decryption here is applied only to each
            // gco:CharacterString, not to the enclosing identificationInfo.
            bool isCodeSpaceEncrypted = false;
            foreach (XmlNode metadataNode in metadataNodeList)
            {
                XmlNode gco_CharacterString
                    = SelectSingleNode(metadataNode,
                      "./gco:CharacterString");

                // invocationName nodes without a gco:CharacterString child are skipped and add no
                // entry.
                if (gco_CharacterString != null)
                {
                    isCodeSpaceEncrypted
                        = this.DecryptNode(gco_CharacterString) || isCodeSpaceEncrypted;

                    listData.Add(this.ReadConstraints(gco_CharacterString));
                }
            }

            // If every invocationName lacked a CharacterString, an empty list with
            // EncryptionNeeded false is returned rather than null.
            listData.EncryptionNeeded = isCodeSpaceEncrypted;

            return listData;
        }
    }
}
