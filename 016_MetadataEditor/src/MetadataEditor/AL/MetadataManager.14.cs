/*
 * Reads the detailed entity-and-attribute sections of a metadata XML document into a DetailedData
 * object tree. GetDetailedData selects the nodes at metadata/eainfo/detailed and builds one Entry
 * per node that has children. It hands child elements to static parsers: ParseEntryType for the
 * entity type and ParseAttr for each attribute, which in turn calls ParseAttrVai and
 * ParseAttrDomain. Each parser walks only the direct children of its node, matches element names
 * exactly and case-sensitively, copies InnerText into string fields and skips names it does not
 * recognise. The parsers share no state; each builds a new object and returns it to its caller.
 */
namespace MetadataEditor.AL
{
    using MetadataEditor.Common.AL;   // MetadataManagerBase
    using MetadataEditor.AL.Data;    // DetailedData

    using System;                     // ArgumentNullException

    using System.Collections;         // IEnumerator
    using System.Xml;                 // XmlNodeList


    /// <summary>
    /// Provides methods to manage the metadata of an ArcGIS object.
    /// </summary>
    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// Relative XPath handed to SelectNodes; each matched node is a candidate for one
        /// DetailedData.Entry.
        /// </summary>
        private const string xmldetd = "metadata/eainfo/detailed";

        /// <summary>
        /// Gets an instance of DetailedData.
        /// </summary>
        /// <returns>DetailedData instance.</returns>
        public DetailedData GetDetailedData()
        {
            DetailedData.Entry entry = null;

            // A null result and an empty result both end in a null return rather than an empty
            // DetailedData, so callers must null-check the result before using it.
            XmlNodeList matches = SelectNodes(xmldetd);
            if (matches == null)
                return null;

            if (matches.Count <= 0)
                return null;

            // One DetailedData collects the entries of all matched nodes in the order SelectNodes
            // returns them.
            DetailedData data = new DetailedData();
            foreach (XmlNode node in matches)
            {
                // The flag is reassigned on every pass, so after the loop it holds the value
                // DecryptNode returned for the last matched node. DecryptNode runs before the
                // node's children are read, and it runs even for nodes that are then skipped as
                // empty.
                data.EncryptionNeeded = DecryptNode(node);
                // A matched node with no child nodes adds no entry, so Items can end up shorter
                // than matches.Count; for example, three matches of which one is empty give two
                // items.
                if (node.ChildNodes.Count <= 0)
                    continue;
                entry = new DetailedData.Entry();

                // Only direct children are examined. If several Enttyp elements appear, each
                // overwrites the previous one and the last wins. Every Attr element is parsed and
                // appended, so attribute order follows document order.
                IEnumerator er = node.ChildNodes.GetEnumerator();
                while (er.MoveNext())
                {
                    switch (((XmlNode)er.Current).Name)
                    {
                        case "Enttyp":
                            entry.Enttyp = ParseEntryType((XmlNode)er.Current);
                            break;

                        case "Attr":
                            entry.Attrs.Add(ParseAttr((XmlNode)er.Current));
                            break;

                        default:
                            break;
                    }
                }
                // The entry is added after all of its children are parsed, so Items never holds a
                // partly filled entry.
                data.Items.Add(entry);
            }

            return data;
        }


        /// <summary>
        /// Copies the text of the recognised child elements into a new EntryType. A field whose
        /// element is absent is left at whatever the EntryType constructor set, and a repeated
        /// element overwrites the earlier value.
        /// </summary>
        private static DetailedData.EntryType ParseEntryType(XmlNode e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            DetailedData.EntryType entryType = new DetailedData.EntryType();

            // InnerText joins the text of all descendants, so a child element that holds nested
            // markup gives back its flattened text.
            IEnumerator er = e.ChildNodes.GetEnumerator();
            while (er.MoveNext())
            {
                XmlNode node = (XmlNode)er.Current;
                switch (node.Name)
                {
                    case "Enttypl":
                        entryType.Enttypl = node.InnerText;
                        break;
                    case "Enttypt":
                        entryType.Enttypt = node.InnerText;
                        break;
                    case "Enttypc":
                        entryType.Enttypc = node.InnerText;
                        break;
                    case "Enttypd":
                        entryType.Enttypd = node.InnerText;
                        break;
                    case "Enttypds":
                        entryType.Enttypds = node.InnerText;
                        break;
                    default:
                        break;
                }
            }

            return entryType;
        }


