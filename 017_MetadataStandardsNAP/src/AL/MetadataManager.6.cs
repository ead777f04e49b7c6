using System;
using System.Collections.Generic;

using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;
using System.Xml;

namespace Metadata.Standards.NAP.AL
{
	public partial class MetadataManager : MetadataManagerBase
	{
        #region MD_Constraints

        /// <summary>
        /// Replaces all general constraints under the service node with the given list; an empty
        /// list clears them and writes nothing.
        /// </summary>
        public void SetSV_ServiceIdentificationGeneralConstraints(ListableAbstractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Everything below, both removal and writing, works on direct children of this node
            // only.
            XmlNode node = FindOrCreateServiceNode();

            // Empty MD_Metadata children are collected here and detached after the loop, because
            // removing nodes while enumerating the live ChildNodes list would break the
            // enumeration.
            List<XmlNode> nodesToRemove = new List<XmlNode>();
            foreach (XmlNode manNode in node.ChildNodes)
            {
                if (manNode.LocalName == "MD_Metadata")
                {
                    RemoveAllNode(manNode, "gmd:MD_Constraints"); // remove all old elements

                    // A wrapper that held only the removed constraints would otherwise remain as
                    // an empty element.
                    if (manNode.ChildNodes.Count == 0)
                    {
                        nodesToRemove.Add(manNode);
                    }
                }
            }
            foreach (XmlNode nd in nodesToRemove)
                node.RemoveChild(nd);

            // The typed foreach casts each element, so an element of another type throws
            // InvalidCastException, possibly after earlier elements were written and after the old
            // entries were already removed.
            foreach (MD_Constraints data_element in data)
            {
                // A fresh wrapper is created for every element, so a list of three entries yields
                // three new MD_Metadata children.
                XmlNode parent = CreateGMDNode(node, "MD_Metadata");

                // The flag comes from the list, not the element, so it applies to every entry
                // written in this call.
                WriteConstraints(parent, data_element, data.EncryptionNeeded);
            }
        }

        #endregion



        #region MD_SecurityConstraints

        /// <summary>
        /// Same remove-then-append sequence as the general setter, but for security constraints
        /// under the service node.
        /// </summary>
        public void SetSV_ServiceIdentificationSecurityConstraints(ListableAbstractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            XmlNode node = FindOrCreateServiceNode();

            List<XmlNode> nodesToRemove = new List<XmlNode>();
            foreach (XmlNode manNode in node.ChildNodes)
            {
                if (manNode.LocalName == "MD_Metadata")
                {
                    RemoveAllNode(manNode, "gmd:MD_SecurityConstraints"); // remove all old elements

                    if (manNode.ChildNodes.Count == 0)
                    {
                        nodesToRemove.Add(manNode);
                    }
                }
            }
            foreach (XmlNode nd in nodesToRemove)
                node.RemoveChild(nd);

            // A null data argument was rejected above; elements that are not security constraints
            // fail the cast here.
            foreach (MD_SecurityConstraints data_element in data)
            {
                XmlNode parent = CreateGMDNode(node, "MD_Metadata");

                WriteSecurityConstraints(parent, data_element, data.EncryptionNeeded);
            }
        }

        /// <summary>
        /// Returns the Security Constraints
        /// </summary>
        /// <returns>ListableAbstractData</returns>
        public ListableAbstractData GetSV_ServiceIdentificationSecurityConstraints()
        {
            bool encryptionNeeded = false;
            // Reads from the resourceConstraints path, not from the MD_Metadata children that the
            // setters write under the service node.
            XmlNodeList nl = SelectNodes("gmd:identificationInfo/*/gmd:resourceConstraints");
            // Null, not an empty list, means no resourceConstraints node exists at all; an empty
            // list means such nodes exist but none holds a security constraint.
            if (nl.Count <= 0)
            {// if entry is not provided, exit method
                return null;
            }

            ListableAbstractData resultListElements = new ListableAbstractData();

            foreach (XmlNode nlNode in nl)
            {
                // Only the first matching child of each resourceConstraints node is read.
                XmlNode node = SelectSingleNode(nlNode, "gmd:MD_SecurityConstraints");
                if (node != null)
                {
                    // DecryptNode sits on the left of the OR so it runs for every node even after
                    // the flag is already true; flags of false, true, false still give true, and
                    // all three nodes are decrypted.
                    encryptionNeeded = DecryptNode(node) || encryptionNeeded;

                    resultListElements.Add(ReadSecurityConstraints(node));
                }
            }

            // Carrying the flag on the result lets a later setter call write entries back with the
            // same encryption setting.
            resultListElements.EncryptionNeeded = encryptionNeeded;

            return resultListElements;
        }

        #endregion



        #region MD_LegalConstraints

        /// <summary>
        /// Returns the Legal Constraints
        /// </summary>
        /// <returns>ListableAbstractData</returns>
        public ListableAbstractData GetSV_ServiceIdentificationLegalConstraints()
        {
            // Queries the same path and element as the data identification legal getter, so both
            // return equal lists.
            bool encryptionNeeded = false;
            XmlNodeList nl = SelectNodes("gmd:identificationInfo/*/gmd:resourceConstraints");
            if (nl.Count <= 0)
            {// if entry is not provided, exit method
                return null;
            }

            ListableAbstractData resultListElements = new ListableAbstractData();

            foreach (XmlNode nlNode in nl)
            {
                XmlNode node = SelectSingleNode(nlNode, "gmd:MD_LegalConstraints");
                if (node != null)
                {
                    encryptionNeeded = DecryptNode(node) || encryptionNeeded;

                    resultListElements.Add(ReadLegalConstraints(node));
                }
            }

            resultListElements.EncryptionNeeded = encryptionNeeded;

            return resultListElements;
        }

