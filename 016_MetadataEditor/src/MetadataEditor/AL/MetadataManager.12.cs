/*
 * Converts between metadata XML nodes and data objects. SetHorizontalCoordinateSystemData copies
 * the dialog-wide EncryptionNeeded flag onto each chosen coordinate-system part before handing it
 * on, and removes nodes for parts that are not chosen. The read methods are static: each walks the
 * child elements of a node by name, fills a new data object and ignores names it does not know.
 * Reading nests as ReadStandardOrderProcess, then ReadDigitalTransferInformation per digform, then
 * ReadOfflineTransfer or ParseOnlineTransfer. Writing mirrors that nesting through CreateNode, so
 * what a writer produces is laid out where the matching reader looks for it.
 */
using System;
using System.Linq;
using System.Xml;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

using MetadataEditor.Common;

using MetadataEditor.Common.AL;
using MetadataEditor.AL.Data;

namespace MetadataEditor.AL
{
    #region MetadataManager
    /// <summary>
    /// Manager class of metadata that manage data read from file in data-files and manage data in user-interface.
    /// </summary>
    public partial class MetadataManager : MetadataManagerBase
    {
        #region Horizontal Coordinate System setting
        /// <summary>
        /// Set data in Horizontal Coordinate System setting dialog to metadata-file.
        /// </summary>
        public void SetHorizontalCoordinateSystemData(HorizontalCoordinateSystemData data)
        {
            // One variable serves all three branches below, and each branch assigns it before use.
            XmlNode refSys;

            // Check the validity of arguments.
            if (null == data)
            {
                throw new ArgumentNullException("data");
            }

            // Edit the metadata file to reflect the change.
            if (data.IsGeograph)
            {
                // The container's flag is copied onto the geographic part so that the part carries
                // the dialog's setting into the writer; the planar and local branches do the same.
                data.Geograph.EncryptionNeeded = data.EncryptionNeeded;
                SetGeographicHorizontalCSDefData(data.Geograph);
            }
            else
            {
                // This branch only looks up an existing node, so a document without it is left
                // unchanged.
                refSys = this.SelectSingleNode("metadata/spref/horizsys/planar");
                if (null != refSys)
                {
                    // Removing through the parent detaches the node together with all of its
                    // descendants.
                    refSys.ParentNode.RemoveChild(refSys);
                }
            }
            // The three flags are tested one after another rather than as exclusive choices, so
            // one call can write several parts or clear several parts.
            if (data.IsPlanar)
            {
                data.Planar.EncryptionNeeded = data.EncryptionNeeded;
                WritePlanarData(data.Planar);
            }
            else
            {
                refSys = this.SelectOrCreateSingleNode("metadata/spref/horizsys/planar");

                // The null check keeps a missing node from being dereferenced.
                if (null != refSys)
                {
                    // Only the planci entries are cleared here, and the planar node itself stays
                    // in place.
                    this.RemoveAllNode(refSys, "planci");
                }
            }
            if (data.IsLocal)
            {
                data.Local.EncryptionNeeded = data.EncryptionNeeded;
                SetLocalHorizontalCSDefData(data.Local);
            }
            else
            {
                // XTS.local supplies the path of the local-system node, which is detached from its
                // parent as a whole.
                refSys = this.SelectOrCreateSingleNode(XTS.local);

                // Remove old note.
                if (null != refSys)
                {
                    refSys.ParentNode.RemoveChild(refSys);
                }
            }
        }
        /// <summary>
        /// Retrieve the tag-information for the tag, "extra" in the metadata.
        /// </summary>
        private static StandardOrderProcessData.Entry ReadStandardOrderProcess(XmlNode e)
        {
            if (null == e)
            {
                throw new ArgumentNullException("entryNode");
            }

            // The entry is created fresh, so any element absent from the XML leaves its field at
            // the default and its flag false; a node with no children yields an entry with both
            // IsNondig and IsDigform false.
            StandardOrderProcessData.Entry standardOrderProcessInfo = new StandardOrderProcessData.Entry();

            // Check if it's electronic delivery.
            foreach (XmlNode node in e.ChildNodes)
            {
                // Matching is by element name, so the order of the children does not matter.
                // Unknown names fall through, and for single-valued elements such as fees the last
                // occurrence wins.
                switch (node.Name)
                {
                    case "nondig":
                        {
                            // Non-digital delivery.
                            standardOrderProcessInfo.IsNondig = true;
                            standardOrderProcessInfo.Nondig = node.InnerText;
                            break;
                        }
                    // digform may repeat. Each occurrence is appended, so the Digform list keeps
                    // document order; for example, two digform children give a list of two with
                    // IsDigform true.
                    case "digform":
                        {
                            // Digital distribution.
                            standardOrderProcessInfo.IsDigform = true;
                            standardOrderProcessInfo.Digform.Add(ReadDigitalTransferInformation(node));
                            break;
                        }
                    case "fees":
                        {
                            standardOrderProcessInfo.Fees = node.InnerText;
                            break;
                        }
                    case "ordering":
                        {
                            standardOrderProcessInfo.Ordering = node.InnerText;
                            break;
                        }
                    case "turnarnd":
                        {
                            standardOrderProcessInfo.Turnarnd = node.InnerText;
                            break;
                        }
                }
            }

            return standardOrderProcessInfo;
        }
        /// <summary>
        /// Edit a tag-value for the tag, "extra" in the metadata.
        /// </summary>
        private void WriteStandardOrderProcess(XmlNode e, StandardOrderProcessData.Entry entry)
        {
            // These three elements are written unconditionally. Because the reader matches by
            // name, the order in which elements are written here does not affect reading them
            // back.
            CreateNode(e, "fees").InnerText = entry.Fees;
            CreateNode(e, "ordering").InnerText = entry.Ordering;
            CreateNode(e, "turnarnd").InnerText = entry.Turnarnd;

            // nondig is written only when the flag is set, mirroring the reader, which sets
            // IsNondig only when the element exists. An entry read without nondig is therefore
            // written back without it.
            if (entry.IsNondig)
            {
                CreateNode(e, "nondig").InnerText = entry.Nondig;
            }

            //edit data
            if (entry.IsDigform)
            {
                // One digform element is created per list item. If IsDigform is true but the list
                // is empty, no digform element is written.
                foreach (DigitalTransferInformationData item in entry.Digform)
                {
                    WriteDigitalTransferInformation(CreateNode(e, "digform"), item);
                }
            }
        }