        /// <summary>
        /// Builds an Attr from the direct children of one Attr element. Inside the switch, continue
        /// jumps straight to the next MoveNext, which has the same effect as break would here.
        /// </summary>
        private static DetailedData.Attr ParseAttr(XmlNode e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            DetailedData.Attr attr = new DetailedData.Attr();

            IEnumerator er = e.ChildNodes.GetEnumerator();
            while (er.MoveNext())
            {
                XmlNode node = (XmlNode)er.Current;
                switch (node.Name)
                {
                    case "Attrlabl":
                        attr.Attrlabl = node.InnerText;
                        continue;

                    case "Attalias":
                        attr.Attalias = node.InnerText;
                        continue;

                    case "Attrdef":
                        attr.Attrdef = node.InnerText;
                        continue;

                    case "Attrdefs":
                        attr.Attrdefs = node.InnerText;
                        continue;

                    case "Attrtype":
                        attr.Attrtype = node.InnerText;
                        continue;

                    case "Attwidth":
                        attr.Attwidth = node.InnerText;
                        continue;

                    case "Atprecis":
                        attr.Atprecis = node.InnerText;
                        continue;

                    case "Attscale":
                        attr.Attscale = node.InnerText;
                        continue;

                    case "Atoutwid":
                        attr.Atoutwid = node.InnerText;
                        continue;

                    case "Atnumdec":
                        attr.Atnumdec = node.InnerText;
                        continue;

                    case "Atindex":
                        attr.Atindex = node.InnerText;
                        continue;

                    // Attrdomv may repeat: each one is parsed into its own AttrDomain and
                    // appended, while the scalar fields above keep only the last occurrence.
                    case "Attrdomv":
                        attr.Attrdomv.Add(ParseAttrDomain(node));
                        continue;

                    case "Begdatea":
                        attr.Begdatea = node.InnerText;
                        continue;

                    case "Enddatea":
                        attr.Enddatea = node.InnerText;
                        continue;

                    case "Attrvai":
                        // A later Attrvai element replaces the earlier parsed object rather than
                        // merging with it.
                        attr.AttrvaiInfo = ParseAttrVai(node);
                        continue;

                    case "Attrmfrq":
                        attr.Attrmfrq = node.InnerText;
                        continue;

                    default:
                        continue;
                }
            }

            return attr;
        }


        /// <summary>
        /// Reads the two recognised children of an Attrvai element into a new Attrvai and ignores
        /// anything else.
        /// </summary>
        private static DetailedData.Attrvai ParseAttrVai(XmlNode e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            DetailedData.Attrvai attrvai = new DetailedData.Attrvai();

            IEnumerator er = e.ChildNodes.GetEnumerator();
            while (er.MoveNext())
            {
                XmlNode node = (XmlNode)er.Current;
                switch (node.Name)
                {
                    case "Attrva":
                        attrvai.Attrva = node.InnerText;
                        break;
                    case "Attrvae":
                        attrvai.Attrvae = node.InnerText;
                        break;
                    default:
                        break;
                }
            }

            return attrvai;
        }


