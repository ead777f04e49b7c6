/*
 * Reads the spdoinfo section of the loaded metadata XML into a new SpdoinfoData object by walking
 * the element tree with nested switches on child element names. The direct and indsprdf children
 * become plain strings, the ptvctinf children fill term lists and flags on SpdoinfoGeneral, and
 * the rasterinfo children fill string fields on Rastinfo. Each value is copied as the element's
 * InnerText with no parsing or validation, and elements whose names match no case are skipped. The
 * result is null when the section is absent.
 */
using System.Collections.Generic;
using System.Xml;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;

namespace MetadataEditor.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// Returns null rather than an empty object when metadata/spdoinfo is missing, so callers
        /// must check the result. A repeated single-valued element overwrites the earlier one: with
        /// two direct elements, the second one's text is kept.
        /// </summary>
        public SpdoinfoData GetSpdoinfoData()
        {
            SpdoinfoData spdoinfoData = null;

            XmlNode spdoinfoNode = this.SelectSingleNode("metadata/spdoinfo");
            if (spdoinfoNode != null)
            {
                // The object is created only once the section exists. The assignments below write
                // through its SpdoinfoGeneral and Rastinfo members without null checks, so both
                // must already be non-null after construction.
                spdoinfoData = new SpdoinfoData();

                // DecryptNode runs on the section node before any of its children are read, and
                // its result is kept as EncryptionNeeded.
                spdoinfoData.EncryptionNeeded = DecryptNode(spdoinfoNode);

                foreach (XmlNode node in spdoinfoNode.ChildNodes)
                {
                    // The outer switch has no default, so top-level children other than the four
                    // named ones are not read. This includes comment and text nodes, whose Name is
                    // a value such as #text.
                    switch (node.Name)
                    {
                        case "direct":
                            spdoinfoData.Direct = node.InnerText;
                            break;
                        case "indsprdf":
                            spdoinfoData.Indsprdf = node.InnerText;
                            break;
                        case "ptvctinf":
                            // Each child of ptvctinf is dispatched separately, so sdtsterm,
                            // sdtsinfo and vpfinfo may appear in any order and any number of
                            // times. Each occurrence adds to the shared SpdoinfoGeneral lists.
                            foreach (XmlNode node1 in node.ChildNodes)
                            {
                                switch (node1.Name)
                                {
                                    case "sdtsterm":
                                        // A fresh entry is made for each sdtsterm element. For
                                        // example, two sdtsterm siblings give two TermDescriptions
                                        // entries, and each holds only the subfields found under
                                        // its own element.
                                        SpdoinfoData.TermDescriptionEntry entry = new SpdoinfoData.TermDescriptionEntry();

                                        foreach (XmlNode node1c in node1.ChildNodes)
                                        {
                                            switch (node1c.Name)
                                            {
                                                case "sdtstype":
                                                    entry.Efeatyp = node1c.InnerText;
                                                    break;
                                                case "ssourph":
                                                    entry.Esritopo = node1c.InnerText;
                                                    break;
                                                // A child named sdtsterm inside an sdtsterm element
                                                // is read here as a subfield, not as another entry,
                                                // because this inner switch looks only one level
                                                // down.
                                                case "sdtsterm":
                                                    entry.Efeacnt = node1c.InnerText;
                                                    break;
                                                case "ptvctcit":
                                                    entry.Spindex = node1c.InnerText;
                                                    break;
                                                case "sdtsterm2":
                                                    entry.Linrefer = node1c.InnerText;
                                                    break;
                                                case "sdtstermdes":
                                                    entry.Featdesc = node1c.InnerText;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }

                                        // The entry is added even when none of its subfields
                                        // matched, and those properties then keep their default
                                        // values.
                                        spdoinfoData.SpdoinfoGeneral.TermDescriptions.Add(entry);
                                        break;
                                    case "sdtsinfo":
                                        // Name and contact start as empty strings, so a missing
                                        // sdtsform or sdtscnt yields an empty string in the pair
                                        // instead of null. For example, an sdtsinfo holding only
                                        // sdtscnt adds the pair (empty, contact).
                                        string oname = string.Empty;
                                        string ocontact = string.Empty;

                                        foreach (XmlNode node1c in node1.ChildNodes)
                                        {
                                            switch (node1c.Name)
                                            {
                                                case "sdtsform":
                                                    oname = node1c.InnerText;
                                                    break;
                                                case "sdtscnt":
                                                    ocontact = node1c.InnerText;
                                                    break;
                                            }
                                        }

                                        // IsSDTS is set for any sdtsinfo element, even one with no
                                        // children. Nothing in this method clears it afterwards.
                                        spdoinfoData.SpdoinfoGeneral.IsSDTS = true;
                                        spdoinfoData.SpdoinfoGeneral.TermSDTS.Add(new KeyValuePair<string, string>(oname, ocontact));
                                        break;
                                    case "vpfinfo":

                                        foreach (XmlNode node1c in node1.ChildNodes)
                                        {
                                            switch (node1c.Name)
                                            {
                                                case "vpflevel":
                                                    // Vpflevel holds a single value, so when several
                                                    // vpflevel elements occur, the last one read is
                                                    // kept.
                                                    spdoinfoData.SpdoinfoGeneral.Vpflevel = node1c.InnerText;
                                                    break;
                                                case "vpfterm":

                                                    // Each vpfterm is read one level deeper than the
                                                    // other terms. Its contact comes from an sdtscnt
                                                    // element, the same name used under sdtsinfo, and
                                                    // any missing value stays an empty string.
                                                    string tname = string.Empty;
                                                    string tcontact = string.Empty;

                                                    foreach (XmlNode node1cc in node1c.ChildNodes)
                                                    {
                                                        switch (node1cc.Name)
                                                        {
                                                            case "vpftname":
                                                                tname = node1cc.InnerText;
                                                                break;
                                                            case "sdtscnt":
                                                                tcontact = node1cc.InnerText;
                                                                break;
                                                        }
                                                    }

                                                    // One pair is added per vpfterm element, so two
                                                    // vpfterm children give two TermVPF pairs in
                                                    // document order.
                                                    spdoinfoData.SpdoinfoGeneral.TermVPF.Add(new KeyValuePair<string, string>(tname, tcontact));
                                                    break;
                                            }
                                        }

                                        // IsVPF is set after the loop whatever the content, so a
                                        // vpfinfo element with no children still marks the data as
                                        // VPF and leaves TermVPF empty.
                                        spdoinfoData.SpdoinfoGeneral.IsVPF = true;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        case "rasterinfo":
                            foreach (XmlNode node1 in node.ChildNodes)
                            {
                                // Raster children are matched by comparing a hash of the element
                                // name against fixed integer constants, not by string cases.
                                // Adding a raster field therefore needs the value this hasher
                                // produces for the new element name. Any name whose hash matches
                                // no constant is ignored by the default branch.
                                switch (IxdaVan.StringHasher.ComputeHash(node1.Name))
                                {
                                    case 1112225458:
                                        spdoinfoData.Rastinfo.Rastdtyp = node1.InnerText;
                                        break;
                                    case 3017530531:
                                        spdoinfoData.Rastinfo.Rastbpp = node1.InnerText;
                                        break;
                                    case 2689225224:
                                        spdoinfoData.Rastinfo.Rastplyr = node1.InnerText;
                                        break;
                                    case 4117004586:
                                        spdoinfoData.Rastinfo.Rastorig = node1.InnerText;
                                        break;
                                    case 2567965469:
                                        spdoinfoData.Rastinfo.Rastifor = node1.InnerText;
                                        break;
                                    case 1861351886:
                                        spdoinfoData.Rastinfo.Rastcmap = node1.InnerText;
                                        break;
                                    case 3001990840:
                                        spdoinfoData.Rastinfo.Rastnodt = node1.InnerText;
                                        break;
                                    case 3353457340:
                                        spdoinfoData.Rastinfo.Rastband = node1.InnerText;
                                        break;
                                    case 1914934425:
                                        spdoinfoData.Rastinfo.Rastyu = node1.InnerText;
                                        break;
                                    case 3604028275:
                                        spdoinfoData.Rastinfo.Rasttype = node1.InnerText;
                                        break;
                                    case 2073918730:
                                        // Row, column and vertex counts are stored as raw text
                                        // like every other raster field. Any numeric conversion is
                                        // left to whoever reads Rastinfo.
                                        spdoinfoData.Rastinfo.Rowcount = node1.InnerText;
                                        break;
                                    case 61058812:
                                        spdoinfoData.Rastinfo.Rastxsz = node1.InnerText;
                                        break;
                                    case 2567432991:
                                        spdoinfoData.Rastinfo.Rastysz = node1.InnerText;
                                        break;
                                    case 2035665672:
                                        spdoinfoData.Rastinfo.Colcount = node1.InnerText;
                                        break;
                                    case 1078991927:
                                        spdoinfoData.Rastinfo.Rastityp = node1.InnerText;
                                        break;
                                    case 2116412948:
                                        spdoinfoData.Rastinfo.Rastxu = node1.InnerText;
                                        break;
                                    case 1143673992:
                                        spdoinfoData.Rastinfo.Rastcomp = node1.InnerText;
                                        break;
                                    case 2563292406:
                                        spdoinfoData.Rastinfo.Vrtcount = node1.InnerText;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                    }
                }
            }

            // Unrecognised elements never stop the walk. The caller receives either null for a
            // missing section or an object filled with whatever matching elements were present.
            return spdoinfoData;
        }
    }
}