        /// <summary>
        /// Retrieve the tag-information for the tag, "digtinfor" in the metadata.
        /// </summary>
        private static DigitalTransferInformationData ReadDigitalTransferInformation(XmlNode e)
        {
            if (null == e)
            {
                throw new ArgumentNullException("entryNode");
            }

            DigitalTransferInformationData digitalTransferInformationData = new DigitalTransferInformationData();

            // Pick up columns from digtinfo child element.
            foreach (XmlNode node in e.ChildNodes)
            {
                // Only digtinfo and offinfo are recognised at this level; other children of the
                // digform node are skipped.
                switch (node.Name)
                {
                    case "digtinfo":
                        {
                            DigitalTransferInformationData.General generalInfo = digitalTransferInformationData.GeneralInfo;
                            foreach (XmlNode item in node.ChildNodes)
                            {
                                switch (item.Name)
                                {
                                    case "formname":
                                        {
                                            generalInfo.Formname = item.InnerText;
                                            break;
                                        }
                                    case "filedec":
                                        {
                                            generalInfo.Filedec = item.InnerText;
                                            break;
                                        }
                                    case "transize":
                                        {
                                            generalInfo.Transize = item.InnerText;
                                            break;
                                        }
                                    case "dssize":
                                        {
                                            generalInfo.Dssize = item.InnerText;
                                            break;
                                        }
                                    case "formspec":
                                        {
                                            generalInfo.Formspec = item.InnerText;
                                            break;
                                        }
                                    case "formcont":
                                        {
                                            generalInfo.Formcont = item.InnerText;
                                            break;
                                        }
                                    // formvern and formverd each raise their own flag when
                                    // present, so the writer can reproduce exactly the version
                                    // elements that were read.
                                    case "formvern":
                                        {
                                            generalInfo.IsNumberVersion = true;
                                            generalInfo.Formvern = item.InnerText;
                                            break;
                                        }
                                    case "formverd":
                                        {
                                            generalInfo.IsDataVersion = true;
                                            generalInfo.Formverd = item.InnerText;
                                            break;
                                        }
                                }
                            }

                            break;
                        }
                    case "offinfo":
                        {
                            #region Obtain data
                            // Obtain data.
                            foreach (XmlNode item in node.ChildNodes)
                            {
                                // Inside offinfo, offmedia and onlinfor children go to separate
                                // lists, each in document order. For example, two offmedia and one
                                // onlinfor give OfflineInfo a count of 2 and OnlineInfo a count of
                                // 1.
                                switch (item.Name)
                                {
                                    case "offmedia":
                                        {
                                            digitalTransferInformationData.OfflineInfo.Add(ReadOfflineTransfer(item));
                                            break;
                                        }
                                    case "onlinfor":
                                        {
                                            digitalTransferInformationData.OnlineInfo.Add(ParseOnlineTransfer(item));
                                            break;
                                        }
                                }
                            }
                            #endregion

                            break;
                        }
                }
            }

            return digitalTransferInformationData;
        }


