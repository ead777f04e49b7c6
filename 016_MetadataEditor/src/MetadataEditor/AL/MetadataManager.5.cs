/*
 * Reads and writes the lineage part of an XML metadata document, which holds source-information
 * elements under metadata/dataqual/lineage/srcinfo and process-step elements under
 * metadata/dataqual/lineage/procstep. The getters select the matching elements and call
 * DecryptNode on each one. They then copy the known child elements into entry objects and leave
 * citation, time-period and contact parsing to helper methods. The setters get or create the
 * lineage node and remove every existing element of their kind. They then rebuild one element per
 * entry and stamp each with the one shared encryption flag.
 */
using System.Xml;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// Returns null, not an empty object, when the document has no srcinfo elements.
        /// </summary>
        public SourceInformationData GetSourceInformationData()
        {
            XmlNode textNode = null;
            XmlNode timePDNode = null;

            XmlNodeList dataQualityDataQualityInfoNodes = SelectNodes("metadata/dataqual/lineage/srcinfo");
            if (dataQualityDataQualityInfoNodes == null || dataQualityDataQualityInfoNodes.Count == 0) return null;

            SourceInformationData data = new SourceInformationData();

            foreach (XmlNode node in dataQualityDataQualityInfoNodes)
            {
                // The flag is overwritten for each node, so the value read from the last srcinfo
                // element is the one kept. It is read even for childless elements that add no
                // entry.
                data.EncryptionNeeded = DecryptNode(node);
                if (node.ChildNodes.Count != 0)
                {
                    SourceInformationData.Entry entry = new SourceInformationData.Entry();

                    // Citation and time period are looked up by path because they are nested
                    // structures. The switch below only handles flat text children.
                    textNode = node.SelectSingleNode("srccite/citeinfo");
                    entry.Citeinfo = ParseCitationFullInfo(textNode);
                    timePDNode = node.SelectSingleNode("srctime");
                    entry.TimePeriodData = ParseTimePeriod(timePDNode, "time");

                    // Only these four direct children are copied and any other name is ignored. If
                    // a name repeats, the last occurrence overwrites the earlier ones.
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        switch(child.Name)
                        {
                            case "srccontr":
                                {
                                    entry.Srccontr = child.InnerText;
                                    break;
                                }
                            case "srccitea":
                                {
                                    entry.Srccitea = child.InnerText;
                                    break;
                                }
                            case "typesrc":
                                {
                                    entry.Typesrc = child.InnerText;
                                    break;
                                }
                            case "srcscale":
                                {
                                    entry.Srcscale = child.InnerText;
                                    break;
                                }
                        }
                    }

                    data.Items.Add(entry);
                }
            }

            return data;
        }

        public void SetSourceInformationData(SourceInformationData data)
        {
            // The lineage path is created when absent, so the null check only covers the case
            // where the helper could not produce a node.
            XmlNode xPNode = SelectOrCreateSingleNode("metadata/dataqual/lineage");
            if(xPNode == null)
            {
                Logger.Error("'lineage' node or 'dataqual' node could not be found. Process step could not be set.");
                return;
            }

            // Clearing first makes the setter replace the stored list rather than append to it.
            // Without this, every save would duplicate the entries.
            RemoveAllNode(xPNode, "srcinfo");

            XmlNode citeNode = null, timePDNode = null;

            // An empty list still writes one bare srcinfo element so the encryption flag is kept.
            // The getter reads that flag but adds no entry for the childless element.
            if (data.Items.Count <= 0)
            {
                SetEncryptionAttribute(CreateNode(xPNode, "srcinfo"), data.EncryptionNeeded);
                return;
            }

            foreach (SourceInformationData.Entry entry in data.Items)
            {
                XmlNode node = CreateNode(xPNode, "srcinfo");

                SetEncryptionAttribute(node, data.EncryptionNeeded);
                // Children are written in a fixed order: srcscale, typesrc, srccitea, srccontr,
                // srccite, srctime. The getter matches by name, so it does not depend on this
                // order.
                CreateNode(node, "srcscale").InnerText = entry.Srcscale;
                CreateNode(node, "typesrc").InnerText = entry.Typesrc;
                CreateNode(node, "srccitea").InnerText = entry.Srccitea;
                CreateNode(node, "srccontr").InnerText = entry.Srccontr;
                citeNode = CreateNode(CreateNode(node, "srccite"), "citeinfo");

                // The explicit cast requires Citeinfo to hold a CitationInfoData or null. Any
                // other type throws an InvalidCastException.
                WriteCitationInfo(citeNode, (CitationInfoData)entry.Citeinfo);
                timePDNode = CreateNode(node, "srctime");
                WriteTimePeriod(timePDNode, entry.TimePeriodData, "time");
            }
        }

        /// <summary>
        /// Like the source getter, this returns null when no procstep elements exist.
        /// </summary>
        public ProcessStepData GetProcessStepData()
        {
            ProcessStepData.Entry entry = null;

            ProcessStepData data = null;

            XmlNodeList dataQualityDataQualityInfoNodes = SelectNodes("metadata/dataqual/lineage/procstep");
            if (dataQualityDataQualityInfoNodes != null && dataQualityDataQualityInfoNodes.Count > 0)
            {
                data = new ProcessStepData();

                foreach (XmlNode node in dataQualityDataQualityInfoNodes)
                {
                    data.EncryptionNeeded = DecryptNode(node);
                    // Childless procstep elements still update the encryption flag but produce no
                    // entry.
                    if (node.ChildNodes.Count <= 0) continue;

                    entry = new ProcessStepData.Entry();
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        switch (childNode.Name)
                        {
                            case "procdesc":
                                {
                                    entry.Description = childNode.InnerText;
                                    break;
                                }
                            case "procver":
                                {
                                    entry.Version = childNode.InnerText;
                                    break;
                                }
                            case "procdate":
                                {
                                    entry.Date = childNode.InnerText;
                                    break;
                                }
                            case "proctime":
                                {
                                    entry.Time = childNode.InnerText;
                                    break;
                                }
                            // sworkcit and spdoinfo may repeat. Each occurrence is appended to its
                            // list in document order, and SetProcessStepData writes them back one
                            // element per string.
                            case "sworkcit":
                                {
                                    entry.SucAbbriviation.Add(childNode.InnerText);                                  
                                    break;
                                }
                            case "spdoinfo":
                                {
                                    entry.SpcAbbriviation.Add(childNode.InnerText);                                  
                                    break;
                                }
                            case "proccont":
                                {
                                    XmlNode contactInfoNode = childNode.SelectSingleNode("cntinfo");
                                    entry.Contact = ParseContactInfo(contactInfoNode);
                                    // Inside the foreach, continue moves on to the next child,
                                    // which has the same effect as break here.
                                    continue;
                                }
                        }
                    }
                    data.Items.Add(entry);
                }
            }

            return data;
        }

        public void SetProcessStepData(ProcessStepData data)
        {
            XmlNode xPNode = SelectOrCreateSingleNode("metadata/dataqual/lineage");
            if (xPNode == null)
            {
                Logger.Error("'lineage' node or 'dataqual' node could not be found. Process step could not be set.");
                return;
            }

            RemoveAllNode(xPNode, "procstep");

            XmlNode node = null;

            // As with srcinfo, an empty list leaves one bare procstep element that carries only
            // the encryption flag.
            if (data.Items.Count <= 0)
            {
                SetEncryptionAttribute(CreateNode(xPNode, "procstep"), data.EncryptionNeeded);
                return;
            }

            foreach (ProcessStepData.Entry entry in data.Items)
            {
                node = CreateNode(xPNode, "procstep");

                SetEncryptionAttribute(node, data.EncryptionNeeded);
                // procdesc and procdate are always created, even when their text is null. Version
                // and time are passed to UpdateOptionalNode instead.
                CreateNode(node, "procdesc").InnerText = entry.Description;
                UpdateOptionalNode(node, "procver", entry.Version);
                CreateNode(node, "procdate").InnerText = entry.Date;
                UpdateOptionalNode(node, "proctime", entry.Time);

                foreach (string str in entry.SucAbbriviation)
                    CreateNode(node, "sworkcit").InnerText = str;

                foreach (string str in entry.SpcAbbriviation)
                    CreateNode(node, "spdoinfo").InnerText = str;

                // A proccont/cntinfo pair is created for every entry regardless of whether Contact
                // is set. Filling it in is left to WriteContactInfo.
                XmlNode contNode = CreateNode(CreateNode(node, "proccont"), "cntinfo");
                WriteContactInfo(contNode, entry.Contact);
            }
        }
    }
}
