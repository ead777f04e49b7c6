/*
 * Converts address, online-resource, code-list and constraint metadata between model objects and
 * XML nodes. Each writer adds a wrapper element such as CI_Address under the given node and then
 * one child per field in a fixed order. Readers either walk the direct children by local name or
 * look up a single code element. Code values go to XML as the enum member name and come back
 * through case-insensitive Enum.Parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common.AL;
using MetadataEditor.Common;

namespace Metadata.Standards.NAP.AL {
  public partial class MetadataManager : MetadataManagerBase {

    #region CI_Address

    /// <summary>
    /// Fields are written in the order delivery point, city, administrative area, postal code,
    /// country, then the mail addresses.
    /// </summary>
    private void WriteAddress(XmlNode e, CI_Address x) {
      if (e == null) throw new ArgumentNullException("e");
      if (x == null) throw new ArgumentNullException("x");
      XmlNode cia = CreateNode(e, XsiNamespaceName, "CI_Address", XsiNamespaceUri);
      WriteString(CreateNode(cia, XsiNamespaceName, "deliveryPoint", XsiNamespaceUri), x.DeliveryPoint);
      WriteString(CreateNode(cia, XsiNamespaceName, "city", XsiNamespaceUri), x.City);
      WriteString(CreateNode(cia, XsiNamespaceName, "administrativeArea", XsiNamespaceUri), x.AdministrativeArea);
      WriteString(CreateNode(cia, XsiNamespaceName, "postalCode", XsiNamespaceUri), x.PostalCode);
      WriteString(CreateNode(cia, XsiNamespaceName, "country", XsiNamespaceUri), x.Country);
      // Each address gets its own electronicMailAddress element, in list order, so two entries
      // produce two siblings and an empty list produces none.
      foreach (var xi in x.ElectronicMailAddress) {
        WriteString(CreateNode(cia, XsiNamespaceName, "electronicMailAddress", XsiNamespaceUri), xi);
      }
    }

    #endregion

    #region CI_OnlineResource

    /// <summary>
    /// Children are matched by local name, so any namespace prefix is accepted. Unknown names are
    /// skipped, and a repeated element overwrites the earlier value, so the last one wins.
    /// </summary>
    private CI_OnlineResource ReadOnlineResource(XmlNode e) {
      if (e == null) throw new ArgumentNullException("e");
      var x = new CI_OnlineResource();
      var xi = e.ChildNodes.GetEnumerator();
      while (xi.MoveNext()) {
        var node = (XmlNode)xi.Current;
        switch (node.LocalName) {
          default:
            break;
          case "applicationProfile":
            x.ApplicationProfile = ReadString(node);
            break;
          case "description":
            x.Description = ReadString(node);
            break;
          case "function":
            x.Function = ParseOnLineFunctionCode(node);
            break;
          case "linkage":
            x.Linkage = ReadUrl(node);
            break;
          case "name":
            x.Name = ReadString(node);
            break;
          case "protocol":
            x.Protocol = ReadString(node);
            break;
        }
      }
      return x;
    }

    /// <summary>
    /// Linkage and protocol are always given a node, while the three plain-text fields go through
    /// WriteStringNode with false. The function code is written last.
    /// </summary>
    private void WriteOnlineResource(XmlNode e, CI_OnlineResource x) {
      if (e == null) throw new ArgumentNullException("e");
      if (x == null) throw new ArgumentNullException("x");
      XmlNode cior = CreateNode(e, XsiNamespaceName, "CI_OnlineResource", XsiNamespaceUri);
      WriteUrl(CreateNode(cior, XsiNamespaceName, "linkage", XsiNamespaceUri), x.Linkage);
      WriteString(CreateNode(cior, XsiNamespaceName, "protocol", XsiNamespaceUri), x.Protocol);
      WriteStringNode(cior, XsiNamespaceName, "applicationProfile", XsiNamespaceUri, x.ApplicationProfile, false);
      WriteStringNode(cior, XsiNamespaceName, "name", XsiNamespaceUri, x.Name, false);
      WriteStringNode(cior, XsiNamespaceName, "description", XsiNamespaceUri, x.Description, false);
      WriteOnLineFunctionCode(CreateNode(cior, XsiNamespaceName, "function", XsiNamespaceUri), x.Function);
    }

    #endregion

    #region MD_ClassificationCode
    /// <summary>
    /// ChildNodes also counts text nodes, so the else branch runs only when e has no child at all.
    /// In the first branch, a missing MD_ClassificationCode element leaves Code at its default
    /// value. Enum.Parse throws ArgumentException for text that matches no member name; with
    /// ignoreCase, "RESTRICTED" and "restricted" resolve to the same member.
    /// </summary>
    private MD_ClassificationCode ReadClassificationCode(XmlNode e) {
      MD_ClassificationCode x = new MD_ClassificationCode();
      if (e.ChildNodes.Count > 0) {
        XmlNode node = SelectSingleNode(e, "MD_ClassificationCode");
        if (node != null) {
          x.Code = (MD_ClassificationCode.Codes)Enum.Parse(typeof(MD_ClassificationCode.Codes), node.InnerText, true);
        } 
      } else {
        x.Code = (MD_ClassificationCode.Codes)Enum.Parse(typeof(MD_ClassificationCode.Codes), e.InnerText, true);
      }
      return x;
    }
    /// <summary>
    /// SelectOrCreateSingleNode reuses an existing MD_ClassificationCode child, so writing twice
    /// replaces the text instead of adding a second element.
    /// </summary>
    private void WriteClassificationCode(XmlNode e, MD_ClassificationCode x) {
      if (e == null) throw new ArgumentNullException("e");
      if (x == null) throw new ArgumentNullException("x");
      XmlNode node = SelectOrCreateSingleNode(e, XsiNamespaceName, "MD_ClassificationCode", XsiNamespaceUri);
      node.InnerText = x.Code.ToString();
    }
    #endregion

    #region MD_MaintenanceFrequencyCode
    /// <summary>
    /// The lookup rules are the same as for classification codes: a nested
    /// MD_MaintenanceFrequencyCode element is used if e has children, otherwise the text of e
    /// itself.
    /// </summary>
    private MD_MaintenanceFrequencyCode ReadMaintenanceFrequencyCode(XmlNode e) {
      MD_MaintenanceFrequencyCode x = new MD_MaintenanceFrequencyCode();
      if (e.ChildNodes.Count > 0) {
        XmlNode node = SelectSingleNode(e, "MD_MaintenanceFrequencyCode");
        if (node != null) {
          x.Code = (MD_MaintenanceFrequencyCode.Codes)Enum.Parse(typeof(MD_MaintenanceFrequencyCode.Codes), node.InnerText, true);
        }
      } else {
        x.Code = (MD_MaintenanceFrequencyCode.Codes)Enum.Parse(typeof(MD_MaintenanceFrequencyCode.Codes), e.InnerText, true);
      }
      return x;
    }
    /// <summary>
    /// The enum member name is stored as text, which is the form the reader parses back.
    /// </summary>
    private void WriteMaintenanceFrequencyCode(XmlNode e, MD_MaintenanceFrequencyCode x) {
      if (e == null) throw new ArgumentNullException("e");
      if (x == null) throw new ArgumentNullException("x");
      XmlNode node = SelectOrCreateSingleNode(e, XsiNamespaceName, "MD_MaintenanceFrequencyCode", XsiNamespaceUri);
      node.InnerText = x.Code.ToString();
    }

    #endregion

    #region MD_Constraints
    /// <summary>
    /// Each useLimitation match is read as a string and appended in document order, so no matches
    /// adds nothing.
    /// </summary>
    private MD_Constraints ReadConstraints(XmlNode e) {
      if (e == null) throw new ArgumentNullException("e");
      MD_Constraints x = new MD_Constraints();
      IEnumerator xi = SelectNodes(e, "useLimitation").GetEnumerator();
      while (xi.MoveNext()) {
        XmlNode node = (XmlNode)xi.Current;
        x.UseLimitation.Add(ReadString(node));
      }
      return x;
    }
    #endregion

  }
}