        /// <summary>
        /// Edit a tag-value for the tag, "digtinfor" in the metadata.
        /// </summary>
        private void WriteDigitalTransferInformation(XmlNode e, DigitalTransferInformationData data)
        {
            // offinfoEntryRoot stays null unless at least one offline or online entry exists.
            XmlNode digtinfoEntryRoot, offinfoEntryRoot = null;
            DigitalTransferInformationData.General generalInfo = data.GeneralInfo;

            // Create section for digtinfo.
            digtinfoEntryRoot = CreateNode(e, "digtinfo");

            #region Inform format.
            // Inform file transfer size in megabytes.
            UpdateOptionalNode(digtinfoEntryRoot, "transize", generalInfo.Transize);

            // Inform the estimated size of the digital dataset in megabytes.
            UpdateOptionalNode(digtinfoEntryRoot, "dssize", generalInfo.Dssize);

            // Inform format.
            CreateNode(digtinfoEntryRoot, "formname").InnerText = generalInfo.Formname;
            #endregion

            // Digital form version number.
            if (generalInfo.IsNumberVersion)
            {
                // A version element is written only when its flag is set, so a Formvern value with
                // IsNumberVersion false is not written.
                UpdateOptionalNode(digtinfoEntryRoot, "formvern", generalInfo.Formvern);
            }

            // Digital form version date.
            if (generalInfo.IsDataVersion)
            {
                UpdateOptionalNode(digtinfoEntryRoot, "formverd", generalInfo.Formverd);
            }

            // Inform the format of the digital dataset.
            UpdateOptionalNode(digtinfoEntryRoot, "formspec", generalInfo.Formspec);

            // Inform the content of the file as designated by the distributor.
            UpdateOptionalNode(digtinfoEntryRoot, "formcont", generalInfo.Formcont);

            // Inform file decompression technique.
            UpdateOptionalNode(digtinfoEntryRoot, "filedec", generalInfo.Filedec);

            // offinfo is created only when there is something to put in it. With 0 offline and 0
            // online entries, no offinfo element appears and both loops below run zero times, so
            // the null root is never used.
            if (data.OfflineInfo.Count + data.OnlineInfo.Count > 0)
            {
                offinfoEntryRoot = CreateNode(e, "offinfo");
            }

            // Offline and online entries share the single offinfo element, which is where
            // ReadDigitalTransferInformation looks for both kinds.
            foreach (DigitalTransferInformationData.OfflineTransfter item in data.OfflineInfo)
            {
                WriteOfflineTransfer(CreateNode(offinfoEntryRoot, "offmedia"), item);
            }

            foreach (DigitalTransferInformationData.OnlineTransfter item in data.OnlineInfo)
            {
                WriteOnlineTransfer(CreateNode(offinfoEntryRoot, "onlinfor"), item);
            }
        }

