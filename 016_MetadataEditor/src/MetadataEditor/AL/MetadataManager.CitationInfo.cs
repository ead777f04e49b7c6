/*
 * Reads and writes the citation, contact and time-period parts of an FGDC metadata document held
 * by MetadataManager, converting between XML nodes under metadata/idinfo and data classes. The
 * public getters locate a node, call DecryptNode on it, parse it and copy DecryptNode's result
 * into EncryptionNeeded. The setter passes that flag to SetEncryptionAttribute before writing.
 * Writing updates single elements in place through shared helpers such as SelectOrCreateSingleNode
 * and UpdateOptionalNode. It deletes and rebuilds repeatable elements, so their order in the XML
 * follows the data lists.
 */
using System;
using MetadataEditor.AL.Data;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.AL
{
    //Manager for FGDC citation
    public partial class MetadataManager
    {
        private void WriteContactInfo(System.Xml.XmlNode e, ContactInfoData data)
        {
            // A null data throws, but a null node is only logged and the method returns without
            // changing anything.
            if (data == null) throw new ArgumentNullException("e");
            if (e == null)
            {
                Logger.Error("Node is null");
                return;
            }

            // The person and organisation forms are tested one after the other, not as
            // alternatives. If both flags are set, the organisation branch runs last and removes
            // the cntperp node just written. If neither flag is set, any existing cntperp or
            // cntorgp is left as it was.
            if (data.IsCntperp)
            {
                RemoveNode(e, "cntorgp");

                var contactPersonNode = SelectOrCreateSingleNode(e, "cntperp");
                UpdateOptionalNode(contactPersonNode, "cntorg", data.Cntorg);
                SelectOrCreateSingleNode(contactPersonNode, "cntper").InnerText = data.Cntper;
            }

            var orgOnly = data.IsCntorgp;
            if (orgOnly)
            {
                RemoveNode(e, "cntperp");

                var organisationNode = SelectOrCreateSingleNode(e, "cntorgp");
                SelectOrCreateSingleNode(organisationNode, "cntorg").InnerText = data.Cntorg;
                UpdateOptionalNode(organisationNode, "cntper", data.Cntper);
            }

            UpdateOptionalNode(e, "cntpos", data.Cntpos);
            UpdateOptionalNode(e, "hours", data.Hours);
            UpdateOptionalNode(e, "cntinst", data.Cntinst);
            // Phone, fax, email and TDD entries go through UpdateNodes, which takes a collection,
            // while position, hours and instructions each hold at most one value.
            UpdateNodes(e, "cntvoice", data.Cntvoice);
            UpdateNodes(e, "cntfax", data.Cntfax);
            UpdateNodes(e, "cntemail", data.Cntemail);

            UpdateNodes(e, "cnttdd", data.Cnttdd);

            // Every existing cntaddr is deleted first and one is rebuilt per entry in
            // data.Cntaddr. An empty list therefore leaves the contact with no address elements,
            // and the output order matches the list order.
            RemoveAllNode(e, "cntaddr");
            foreach (var address in data.Cntaddr)
            {
                var addr = CreateNode(e, "cntaddr");
                CreateNode(addr, "addrtype").InnerText = address.Addrtype;
                UpdateOptionalNode(addr, "address", address.Country);
                CreateNode(addr, "state").InnerText = address.State;
                CreateNode(addr, "city").InnerText = address.City;
                CreateNode(addr, "postal").InnerText = address.Postal;
                // Each line of the address gets its own address element, created after the fixed
                // fields.
                foreach (var item in address.Addresses)
                {
                    CreateNode(addr, "address").InnerText = item;
                }
            }
        }

        //Get citation info form metadata as class
        public CitationFullInfoData GetCitationInfoData()
        {
            var citationNode = SelectSingleNode("metadata/idinfo/citation/citeinfo");
            if (citationNode == null) return null;

            // DecryptNode runs before parsing so the parser sees the node's content. Its return
            // value is kept as EncryptionNeeded so SetCitationInfoData can write the same flag
            // back.
            var encryptionNeeded = DecryptNode(citationNode);

            var metadata = ParseCitationFullInfo(citationNode);
            metadata.EncryptionNeeded = encryptionNeeded;
            return metadata;
        }

        //Set citation info form metadata as class
        public void SetCitationInfoData(Data.CitationInfoData data)
        {
            var citeinfoNode = SelectOrCreateSingleNode("metadata/idinfo/citation/citeinfo");

            // The data argument is dereferenced here, so a null data throws before
            // WriteCitationInfo's own null check is reached.
            SetEncryptionAttribute(citeinfoNode, data.EncryptionNeeded);

            WriteCitationInfo(citeinfoNode, data);
        }

        //Get citation info form xml as class
        private static CitationFullInfoData ParseCitationFullInfo(System.Xml.XmlNode e)
        {
            // A null node yields an empty object rather than null. Child elements with names not
            // listed below are ignored.
            CitationFullInfoData item = new CitationFullInfoData();

            if (e != null)
            {
                foreach (System.Xml.XmlNode child in e.ChildNodes)
                {
                    // Single-valued elements overwrite the field each time they appear. For
                    // example, two title children leave only the second title's text, while origin
                    // and onlink add every occurrence to their lists.
                    String caseSwitch = child.Name;
                    switch (caseSwitch)
                    {
                        case "title":
                            item.Title = child.InnerText;
                            break;

                        case "edition":
                            item.Edition = child.InnerText;
                            break;

                        case "geoform":
                            item.Geoform = child.InnerText;
                            break;

                        case "ftname":
                            item.Ftname = child.InnerText;
                            break;

                        case "serinfo":
                            foreach (System.Xml.XmlNode serinfo in child.ChildNodes)
                            {
                                switch (serinfo.Name)
                                {
                                    case "sername":
                                        item.Serinfo_sername = serinfo.InnerText;
                                        break;

                                    case "issue":
                                        item.Serinfo_issue = serinfo.InnerText;
                                        break;
                                }
                            }
                            break;

                        case "pubdate":
                            item.Pubdate = child.InnerText;
                            break;

                        case "pubinfo":
                            foreach (System.Xml.XmlNode pubinfo in child.ChildNodes)
                            {
                                switch (pubinfo.Name)
                                {
                                    case "publish":
                                        item.Pubinfo_publish = pubinfo.InnerText;
                                        break;

                                    case "pubplace":
                                        item.Pubinfo_pubplace = pubinfo.InnerText;
                                        break;
                                }
                            }
                            break;

                        case "pubtime":
                            item.Pubtime = child.InnerText;
                            break;

                        case "othercit":
                            item.Othercit = child.InnerText;
                            break;

                        case "origin":
                            item.Origin.Add(child.InnerText);
                            break;

                        case "onlink":
                            item.Onlink.Add(child.InnerText);
                            break;

                        case "lworkcit":
                            // A larger work is read by recursing on its nested citeinfo, so
                            // citations can nest to any depth. An lworkcit without citeinfo leaves
                            // Lworkcit unset.
                            var n = child.SelectSingleNode("citeinfo");
                            if (n != null)
                                item.Lworkcit = ParseCitationFullInfo(n);
                            break;
                    }
                }
            }
            return item;
        }

        //Save citation info from class to the xml
        private void WriteCitationInfo(System.Xml.XmlNode e, CitationInfoData data)
        {
            // Null node or null data both return silently. The null-data case is what ends the
            // recursion for a missing larger-work citation.
            if (e == null)
            {
                return;
            }
            if (data == null)
            {
                return;
            }

            // Title and pubdate are always written, even when empty. The other scalar fields go
            // through UpdateOptionalNode.
            SelectOrCreateSingleNode(e, "title").InnerText = data.Title;
            SelectOrCreateSingleNode(e, "pubdate").InnerText = data.Pubdate;
            UpdateOptionalNode(e, "pubtime", data.Pubtime);
            UpdateOptionalNode(e, "edition", data.Edition);
            UpdateOptionalNode(e, "ftname", data.Ftname);
            UpdateOptionalNode(e, "geoform", data.Geoform);
            UpdateOptionalNode(e, "othercit", data.Othercit);

            // Origins and online links are rebuilt from scratch like contact addresses. For
            // example, a list of two origins always yields exactly two origin elements.
            RemoveAllNode(e, "origin");
            foreach (var origin in data.Origin)
            {
                CreateNode(e, "origin").InnerText = origin;
            }

            RemoveAllNode(e, "onlink");
            foreach (var linke in data.Onlink)
            {
                CreateNode(e, "onlink").InnerText = linke;
            }

            // pubinfo is touched only when at least one of its two values is non-null. When both
            // are null, an existing pubinfo element stays unchanged rather than being removed.
            // serinfo below follows the same rule.
            if (!(data.Pubinfo_publish == null && data.Pubinfo_pubplace == null))
            {
                var pubinfo = SelectOrCreateSingleNode(e, "pubinfo");
                UpdateOptionalNode(pubinfo, "publish", data.Pubinfo_publish);
                UpdateOptionalNode(pubinfo, "pubplace", data.Pubinfo_pubplace);
            }

            if (!(data.Serinfo_issue == null && data.Serinfo_sername == null))
            {
                var serinfo = SelectOrCreateSingleNode(e, "serinfo");
                UpdateOptionalNode(serinfo, "issue", data.Serinfo_issue);
                UpdateOptionalNode(serinfo, "sername", data.Serinfo_sername);
            }

            // Only the full citation type carries a larger-work citation, so a plain
            // CitationInfoData never creates or changes lworkcit.
            var data2 = data as CitationFullInfoData;
            if (data2 != null)
            {
                // The lworkcit and citeinfo nodes are selected or created before the recursive
                // call checks for null data. A null Lworkcit therefore still leaves that pair of
                // elements in the document.
                var lworkcitNode = SelectOrCreateSingleNode(SelectOrCreateSingleNode(e, "lworkcit"), "citeinfo");
                WriteCitationInfo(lworkcitNode, data2.Lworkcit);
            }
        }

        //Get time period info form metadata as class
        public TimePeriodData GetTimePeriodData()
        {
            var timeperdNode = SelectSingleNode("metadata/idinfo/timeperd");
            // Returns null when the document has no time-period node. Otherwise it follows the
            // same decrypt-then-parse steps as GetCitationInfoData, passing the fixed string
            // "current" to ParseTimePeriod.
            if (timeperdNode == null) return null;

            var encryptionNeeded = DecryptNode(timeperdNode);

            var metadata = ParseTimePeriod(timeperdNode, "current");
            metadata.EncryptionNeeded = encryptionNeeded;
            return metadata;
        }
    }
}