        /// <summary>
        /// Parses one Attrdomv element. The four Is flags are set so that exactly one is true,
        /// chosen by the last recognised domain child. For example, children Edom, Edom, Rdom leave
        /// two items in EdomInfo with IsRdom true and IsEdom false. If no recognised child appears,
        /// the flags stay as the constructor set them.
        /// </summary>
        private static DetailedData.AttrDomain ParseAttrDomain(XmlNode e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            DetailedData.AttrDomain attrDom = new DetailedData.AttrDomain();

            IEnumerator er = e.ChildNodes.GetEnumerator();
            while (er.MoveNext())
            {
                XmlNode node = (XmlNode)er.Current;
                switch (node.Name)
                {
                    case "Edom":
                        DetailedData.AttrDomain.Edom edom =
                            new DetailedData.AttrDomain.Edom();
                        // The enumerator variable declared here is reassigned by the Rdom and
                        // Codesetd cases because all switch sections share one scope.
                        IEnumerator enumerator = node.ChildNodes.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            XmlNode childNode = (XmlNode)enumerator.Current;
                            switch (childNode.Name)
                            {
                                case "Edomv":
                                    edom.Edomv = childNode.InnerText;
                                    break;
                                case "Edomvd":
                                    edom.Edomvd = childNode.InnerText;
                                    break;
                                case "Edomvds":
                                    edom.Edomvds = childNode.InnerText;
                                    break;
                                default:
                                    break;
                            }
                        }
                        attrDom.IsEdom = true;
                        attrDom.IsUdom = false;
                        attrDom.IsRdom = false;
                        attrDom.IsCodesetd = false;
                        // Edom values accumulate in a list, one per Edom element, whereas RdomInfo
                        // and CodesetdInfo are replaced by each later element of their kind.
                        attrDom.EdomInfo.Add(edom);
                        break;

                    case "Rdom":
                        DetailedData.AttrDomain.Rdom rdom =
                            new DetailedData.AttrDomain.Rdom();
                        // Each Rdom child field is filled only if its element is present, so any
                        // statistic missing from the document stays unset.
                        enumerator = node.ChildNodes.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            XmlNode childNode = (XmlNode)enumerator.Current;
                            switch (childNode.Name)
                            {
                                case "Rdommin":
                                    rdom.Rdommin = childNode.InnerText;
                                    break;
                                case "Rdommax":
                                    rdom.Rdommax = childNode.InnerText;
                                    break;
                                case "Rdommean":
                                    rdom.Rdommean = childNode.InnerText;
                                    break;
                                case "Rdomstdv":
                                    rdom.Rdomstdv = childNode.InnerText;
                                    break;
                                case "Attrunit":
                                    rdom.Attrunit = childNode.InnerText;
                                    break;
                                case "Attrmres":
                                    rdom.Attrmres = childNode.InnerText;
                                    break;
                                default:
                                    break;
                            }
                        }
                        attrDom.IsEdom = false;
                        attrDom.IsUdom = false;
                        attrDom.IsRdom = true;
                        attrDom.IsCodesetd = false;
                        attrDom.RdomInfo = rdom;
                        break;

                    case "Codesetd":
                        DetailedData.AttrDomain.Codesetd codesetd =
                            new DetailedData.AttrDomain.Codesetd();
                        // Codesetd reads the Codesetn and Codesets children and ignores any other
                        // element.
                        enumerator = node.ChildNodes.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            XmlNode childNode = (XmlNode)enumerator.Current;
                            switch (childNode.Name)
                            {
                                case "Codesetn":
                                    codesetd.Codesetn = childNode.InnerText;
                                    break;
                                case "Codesets":
                                    codesetd.Codesets = childNode.InnerText;
                                    break;
                                default:
                                    break;
                            }
                        }
                        attrDom.IsEdom = false;
                        attrDom.IsUdom = false;
                        attrDom.IsRdom = false;
                        attrDom.IsCodesetd = true;
                        attrDom.CodesetdInfo = codesetd;
                        break;

                    case "Udom":
                        // Udom is not broken into fields: the whole element's InnerText is stored,
                        // so the text of any nested elements would be joined into one string.
                        attrDom.UdomInfo = node.InnerText;
                        attrDom.IsEdom = false;
                        attrDom.IsRdom = false;
                        attrDom.IsUdom = true;
                        attrDom.IsCodesetd = false;
                        break;

                    default:
                        break;
                }
            }

            // The same AttrDomain is returned whatever mix of children was seen; callers should
            // look at the Is flags to find out which info member holds the data for the last
            // recognised domain kind.
            return attrDom;
        }
    }
}
