/*
 * Reads and writes the contact, security-constraint, constraint and maintenance sections of an ISO
 * 19115 metadata XML document, using node helpers inherited from MetadataManagerBase. Each getter
 * selects nodes by XPath, decrypts them with DecryptNode and parses them into data objects. It
 * also records in EncryptionNeeded whether any decrypted node reported encryption, so a later
 * setter can write the data back the same way. Getters return null instead of an empty collection
 * when nothing matches. Setters first remove the existing nodes and then create one fresh node per
 * item, so a write replaces the section rather than merging into it.
 */
using System;
using System.Xml;
using System.Linq;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using SoldeVik;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;


namespace Metadata.Standards.NAP.AL {
  /// <summary>The NAP (ISO 19115 NL) Metadata Manager.</summary>
  public partial class MetadataManager : MetadataManagerBase {

    #region Contacts

    /// <summary>Retrieves the general contacts from the file.</summary>
    public GeneralContactsData GetGeneralContacts() {
      XmlNode contactInfo = null;

      XmlNodeList nodes = SelectNodes(XPaths.RootNodes);
      if (nodes.Count <= 0)
        return null;
      bool encrypted = false;
      GeneralContactsData data = new GeneralContactsData();
      foreach (XmlNode contactNode in nodes) {
        // Each root node is decrypted before its contact information is searched for. The |= keeps
        // the flag true once any node reports encryption; for example, results false, true, false
        // give true.
        encrypted |= DecryptNode(contactNode);
        contactInfo = SelectSingleNode(contactNode, XPaths.ContactInformation);
        if (contactInfo != null)
          data.Contacts.Add(ParseResponsibleParty(contactInfo));
      }
      // Root nodes can exist without any contact information, and that case also yields null
      // rather than an empty list.
      if (data.Contacts.Count <= 0)
        return null;
      data.EncryptionNeeded = encrypted;
      return data;
    }

    /// <summary>Writes the general contacts to the file.</summary>
    public void SetGeneralContacts(GeneralContactsData data) {
      if (data == null)
        throw new ArgumentNullException("data");

      XmlNode rootNode = SelectOrCreateSingleNode(XPaths.RootNodes);
      // Existing contact information is cleared before re-adding, so calling this twice with the
      // same data does not duplicate contacts.
      RemoveAllNode(rootNode, XPaths.ContactInformation);
      foreach (CI_ResponsibleParty current in data.Contacts) {
        // Here the encryption flag goes to CreateNode, whereas the constraint setters pass it to
        // their Write method instead.
        XmlNode newContactNode = CreateNode(rootNode, XPaths.Contact, XPaths.ContactInformation, XPaths.RootNodes, data.EncryptionNeeded);
        WriteResponsibleParty(newContactNode, current);
      }
    }

    #endregion
    #region Metadata Security Contraints (MD_SecurityConstraints)

    /// <summary>Gets the MD_SecurityConstraints.</summary>
    public MD_SecurityConstraintsList GetMD_SecurityConstraintsList() {
      XmlNodeList nodes = SelectNodes(XPaths.RootNodes);
      if (nodes.Count <= 0)
        return null;
      bool encrypted = false;
      MD_SecurityConstraintsList data = new MD_SecurityConstraintsList();
      foreach (XmlNode current in nodes) {
        // Unlike the contacts getter, only the matched MD_SecurityConstraints node is decrypted,
        // not the root node that contains it.
        XmlNode securityInfo = SelectSingleNode(current, "gmd:MD_SecurityConstraints");
        if (securityInfo != null) {
          encrypted |= DecryptNode(securityInfo);
          data.Values.Add(ReadSecurityConstraints(securityInfo));
        }
      }
      if (data.Values.Count <= 0)
        return null;
      data.EncryptionNeeded = encrypted;
      return data;
    }

    /// <summary>Writes the MD_SecurityConstraints.</summary>
    public void SetMD_SecurityConstraintsList(MD_SecurityConstraintsList data) {
      // Each matched resourceConstraints node is detached from its parent, and that parent is then
      // detached from its own parent when it has one.
      XmlNodeList nodes = SelectNodes("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:resourceConstraints");
      XmlNode rootNode = SelectOrCreateSingleNode(XPaths.RootNodes);
      foreach (XmlNode node in nodes) {
        XmlNode parent = node.ParentNode;
        if (parent == null)
          continue;
        parent.RemoveChild(node);
        if (parent.ParentNode == null)
          continue;
        parent.ParentNode.RemoveChild(parent);
      }
      // Every value gets its own new node, and WriteSecurityConstraints receives the list-wide
      // encryption flag.
      foreach (MD_SecurityConstraints current in data.Values) {
        XmlNode newContactNode = CreateNode(rootNode, XPaths.Contact, "gmd:MD_SecurityConstraints", XPaths.RootNodes);
        WriteSecurityConstraints(newContactNode, current, data.EncryptionNeeded);
      }
    }

    #endregion
    #region Metadata Constraints (MD_Constraints)

