/*
 * Writes a DetailedData object into the metadata XML and reads g-ring points back out.
 * SetDetailedData clears the existing detailed nodes under one parent node, then builds a fresh
 * node per entry. WriteEntryType and WriteAttributes fill each entry, and WriteAttributes calls
 * WriteAttributeDomains and WriteAttributeValues for each attribute. Element names all come from
 * StringLookup.bkk. The static ParseGRingPoints runs the other way, turning XML point nodes into
 * CoordinateData values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MetadataEditor.AL.Data;
using MetadataEditor.Common.AL;
using IxdaVan;

namespace MetadataEditor.AL	{
	public partial class MetadataManager : MetadataManagerBase {

	    public void SetDetailedData(DetailedData data) {
            // The null check runs before any node is selected or removed, so a null argument
            // leaves the document untouched.
            if (data == null) throw new ArgumentNullException(StringLookup.bkk("", 62333));
	        var parentNode = SelectOrCreateSingleNode(StringLookup.bkk("", 63121));
	        // XmlNode.RemoveChild throws when a node is not a direct child of parentNode, so every
	        // node this query returns must sit directly under that parent.
	        var nodes = SelectNodes(StringLookup.bkk("", 60540));
	        if (nodes != null)
	            foreach (XmlNode node in nodes)
	                parentNode.RemoveChild(node);

	        // With no items, one detailed node is still written, carrying only the encryption
	        // attribute, so the section never ends up empty.
	        if (data.Items.Count <= 0) {
                SetEncryptionAttribute(CreateNode(parentNode, StringLookup.bkk("", 63090)), data.EncryptionNeeded);
	            return;
	        }

	        // Every entry gets its own detailed node, and all of them carry the same
	        // EncryptionNeeded value from the DetailedData object. For example, three items
	        // produce three sibling nodes.
	        foreach (var entry in data.Items) {
                var detailed = CreateNode(parentNode, StringLookup.bkk("", 63090));
                SetEncryptionAttribute(detailed, data.EncryptionNeeded);
		        WriteEntryType(detailed, entry.Enttyp);
		        WriteAttributes(detailed, entry.Attrs);
	       }
	    }

        /// <summary>
        /// Required parts are created with their InnerText set directly. Enttypt and Enttypc go
        /// through UpdateOptionalNode instead. Both e and enttyp must be non-null.
        /// </summary>
        private void WriteEntryType(XmlNode e, DetailedData.EntryType enttyp) {
            if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));
            if (enttyp == null) throw new ArgumentNullException(StringLookup.bkk("", 61238));
            XmlNode ept = CreateNode(e, StringLookup.bkk("", 61238));

            CreateNode(ept, StringLookup.bkk("", 57632)).InnerText = enttyp.Enttypl;
		    UpdateOptionalNode(ept, StringLookup.bkk("", 58446), enttyp.Enttypt);
            UpdateOptionalNode(ept, StringLookup.bkk("", 62950), enttyp.Enttypc);
            CreateNode(ept, StringLookup.bkk("", 59153)).InnerText = enttyp.Enttypd;
            CreateNode(ept, StringLookup.bkk("", 61878)).InnerText = enttyp.Enttypds;
        }

        /// <summary>
        /// Each Attr becomes one child node of e. The domains and the value-accuracy info are
        /// written between the other fields, in the order of these calls. Attrdomv and AttrvaiInfo
        /// must be non-null, or the nested writers throw partway through the attribute.
        /// </summary>
        private void WriteAttributes(XmlNode e, IEnumerable<DetailedData.Attr> attrs) {
            if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));
            if (attrs == null) throw new ArgumentNullException(StringLookup.bkk("", 62075));

            foreach (var c in attrs) {
                var parent = CreateNode(e, StringLookup.bkk("", 62627));
                CreateNode(parent, StringLookup.bkk("", 63199)).InnerText = c.Attrlabl;
                UpdateOptionalNode(parent, StringLookup.bkk("", 62464), c.Attalias);
                CreateNode(parent, StringLookup.bkk("", 59887)).InnerText = c.Attrdef;
                CreateNode(parent, StringLookup.bkk("", 58769)).InnerText = c.Attrdefs;
                CreateNode(parent, StringLookup.bkk("", 62629)).InnerText = c.Attrtype;
                CreateNode(parent, StringLookup.bkk("", 63642)).InnerText = c.Attwidth;
                UpdateOptionalNode(parent, StringLookup.bkk("", 62181), c.Atprecis);
                UpdateOptionalNode(parent, StringLookup.bkk("", 60135), c.Attscale);
                UpdateOptionalNode(parent, StringLookup.bkk("", 59367), c.Atoutwid);
                UpdateOptionalNode(parent, StringLookup.bkk("", 62196), c.Atnumdec);
                UpdateOptionalNode(parent, StringLookup.bkk("", 63234), c.Atindex);
                WriteAttributeDomains(parent, c.Attrdomv);
                CreateNode(parent, StringLookup.bkk("", 60193)).InnerText = c.Begdatea;
                UpdateOptionalNode(parent, StringLookup.bkk("", 62048), c.Enddatea);
                WriteAttributeValues(parent, c.AttrvaiInfo);
                UpdateOptionalNode(parent, StringLookup.bkk("", 57988), c.Attrmfrq);
            }
        }

        /// <summary>
        /// Each domain gets its own wrapper node. The flags are tested in a fixed order:
        /// IsCodesetd, then IsEdom, IsRdom and IsUdom. Only the first true flag is written. For
        /// example, a domain with both IsCodesetd and IsRdom set produces only the code-set part.
        /// </summary>
        private void WriteAttributeDomains(XmlNode e, IEnumerable<DetailedData.AttrDomain> ads) {
            if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));
            if (ads == null) throw new ArgumentNullException(StringLookup.bkk("", 59835));

            foreach (var ad in ads) {
                var parent = CreateNode(e, StringLookup.bkk("", 59835));
                if (ad.IsCodesetd) {
                    var codesetd = CreateNode(parent, StringLookup.bkk("", 62612));
                    CreateNode(codesetd, StringLookup.bkk("", 59670)).InnerText = ad.CodesetdInfo.Codesetn;
                    CreateNode(codesetd, StringLookup.bkk("", 61692)).InnerText = ad.CodesetdInfo.Codesets;
                    continue;
                }
                // An enumerated domain writes one child per EdomInfo item, all inside the same
                // wrapper. Two items give two children, and an empty EdomInfo leaves the wrapper
                // with no children.
                if (ad.IsEdom) {
                    foreach (var edom in ad.EdomInfo) {
                        var edom1 = CreateNode(parent, StringLookup.bkk("", 60107));
                        CreateNode(edom1, StringLookup.bkk("", 57771)).InnerText = edom.Edomv;
                        CreateNode(edom1, StringLookup.bkk("", 59474)).InnerText = edom.Edomvd;
                        CreateNode(edom1, StringLookup.bkk("", 60322)).InnerText = edom.Edomvds;
                    }
                    continue;
                }

                // Rdommin and Rdommax are always created. The mean, standard deviation, unit and
                // resolution go through UpdateOptionalNode.
                if (ad.IsRdom) {
                    var rdom = CreateNode(parent, StringLookup.bkk("", 62498));
                    CreateNode(rdom, StringLookup.bkk("", 62265)).InnerText = ad.RdomInfo.Rdommin;
                    CreateNode(rdom, StringLookup.bkk("", 58329)).InnerText = ad.RdomInfo.Rdommax;

                    UpdateOptionalNode(rdom, StringLookup.bkk("", 62320), ad.RdomInfo.Rdommean);
                    UpdateOptionalNode(rdom, StringLookup.bkk("", 57528), ad.RdomInfo.Rdomstdv);
                    UpdateOptionalNode(rdom, StringLookup.bkk("", 62740), ad.RdomInfo.Attrunit);
                    UpdateOptionalNode(rdom, StringLookup.bkk("", 62249), ad.RdomInfo.Attrmres);
                    continue;
                }

                // If no flag is set, the wrapper node already created stays in the document with
                // no children.
                if (!ad.IsUdom) continue;
                CreateNode(parent, StringLookup.bkk("", 61299)).InnerText = ad.UdomInfo;
            }	        
	    }

        private void WriteAttributeValues(XmlNode e, DetailedData.Attrvai attrvai) {
            if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));
            if (attrvai == null) throw new ArgumentNullException(StringLookup.bkk("", 58579));

            // When both Attrva and Attrvae are null or empty, no wrapper is created. If either one
            // has text, the wrapper is created and both values go through UpdateOptionalNode.
            if (string.IsNullOrEmpty(attrvai.Attrva) && string.IsNullOrEmpty(attrvai.Attrvae)) return;

            var parent = CreateNode(e, StringLookup.bkk("", 58579));
            UpdateOptionalNode(parent, StringLookup.bkk("", 59760), attrvai.Attrva);
            UpdateOptionalNode(parent, StringLookup.bkk("", 58258), attrvai.Attrvae);
        }

        /// <summary>
        /// Nodes whose name does not match the point element are skipped. Inside a point, only the
        /// latitude and longitude children are read, and any other children are ignored. If a child
        /// name repeats, the last one wins. A point with only a latitude child is still added, with
        /// its Longitude left unset. A null list throws once the foreach starts.
        /// </summary>
        private static SpatialDomainData.SpatialDomainGRingData ParseGRingPoints(XmlNodeList nodes) {
            var bounds = new SpatialDomainData.SpatialDomainGRingData();
            foreach (XmlNode a in nodes) {
                if (a.Name != StringLookup.bkk("", 58162)) continue;
                var coord = new CoordinateData();
                foreach (XmlNode node in a.ChildNodes) {
                    var name = node.Name;
                    if (name == StringLookup.bkk("", 60600))
                        coord.Latitude = node.InnerText;
                    else if (name == StringLookup.bkk("", 59335))
                        coord.Longitude = node.InnerText;
                }
                bounds.Grngpoins.Add(coord);
            }
            return bounds;
        }
	}
}