        /// <summary>
        /// Retrieve the tag-information for the tag, "offline" in the metadata.
        /// </summary>
        private static DigitalTransferInformationData.OfflineTransfter ReadOfflineTransfer(XmlNode e)
        {
            if (null == e)
            {
                throw new ArgumentNullException("entryNode");
            }

            // Fields start at their defaults, and lists such as Recden and Recfmt stay empty when
            // no matching elements are found.
            DigitalTransferInformationData.OfflineTransfter offlineTransfter = new DigitalTransferInformationData.OfflineTransfter();

            // Pick up columns from offline child element.
            foreach (XmlNode node in e.ChildNodes)
            {
                // The node passed in is the offmedia element under offinfo. Its own offmedia child
                // carries the media text, matching what WriteOfflineTransfer creates.
                switch (node.Name)
                {
                    case "offmedia":
                        {
                            offlineTransfter.Offmedia = node.InnerText;
                            break;
                        }
                    case "recdeninfo":
                        {
                            // Within recdeninfo, every density is appended to Recden in document
                            // order, while densityu is single-valued and the last one wins.
                            foreach (XmlNode item in node.ChildNodes)
                            {
                                switch (item.Name)
                                {
                                    case "density":
                                        {
                                            offlineTransfter.Recden.Add(item.InnerText);
                                            break;
                                        }
                                    case "densityu":
                                        {
                                            offlineTransfter.Recdenu = item.InnerText;
                                            break;
                                        }
                                }
                            }
                            break;
                        }
                    case "recfmt":
                        {
                            // recfmt may repeat directly under the entry, and each occurrence is
                            // appended to Recfmt.
                            offlineTransfter.Recfmt.Add(node.InnerText);
                            break;
                        }
                    case "compat":
                        {
                            // compat is single-valued, so a later occurrence overwrites an earlier
                            // one.
                            offlineTransfter.Compat = node.InnerText;
                            break;
                        }
                }

            }

            return offlineTransfter;
        }

        /// <summary>
        /// Edit a tag-value for the tag, "offine" in the metadata.
        /// </summary>
        private void WriteOfflineTransfer(XmlNode e, DigitalTransferInformationData.OfflineTransfter data)
        {
            // Both arguments are checked before anything is written, so a bad call adds no partial
            // elements under e.
            if (null == e)
            {
                throw new ArgumentNullException("entryNode");
            }

            if (null == data)
            {
                throw new ArgumentNullException("data");
            }

            // Inform the media type for offline delivery.
            CreateNode(e, "offmedia").InnerText = data.Offmedia;

            // Inform the method of compression used for the internal storage of data in the digital archive.
            CreateNode(e, "compat").InnerText = data.Compat;

            // Inform the recording format for offline delivery.
            foreach (string item in data.Recfmt)
            {
                // One recfmt element is created per string, in list order; an empty list writes
                // none.
                CreateNode(e, "recfmt").InnerText = item;
            }

            // Create setion for recdeninfo.
            XmlNode subentryRoot = CreateNode(e, "recdeninfo");

            // Inform unit of measure in fo record density.
            CreateNode(subentryRoot, "densityu").InnerText = data.Recdenu;

            // Inform revord density.
            foreach (string item in data.Recden) 
            {
                // density elements go under the same recdeninfo as densityu, where
                // ReadOfflineTransfer looks for them. recdeninfo itself is created even when
                // Recden is empty, so reading back yields only the unit.
                CreateNode(subentryRoot, "density").InnerText = item;
            }
        }
        #endregion
    }
    #endregion

}