    /// <summary>Gets the MD_Constraints.</summary>
    public MD_ConstraintsList GetMD_ConstraintsList() {
      XmlNodeList nodes = SelectNodes(XPaths.RootNodes);
      if (nodes.Count <= 0)
        return null;
      bool encrypted = false;
      MD_ConstraintsList data = new MD_ConstraintsList();
      foreach (XmlNode current in nodes) {
        XmlNode constraintsNode = SelectSingleNode(current, "gmd:MD_Constraints");
        if (constraintsNode != null) {
          encrypted |= DecryptNode(constraintsNode);
          data.Values.Add(ReadConstraints(constraintsNode));
        }
      }
      if (data.Values.Count <= 0)
        return null;
      data.EncryptionNeeded = encrypted;
      return data;
    }

    /// <summary>Writes the MD_Constraints.</summary>
    public void SetMD_ConstraintsList(MD_ConstraintsList data) {
      // This removes the same path as SetMD_SecurityConstraintsList, so calling either setter also
      // clears nodes at that path written by the other.
      XmlNodeList nodes = SelectNodes("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:resourceConstraints");
      XmlNode rootNode = SelectOrCreateSingleNode(XPaths.RootNodes);
      foreach (XmlNode node in nodes) {
        XmlNode parent = node.ParentNode;
        if (parent == null)
          continue;
        parent.RemoveChild(node);
        if (parent.ParentNode == null)
          continue;
        parent.ParentNode.RemoveChild(parent);
      }
      foreach (MD_Constraints current in data.Values) {
        XmlNode newContactNode = CreateNode(rootNode, XPaths.Contact, "gmd:MD_Constraints", XPaths.RootNodes);
        WriteConstraints(newContactNode, current, data.EncryptionNeeded);
      }
    }

    #endregion
    #region Metadata Maintenance (MD_MaintenanceInformation)

    /// <summary>Gets the MD_Maintenance.</summary>
    public MD_MaintenanceInformation GetMD_MaintenanceInformation() {
      // Maintenance is a single fixed-path node, so a missing node returns null without parsing
      // anything.
      XmlNode maintenanceInfo = SelectSingleNode("gmd:MD_Metadata/gmd:metadataMaintenance");
      if (maintenanceInfo == null)
        return null;
      // The flag from the outer metadataMaintenance node replaces the one
      // ParseMaintenanceInformation sets from the inner node. For example, with the outer node
      // giving false and the inner giving true, the result ends as false.
      bool encrypted = DecryptNode(maintenanceInfo);
      MD_MaintenanceInformation results = ParseMaintenanceInformation(SelectSingleNode(maintenanceInfo, "gmd:MD_MaintenanceInformation"));
      if (results != null)
        results.EncryptionNeeded = encrypted;
      return results;
    }

    /// <summary>Parses an MD_Maintenance node into an MD_MaintenanceInformation .Net object. </summary>
    private MD_MaintenanceInformation ParseMaintenanceInformation(XmlNode maintenanceNode) {
      if (maintenanceNode == null)
        return null;
      MD_MaintenanceInformation results = new MD_MaintenanceInformation();
      results.EncryptionNeeded = DecryptNode(maintenanceNode);
      // Matching on LocalName ignores the namespace prefix, and any child not listed below is
      // skipped. The list-valued fields accumulate one entry per repeated child.
      foreach (XmlNode current in maintenanceNode.ChildNodes) {
        switch (current.LocalName) {
          case "maintenanceAndUpdateFrequency":
            results.MaintenanceAndUpdateFrequency = ReadMaintenanceFrequencyCode(current);
            break;
          case "dateOfNextUpdate":
            results.DateOfNextUpdate = ReadDateTime(current);
            break;
          case "userDefinedMaintenanceFrequency":
            results.UserDefinedMaintenanceFrequency = ReadPeriodDuration(current);
            break;
          case "updateScope":
            results.UpdateScope.Add(ParseScopeCode(current));
            break;
          case "updateScopeDescription":
            results.UpdateScopeDescription.Add(ParseScopeDescription(current));
            break;
          case "maintenanceNote":
            results.MaintenanceNote.Add(ReadString(current));
            break;
          case "contact":
            // A contact child without a ContactInformation node adds nothing to the Contact list.
            XmlNode contactNode = SelectSingleNode(current, XPaths.ContactInformation);
            if (contactNode != null)
              results.Contact.Add(ParseResponsibleParty(contactNode));
            break;
        }
      }
      return results;
    }

    /// <summary>Sets the MD_Maintenance.</summary>
    public void SetMD_MaintenanceInformation(MD_MaintenanceInformation maintenance) {
      XmlNode maintenanceNode = SelectOrCreateSingleNode("gmd:MD_Metadata/gmd:metadataMaintenance");
      // Old MD_MaintenanceInformation children are removed before writing, and the encryption
      // attribute goes on the outer node, which is the node the getter's flag comes from.
      RemoveAllNode(maintenanceNode, "gmd:MD_MaintenanceInformation");
      SetEncryptionAttribute(maintenanceNode, maintenance.EncryptionNeeded);
      WriteMaintenanceInformation(maintenanceNode, maintenance);
    }

    #endregion
  }
}
