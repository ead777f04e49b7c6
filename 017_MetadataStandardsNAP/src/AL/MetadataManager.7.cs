/*
 * Reads and writes parts of an XML metadata document's identification info: security
 * classification codes, a group of data-identification elements, and service-identification
 * elements. Each Get method selects nodes by XPath, passes each matched element through
 * DecryptNode, ORs the results into a flag, and converts the element with a Read or Parse helper
 * into a data object whose EncryptionNeeded carries that flag; it returns null when nothing
 * relevant is found. Each Set method rejects null, finds or creates the parent node, removes the
 * elements it manages, then rebuilds one element per value with CreateGMDNode and a Write helper.
 * The Set methods for the data and service groups pass the object's EncryptionNeeded to
 * CreateGMDNode, so a Get followed by a Set carries the flag back into the document.
 */
using System.Collections.Generic;
using System.Xml;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
    {
        public MetadataEditor.Common.AL.Data.ListableAbstractData GetMD_DataIdentificationSecurityConstraints()
        {
            // Once any DecryptNode call returns true, enc stays true, so one such node marks the
            // whole list.
            bool enc = false;

            XmlNodeList nl = SelectNodes("./*/gmd:identificationInfo/gmd:MD_DataIdentification/gmd:resourceConstraints/gmd:MD_SecurityConstraints");
            // No matching element yields null rather than an empty list, so callers can tell
            // absence from an empty result.
            if (nl.Count == 0) return null;

            var list = new MetadataEditor.Common.AL.Data.ListableAbstractData();

            foreach (XmlNode n in nl)
            {
                // Constraints without a classification code are skipped, so the list can be
                // shorter than nl.Count; three constraint elements with one lacking the code give
                // two entries.
                XmlNode node = SelectSingleNode(n, "gmd:classification/gmd:MD_ClassificationCode");
                if (node != null)
                {
                    // The non-short-circuit |= on bools means DecryptNode runs for every node even
                    // after enc is already true.
                    enc |= DecryptNode(node);
                    list.Add(ReadSecurityConstraints(node));
                }
            }
            list.EncryptionNeeded = enc;
            return list;
        }

        public void SetMD_DataIdentificationSecurityConstraints(MetadataEditor.Common.AL.Data.ListableAbstractData data)
        {
            if(data == null) throw new System.ArgumentNullException(NAPMessageNames.ArgumentNullExceptionMessage);

            XmlNode parent = FindOrCreateDataNode();
            // Empty elements are gathered first and removed after the loop, because removing
            // children from parent.ChildNodes while enumerating it would disturb the enumeration.
            List<XmlNode> emptyNodes = new List<XmlNode>();
            foreach(XmlNode n in parent.ChildNodes)
            {
                if(n.LocalName == "MD_SecurityConstraints")
                {
                    RemoveAllNode(n, "gmd:classification/gmd:MD_ClassificationCode");
                    // After the classification is stripped, an element with no child nodes left is
                    // dropped, while one still holding other content is kept.
                    if(n.ChildNodes.Count < 1)
                        emptyNodes.Add(n);
                }
            }
            foreach(XmlNode emptyNode in emptyNodes)
                parent.RemoveChild(emptyNode);

            // The foreach casts each entry to MD_SecurityConstraints, so an entry of another
            // runtime type throws InvalidCastException.
            foreach(MD_SecurityConstraints constraints in data)
            {
                XmlNode constraintsNode = CreateGMDNode(parent, "MD_SecurityConstraints");
                // The list-level EncryptionNeeded is applied to every entry written.
                WriteSecurityConstraints(constraintsNode, constraints, data.EncryptionNeeded);
            }
        }

        public OtherlDataIdentificationData GetOtherlDataIdentificationData()
        {
            OtherlDataIdentificationData ret = new OtherlDataIdentificationData();
            bool enc = false;

            // valid stays false unless at least one child has a recognized name, so a node whose
            // children are all unrecognized gives null.
            bool valid = false;
            XmlNode tmp = SelectSingleNode("./*/gmd:identificationInfo/gmd:MD_DataIdentification/gmd:status");
            if (tmp == null) return null;

            // Children are matched by local name, ignoring any namespace prefix; children with
            // other names fall through the switch without being read.
            foreach (XmlNode child in tmp.ChildNodes)
            {
                switch (child.LocalName)
                {
                    case "descriptiveKeywords":
                        valid = true;
                        enc |= DecryptNode(child);
                        ret.Credit.Add(ReadString(child));
                        break;
                    case "status":
                        valid = true;
                        enc |= DecryptNode(child);
                        ret.Status.Add(ReadProgressCode(child));
                        break;
                    case "pointOfContact":
                        valid = true;
                        enc |= DecryptNode(child);
                        // A pointOfContact counts toward valid and the encryption flag even when
                        // it holds no CI_ResponsibleParty, in which case nothing is added.
                        XmlNode partyNode = SelectSingleNode(child, "gmd:CI_ResponsibleParty");
                        if (partyNode != null)
                        {
                            ret.PointOfContact.Add(ParseResponsibleParty(partyNode));
                        }
                        break;
                    case "spatialRepresentationType":
                        valid = true;
                        enc |= DecryptNode(child);
                        ret.SpatialRepresentationType.Add(ReadSpatialRepresentationTypeCode(child));
                        break;
                    case "spatialResolution":
                        valid = true;
                        enc |= DecryptNode(child);
                        XmlNode resolutionNode = SelectSingleNode(child, "gmd:MD_Resolution");
                        if (resolutionNode != null)
                            ret.SpatialResolution.Add(ReadResolution(resolutionNode));
                        break;
                }
            }

            // Null here lets callers tell an element with no recognized content from one with
            // content.
            if (!valid) return null;
            ret.EncryptionNeeded = enc;
            return ret;
        }
        
        public void SetOtherlDataIdentificationData(OtherlDataIdentificationData data)
        {
            if (data == null) throw new System.ArgumentNullException(NAPMessageNames.ArgumentNullExceptionMessage);
            XmlNode dataNode = FindOrCreateDataNode();

            // All five managed element kinds are removed before writing, so the result reflects
            // only data's collections and not earlier content.
            RemoveAllNode(dataNode, "descriptiveKeywords");
            RemoveAllNode(dataNode, "status");
            RemoveAllNode(dataNode, "pointOfContact");
            RemoveAllNode(dataNode, "spatialRepresentationType");
            RemoveAllNode(dataNode, "spatialResolution");

            // Each collection item gets its own element, written in groups: credits, statuses,
            // contacts, representation types, resolutions; an empty collection writes no element
            // of that kind.
            foreach (NapString credit in data.Credit)
                WriteString(CreateGMDNode(dataNode, "descriptiveKeywords", data.EncryptionNeeded), credit);
            foreach (MD_ProgressCode status in data.Status)
                WriteProgressCode(CreateGMDNode(dataNode, "status", data.EncryptionNeeded), status);
            foreach (CI_ResponsibleParty party in data.PointOfContact)
                WriteResponsibleParty(CreateGMDNode(dataNode, "pointOfContact", data.EncryptionNeeded), party);
            foreach (MD_SpatialRepresentationTypeCode representationType in data.SpatialRepresentationType)
                WriteSpatialRepresentationTypeCode(CreateGMDNode(dataNode, "spatialRepresentationType", data.EncryptionNeeded), representationType);
            foreach (MD_Resolution resolution in data.SpatialResolution)
                WriteResolution(CreateGMDNode(dataNode, "spatialResolution", data.EncryptionNeeded), resolution);
        }
        
        public GeneralServiceIdentificationData GetGeneralServiceIdentificationData()
        {
            GeneralServiceIdentificationData ret = new GeneralServiceIdentificationData();
            bool enc = false;

            XmlNode tmp = SelectSingleNode("./*/gmd:identificationInfo/srv:SV_ServiceIdentification");
            if (tmp == null) return null;

            // Same pattern as the data reader: only recognized children set valid, and a service
            // node with none of them yields null.
            bool valid = false;
            foreach (XmlNode child in tmp.ChildNodes)
            {
                switch (child.LocalName)
                {
                    // abstract, serviceType and purpose are single-valued, so a repeated child
                    // overwrites the earlier value; serviceTypeVersion instead accumulates every
                    // occurrence.
                    case "abstract":
                        valid = true;
                        enc |= DecryptNode(child);
                        ret.Abstract = ReadString(child);
                        break;
                    case "serviceType":
                        valid = true;
                        enc |= DecryptNode(child);
                        ret.ServiceType = ReadGenericName(child);
                        break;
                    case "serviceTypeVersion":
                        valid = true;
                        enc |= DecryptNode(child);
                        ret.ServiceTypeVersion.Add(ReadString(child));
                        break;
                    case "purpose":
                        valid = true;
                        enc |= DecryptNode(child);
                        ret.Purpose = ReadString(child);
                        break;
                    case "serviceProperties":
                        valid = true;
                        enc |= DecryptNode(child);
                        XmlNode propertiesNode = SelectSingleNode(child, "srv:SV_ServiceProperties");
                        // A serviceProperties child without SV_ServiceProperties still sets valid
                        // but leaves AccessProperties as constructed.
                        if (propertiesNode != null)
                            ret.AccessProperties = ReadStandardOrderProcess(propertiesNode);
                        break;
                    default:
                        // continue here moves on to the next child exactly as break would, since
                        // nothing follows the switch in the loop.
                        continue;
                }
            }

            if (!valid) return null;

            ret.EncryptionNeeded = enc;
            return ret;
        }
        
    public void SetGeneralServiceIdentificationData(GeneralServiceIdentificationData data)
    {
        if (data == null) throw new System.ArgumentNullException(NAPMessageNames.ArgumentNullExceptionMessage);
        // Service elements go under the node from FindOrCreateServiceNode, not the data node used
        // by the other setters.
        XmlNode serviceNode = FindOrCreateServiceNode();

        RemoveAllNode(serviceNode, "abstract");
        RemoveAllNode(serviceNode, "purpose");
        RemoveAllNode(serviceNode, "serviceType");
        RemoveAllNode(serviceNode, "serviceTypeVersion");
        RemoveAllNode(serviceNode, "serviceProperties");

        // abstract, purpose, serviceType and serviceProperties are each created exactly once
        // whatever the property's value; only serviceTypeVersion depends on a collection's count.
        WriteString(CreateGMDNode(serviceNode, "abstract", data.EncryptionNeeded), data.Abstract);
        WriteString(CreateGMDNode(serviceNode, "purpose", data.EncryptionNeeded), data.Purpose);
        WriteName(CreateGMDNode(serviceNode, "serviceType", data.EncryptionNeeded), data.ServiceType);
        foreach (NapString version in data.ServiceTypeVersion)
            WriteString(CreateGMDNode(serviceNode, "serviceTypeVersion", data.EncryptionNeeded), version);
        WriteStandardOrderProcess(CreateGMDNode(serviceNode, "serviceProperties", data.EncryptionNeeded), data.AccessProperties);
    }
  }
}