        /// <summary>
        /// Replaces the legal constraints under the service node; other constraint kinds inside the
        /// same MD_Metadata wrappers are left in place.
        /// </summary>
        public void SetSV_ServiceIdentificationLegalConstraints(ListableAbstractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            XmlNode node = FindOrCreateServiceNode();

            List<XmlNode> nodesToRemove = new List<XmlNode>();
            foreach (XmlNode manNode in node.ChildNodes)
            {
                if (manNode.LocalName == "MD_Metadata")
                {
                    RemoveAllNode(manNode, "gmd:MD_LegalConstraints"); // remove all old elements

                    if (manNode.ChildNodes.Count == 0)
                    {
                        nodesToRemove.Add(manNode);
                    }
                }
            }
            foreach (XmlNode nd in nodesToRemove)
                node.RemoveChild(nd);

            foreach (MD_LegalConstraints data_element in data)
            {
                XmlNode parent = CreateGMDNode(node, "MD_Metadata");

                WriteLegalConstraints(parent, data_element, data.EncryptionNeeded);
            }
        }

        #endregion



        #region MD_Constraints for DataIdentification

        /// <summary>
        /// Returns the General Constraints
        /// </summary>
        /// <returns>ListableAbstractData</returns>
        public ListableAbstractData GetMD_DataIdentificationGeneralConstraints()
        {
            bool encryptionNeeded = false;
            // Uses the same path as the other getters, so it also reads general constraints
            // written by the service setter when they end up under this path.
            XmlNodeList nl = SelectNodes("gmd:identificationInfo/*/gmd:resourceConstraints");
            if (nl.Count <= 0)
            {// if entry is not provided, exit method
                return null;
            }

            ListableAbstractData resultListElements = new ListableAbstractData();

            foreach (XmlNode nlNode in nl)
            {
                // Security and legal constraints are separate elements and are not picked up by
                // this general query.
                XmlNode node = SelectSingleNode(nlNode, "gmd:MD_Constraints");
                if (node != null)
                {
                    encryptionNeeded = DecryptNode(node) || encryptionNeeded;

                    resultListElements.Add(ReadConstraints(node));
                }
            }

            resultListElements.EncryptionNeeded = encryptionNeeded;

            return resultListElements;
        }

        /// <summary>
        /// Same as the service general setter except that it targets the data identification node.
        /// </summary>
        public void SetMD_DataIdentificationGeneralConstraints(ListableAbstractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Created if absent, so calling this with an empty list can still add an empty data
            // node.
            XmlNode node = FindOrCreateDataNode();

            List<XmlNode> nodesToRemove = new List<XmlNode>();
            foreach (XmlNode manNode in node.ChildNodes)
            {
                if (manNode.LocalName == "MD_Metadata")
                {
                    RemoveAllNode(manNode, "gmd:MD_Constraints"); // remove all old elements

                    if (manNode.ChildNodes.Count == 0)
                    {
                        nodesToRemove.Add(manNode);
                    }
                }
            }
            foreach (XmlNode nd in nodesToRemove)
                node.RemoveChild(nd);

            foreach (MD_Constraints data_element in data)
            {
                XmlNode parent = CreateGMDNode(node, "MD_Metadata");

                WriteConstraints(parent, data_element, data.EncryptionNeeded);
            }
        }

        #endregion



        #region MD_LegalConstraints for DataIdentification

        /// <summary>
        /// Returns the Legal Constraints
        /// </summary>
        /// <returns>ListableAbstractData</returns>
        public ListableAbstractData GetMD_DataIdentificationLegalConstraints()
        {
            // Null when no resourceConstraints node exists; otherwise a list whose
            // EncryptionNeeded is true if any legal entry was decrypted.
            bool encryptionNeeded = false;
            XmlNodeList nl = SelectNodes("gmd:identificationInfo/*/gmd:resourceConstraints");
            if (nl.Count <= 0)
            {// if entry is not provided, exit method
                return null;
            }

            ListableAbstractData resultListElements = new ListableAbstractData();

            foreach (XmlNode nlNode in nl)
            {
                XmlNode node = SelectSingleNode(nlNode, "gmd:MD_LegalConstraints");
                if (node != null)
                {
                    encryptionNeeded = DecryptNode(node) || encryptionNeeded;

                    resultListElements.Add(ReadLegalConstraints(node));
                }
            }

            resultListElements.EncryptionNeeded = encryptionNeeded;

            return resultListElements;
        }

        /// <summary>
        /// Removes old legal entries under the data node, discards wrappers emptied by that
        /// removal, then appends one wrapper per element.
        /// </summary>
        public void SetMD_DataIdentificationLegalConstraints(ListableAbstractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            XmlNode node = FindOrCreateDataNode();

            List<XmlNode> nodesToRemove = new List<XmlNode>();
            foreach (XmlNode manNode in node.ChildNodes)
            {
                if (manNode.LocalName == "MD_Metadata")
                {
                    RemoveAllNode(manNode, "gmd:MD_LegalConstraints"); // remove all old elements

                    if (manNode.ChildNodes.Count == 0)
                    {
                        nodesToRemove.Add(manNode);
                    }
                }
            }
            foreach (XmlNode nd in nodesToRemove)
                node.RemoveChild(nd);

            // Each element is written with the list-wide encryption flag, mirroring what the legal
            // getter reports.
            foreach (MD_LegalConstraints data_element in data)
            {
                XmlNode parent = CreateGMDNode(node, "MD_Metadata");

                WriteLegalConstraints(parent, data_element, data.EncryptionNeeded);
            }
        }

        #endregion
    }
}
