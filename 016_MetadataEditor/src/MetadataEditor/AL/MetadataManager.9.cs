/*
 * Reads and writes the distinfo and metainfo sections of an XML metadata document, converting them
 * to and from DistinfoData, MetadataReferenceGeneralData and MetadataReferenceExtensionsData. Each
 * getter selects its nodes by XPath and calls DecryptNode on each node before walking the
 * children. It maps known child names to properties and ignores the rest. The distinfo and
 * metextns setters remove the existing nodes and rebuild them from the data, stamping an
 * encryption attribute on each new node. The general reference setter instead updates or creates
 * single child nodes in place. Contact, time-period and order-process blocks are handed to shared
 * parse and write helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using ESRI.ArcGIS.Geodatabase;

using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;

using SoldeVik.IxdaVan.Logging;
using SoldeVik.Utils;

namespace MetadataEditor.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        // distinfo
        #region GetDistinfoData
        public DistinfoData GetDistinfoData()
        {
            const string xpath = "metadata/distinfo";
            var list = SelectNodes(xpath);
            // No distinfo node yields null rather than an empty DistinfoData, so callers must
            // check for null.
            if (list == null || list.Count <= 0)
                return null;
            var metadata = new DistinfoData();
            foreach (XmlNode node in list)
            {
                // depending on if encryption is on or off
                metadata.EncryptionNeeded = DecryptNode(node);
                // EncryptionNeeded is reassigned for every distinfo node, so the last node's value
                // wins. A node without children adds no entry, which is how the empty distinfo
                // written by SetDistinfoData reads back as zero items.
                if (node.ChildNodes.Count > 0)
                {
                   var table = new DistinfoData.Entry();
                    // Child elements whose names are not matched below are silently ignored. A
                    // repeated name overwrites the earlier value, except for stdorder.
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        var nodeName = childNode.Name;
                        switch (nodeName)
                        {
                            case "resdesc":
                                table.Resdesc = childNode.InnerText;
                                break;
                            case "distliab":
                                table.Distliab = childNode.InnerText;
                                break;
                            case "custom":
                                table.Custom = childNode.InnerText;
                                break;
                            case "techpreq":
                                table.Techpreq = childNode.InnerText;
                                break;
                            case "distrib":
                                // Only the first cntinfo under distrib is taken; if there is none,
                                // null is passed on to ParseContactInfo.
                                var xnode1 = childNode.SelectSingleNode("cntinfo");
                                table.Distrib = ParseContactInfo(xnode1);
                                break;
                            case "availabl":
                                // The time period is read with avfames as its element name, the
                                // same name WriteTimePeriod receives in SetDistinfoData.
                                table.Availabl = ParseTimePeriod(childNode, "avfames");
                                break;
                            case "stdorder":
                                // Each stdorder element appends one item, so repeated stdorder
                                // elements accumulate instead of replacing one another.
                                table.Stdorder.Items.Add(ReadStandardOrderProcess(childNode));
                                break;

                        }
                    }
                    metadata.Items.Add(table);
                }
            }
            return metadata;
        }
        #endregion
        // SetDistinfoData
        #region SetDistinfoData
        public void SetDistinfoData(DistinfoData data)
        {
            const string xpath = "metadata";

            if (data == null)
                throw new ArgumentNullException("data");
            // parentNode is the metadata node; the old distinfo nodes are removed first so that
            // saving twice does not duplicate them.
            var parentNode = SelectOrCreateSingleNode(xpath);
            var list = SelectNodes("metadata/distinfo");
            if (list != null)
            {
                foreach (XmlNode node in list)
                    parentNode.RemoveChild(node);
            }
            // With no entries, one empty distinfo is still written so that the encryption setting
            // survives a later read.
            if (data.Items.Count <= 0)
            {
                var Node = CreateNode(parentNode, @"distinfo");
                SetEncryptionAttribute(Node, data.EncryptionNeeded);
                return;
            }
            // Each entry gets its own distinfo node, and all of them carry the same encryption
            // flag from data.
            foreach (var distinfo in data.Items)
            {
                var node = CreateNode(parentNode, "distinfo");
                // encryption
                SetEncryptionAttribute(node, data.EncryptionNeeded);
                // subelements
                CreateNode(node, "resdesc").InnerText = distinfo.Resdesc;
                CreateNode(node, "distliab").InnerText = distinfo.Distliab;
                CreateNode(node, "custom").InnerText = distinfo.Custom;
                CreateNode(node, "techpreq").InnerText = distinfo.Techpreq;
                var xnode = CreateNode(CreateNode(node, "distrib"), "cntinfo");
                WriteContactInfo(xnode, distinfo.Distrib);
                var xnode1 = CreateNode(node, "availabl");
                WriteTimePeriod(xnode1, distinfo.Availabl, "avfames");
                // One stdorder node is written per order process, in list order; an empty list
                // writes none.
                foreach (var orderProcess in distinfo.Stdorder.Items)
                {
                    var srcInfoNode = CreateNode(node, "stdorder");
                    WriteStandardOrderProcess(srcInfoNode, orderProcess);
                }
            }
        }
        #endregion

        /// <summary>
        /// Unlike the distinfo setter, this updates or creates nodes in place, so other children of
        /// metainfo, such as metextns, are left alone.
        /// </summary>
        public void SetMetadataReferenceGeneralData(MetadataReferenceGeneralData data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            // If the metainfo node can neither be found nor created, the error is logged and
            // nothing is written.
            var parentMetadataNode = SelectOrCreateSingleNode("metadata/metainfo");
            if (parentMetadataNode == null)
            {
                Logger.Error("The metadata reference node could not be found or created.");
                return;
            }

            // The encryption flag is passed for each top-level child of metainfo. The nested
            // cntinfo and metsi children below are looked up without it.
            SelectOrCreateSingleNode(parentMetadataNode, "langmeta", data.EncryptionNeeded).InnerText = data.Langmeta;
            SelectOrCreateSingleNode(parentMetadataNode, "metstdn", data.EncryptionNeeded).InnerText = data.Metstdn;
            SelectOrCreateSingleNode(parentMetadataNode, "metstdv", data.EncryptionNeeded).InnerText = data.Metstdv;
            SelectOrCreateSingleNode(parentMetadataNode, "mettc", data.EncryptionNeeded).InnerText = data.Mettc;
            SelectOrCreateSingleNode(parentMetadataNode, "metd", data.EncryptionNeeded).InnerText = data.Metd;
            SelectOrCreateSingleNode(parentMetadataNode, "metrd", data.EncryptionNeeded).InnerText = data.Metrd;
            SelectOrCreateSingleNode(parentMetadataNode, "metfrd", data.EncryptionNeeded).InnerText = data.Metfrd;
            SelectOrCreateSingleNode(parentMetadataNode, "metac", data.EncryptionNeeded).InnerText = data.Metac;
            SelectOrCreateSingleNode(parentMetadataNode, "metuc", data.EncryptionNeeded).InnerText = data.Metuc;
            // Contact details go under metc/cntinfo, matching the distrib/cntinfo layout used for
            // distinfo.
            WriteContactInfo(SelectOrCreateSingleNode(SelectOrCreateSingleNode(parentMetadataNode, "metc", data.EncryptionNeeded), "cntinfo"), data.Metc);
            var securityNode = SelectOrCreateSingleNode(parentMetadataNode, "metsi", data.EncryptionNeeded);
            SelectOrCreateSingleNode(securityNode, "metscs").InnerText = data.Metscs;
            SelectOrCreateSingleNode(securityNode, "metsc").InnerText = data.Metsc;
            SelectOrCreateSingleNode(securityNode, "metshd").InnerText = data.Metshd;
        }

        /// <summary>
        /// Builds a map from each metextns domname to its onlink values, using the same
        /// decrypt-then-read pattern as GetDistinfoData.
        /// </summary>
        public MetadataReferenceExtensionsData GetMetadataReferenceExtensionsData()
        {
            const string xpath = "metadata/metainfo/metextns";
            var list = SelectNodes(xpath);
            if (list == null || list.Count <= 0)
                return null;

            var metadata = new MetadataReferenceExtensionsData();
            foreach (XmlNode node in list)
            {
                // depending on if encryption is on or off
                metadata.EncryptionNeeded = DecryptNode(node);
                if (node.ChildNodes.Count > 0)
                {
                    string key = null;
                    List<string> values = new List<string>();
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        string nodeName = childNode.Name;
                        // All onlink values are collected in document order. If a node holds
                        // several domname elements, the last one becomes the key.
                        if (nodeName == "onlink")
                            values.Add(childNode.InnerText);
                        else if (nodeName == "domname")
                            key = childNode.InnerText;
                    }
                    // A metextns node without a domname is dropped together with its onlink
                    // values.
                    if (key != null)
                    {
                        // When a domname repeats, the first node's values are kept and later ones
                        // are skipped.
                        if (metadata.Data.ContainsKey(key))
                            continue;    // crap data, duplicated entries
                        metadata.Data.Add(key, values);
                    }
                }
            }
            return metadata;
        }


        public void SetMetadataReferenceExtensionsData(MetadataReferenceExtensionsData data)
        {
            const string xpath = "metadata/metainfo/metextns";
            const string xpath1 = "metadata/metainfo";

            if (data == null)
                throw new ArgumentNullException("data");
            // The metainfo node is created if needed, and every existing metextns node is removed
            // before the map is written back.
            var parentNode = SelectOrCreateSingleNode(xpath1);
            var list = SelectNodes(xpath);
            if (list != null)
            {
                foreach (XmlNode node in list)
                    parentNode.RemoveChild(node);
            }
            // An empty map still leaves one empty metextns carrying the encryption attribute,
            // which the getter reads back as no entries.
            if (data.Data.Count <= 0)
            {
                var Node = CreateNode(parentNode, @"metextns");
                SetEncryptionAttribute(Node, data.EncryptionNeeded);
                return;
            }
            // Each key becomes its own metextns node with one domname followed by one onlink per
            // value. Output order follows the enumeration order of data.Data.
            foreach (var keyvalue in  data.Data)
            {
                var node = CreateNode(parentNode, "metextns");
                // encryption
                SetEncryptionAttribute(node, data.EncryptionNeeded);
                // subelements
                CreateNode(node, "domname").InnerText = keyvalue.Key;
                foreach (string str in keyvalue.Value)
                {
                    CreateNode(node, "onlink").InnerText = str;
                }
            }
        }

    }
}
