/*
 * Maps sections of an FGDC-style XML metadata document to and from plain data objects. Each Get
 * method looks up a fixed path with SelectSingleNode, walks the child elements by name and fills a
 * data object. Each Set method selects or creates the same path and writes the object's values
 * back as element text. Encryption is tracked per section: readers store the flag returned by
 * DecryptNode on the data object, and writers hand EncryptionNeeded to SetEncryptionAttribute or
 * to the node helpers. The XML helpers, logger and encryption routines come from
 * MetadataManagerBase, so the instance's loaded document is the state that every method reads or
 * writes.
 */
using System.Xml;

using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using System;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;

namespace MetadataEditor.AL
{
    /// <summary>
    /// Wrapper for MetadataManagerBase class which contain main features for work with FGDC metadata
    /// </summary>
    [MetadataManager]
    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataManager"/> class.
        /// </summary>
        public MetadataManager()
            : base()
        {
        }

        /// <summary>
        /// Make new copy of this class
        /// </summary>
        /// <returns>New functional copy</returns>
        public override MetadataManagerBase MakeFunctionalClone()
        {
            // Builds a fresh instance through the parameterless constructor instead of copying
            // this object's members, so the clone starts with whatever state the base constructor
            // sets up.
            return new MetadataManager();
        }

        /// <summary>
        /// Gets the path of the security data.
        /// </summary>
        public override string SecurityDataPath
        {
            get
            {
                // The path is resolved through StringLookup with a numeric key on every read;
                // nothing is cached here.
                return StringLookup.bkk("", 60463);
            }
        }

        #region Public methods

        /// <summary>
        /// Gets the descript data.
        /// </summary>
        /// <returns>Return new DescriptData instance</returns>
        public DescriptData GetDescriptData()
        {
            // Stays null when the descript element is absent, so callers get null rather than an
            // empty object in that case.
            DescriptData descript = null;
            XmlNode rootNode = this.SelectSingleNode("metadata/idinfo/descript");

            if (rootNode != null)
            {
                descript = new DescriptData();
                // The flag from DecryptNode is stored on the result, and SetDescriptData later
                // passes it to SetEncryptionAttribute, so a read-then-write round trip keeps the
                // section's setting. The call runs before the child loop, so the children are read
                // after DecryptNode has processed the node.
                descript.EncryptionNeeded = DecryptNode(rootNode);

                // Only the four known child names are copied and other children are ignored. If a
                // name repeats, the last one's text wins; a missing child leaves its property at
                // the DescriptData default.
                foreach (XmlNode node in rootNode.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "abstract":
                            descript.Abstract = node.InnerText;
                            break;
                        case "langdata":
                            descript.Langdata = node.InnerText;
                            break;
                        case "purpose":
                            descript.Purpose = node.InnerText;
                            break;
                        case "supplinf":
                            descript.Supplinf = node.InnerText;
                            break;
                    }
                }
            }

            return descript;
        }

        /// <summary>
        /// Sets the descript.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <exception cref="ArgumentNullException">data is null</exception>
        public void SetDescriptData(DescriptData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            XmlNode rootNode = this.SelectOrCreateSingleNode("metadata/idinfo/descript");
            // If no node comes back, the method logs an error and returns without writing this
            // section.
            if (rootNode == null)
            {
                Logger.Error("Error update xml metadata");
                return;
            }

            // abstract, langdata and purpose are written through SelectOrCreateSingleNode with
            // their text set directly, while supplinf goes through UpdateOptionalNode, the helper
            // used for optional elements.
            this.SelectOrCreateSingleNode(rootNode, "abstract").InnerText = data.Abstract;
            this.SelectOrCreateSingleNode(rootNode, "langdata").InnerText = data.Langdata;
            this.SelectOrCreateSingleNode(rootNode, "purpose").InnerText = data.Purpose;
            this.UpdateOptionalNode(rootNode, "supplinf", data.Supplinf);
            // The encryption attribute goes on the descript node itself, after its children are
            // written.
            SetEncryptionAttribute(rootNode, data.EncryptionNeeded);
        }

        /// <summary>
        /// Gets the distribution info data.
        /// </summary>
        /// <returns>New instance from DistributionInfoData</returns>
        public DistributionInfoData GetDistributionInfoData()
        {
            // Records whether any recognized child was seen; it decides between returning the
            // filled object and returning null.
            bool isInit = false;
            DistributionInfoData data = new DistributionInfoData();
            XmlNode humanNode = this.SelectSingleNode("metadata/distinfo/stdorder");

            if (humanNode != null)
            {
                foreach (XmlNode node in humanNode.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "digform":
                            // Each recognized child is passed to DecryptNode on its own, and its
                            // flag is stored on the single shared data object.
                            data.EncryptionNeeded = DecryptNode(node);
                            data.Accconst = node.InnerText;
                            isInit = true;
                            break;
                        case "ordering":
                            data.EncryptionNeeded = DecryptNode(node);
                            data.Useconst = node.InnerText;
                            isInit = true;
                            break;
                        case "turnarnd":
                            data.EncryptionNeeded = DecryptNode(node);
                            data.Datacred = node.InnerText;
                            isInit = true;
                            break;
                        case "formvern":
                            data.EncryptionNeeded = DecryptNode(node);
                            data.Natvform = node.InnerText;
                            isInit = true;
                            break;
                        case "fileDecmTech":
                            data.EncryptionNeeded = DecryptNode(node);
                            data.Native = node.InnerText;
                            isInit = true;
                            break;
                    }
                }
            }

            // Example: a missing stdorder element, or one that holds only unrecognized children,
            // leaves isInit false and the method returns null.
            if (!isInit)
            {
                return null;
            }

            return data;
        }

        /// <summary>
        /// Sets the distribution info data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <exception cref="ArgumentNullException">data is null</exception>
        public void SetDistributionInfoData(DistributionInfoData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            XmlNode humanNode = this.SelectOrCreateSingleNode("metadata/distinfo/stdorder");
            if (humanNode == null)
            {
                Logger.Error("Error update xml metadata");
                return;
            }

            // Unlike SetDescriptData, the encryption flag is passed to each child helper rather
            // than set on the parent node, which mirrors the per-child DecryptNode calls in
            // GetDistributionInfoData.
            this.SelectOrCreateSingleNode(humanNode, "digform", data.EncryptionNeeded).InnerText = data.Accconst;
            this.SelectOrCreateSingleNode(humanNode, "ordering", data.EncryptionNeeded).InnerText = data.Useconst;
            
            // turnarnd and fileDecmTech go through UpdateOptionalNode as optional elements;
            // digform, ordering and formvern use SelectOrCreateSingleNode.
            this.UpdateOptionalNode(humanNode, "turnarnd", data.Datacred, data.EncryptionNeeded);

            this.SelectOrCreateSingleNode(humanNode, "formvern", data.EncryptionNeeded).InnerText = data.Natvform;
            this.UpdateOptionalNode(humanNode, "fileDecmTech", data.Native, data.EncryptionNeeded);
        }
        #endregion

        #region 201 methods
        #region ContactInfo
        /// <summary>
        /// Gets the contact info data.
        /// </summary>
        /// <returns>New instance from ContactInfoData</returns>
        public ContactInfoData GetContactInfoData()
        {
            XmlNode contactNode = this.SelectSingleNode("metadata/idinfo/ptcontac");
            if (contactNode == null)
            {
                return null;
            }

            // DecryptNode runs before parsing, so ParseContactInfo reads the node after it has
            // been processed. The flag is attached afterwards because ParseContactInfo builds a
            // new object with the default value.
            bool encryptionNeeded = DecryptNode(contactNode);
            ContactInfoData contactInfo = ParseContactInfo(contactNode);
            contactInfo.EncryptionNeeded = encryptionNeeded;

            return contactInfo;
        }

        /// <summary>
        /// Sets the contact info data.
        /// </summary>
        /// <param name="data">The data.</param>
        public void SetContactInfoData(ContactInfoData data)
        {
            XmlNode contactNode = this.SelectOrCreateSingleNode("metadata/idinfo/ptcontac");

            // The attribute is set on ptcontac before WriteContactInfo writes the contents, which
            // is the reverse of the order in SetDescriptData.
            SetEncryptionAttribute(contactNode, data.EncryptionNeeded);
            WriteContactInfo(contactNode, data);
        }

        /// <summary>
        /// Read ContactInfoData instance from node
        /// </summary>
        /// <param name="contactNode">Contact node from where read data</param>
        /// <returns>New populated ContactInfoData instance</returns>
        private static ContactInfoData ParseContactInfo(XmlNode contactNode)
        {
            ContactInfoData data = new ContactInfoData();
            // A null node yields an empty ContactInfoData rather than null.
            if (contactNode == null)
            {
                return data;
            }

            foreach (XmlNode node in contactNode.ChildNodes)
            {
                string name = node.Name;
                // The element name is compared with a value fetched from StringLookup. A match
                // sets IsCntperp and cntorgp sets IsCntorgp, and the two flags are always set as
                // opposites. If both kinds of element appear, the later one in document order
                // decides the flags.
                bool isPersonPrimary = name == StringLookup.bkk("", 59174);
                if (isPersonPrimary || name == "cntorgp")
                {
                    if (isPersonPrimary)
                    {
                        data.IsCntorgp = false;
                        data.IsCntperp = true;
                    }
                    else
                    {
                        data.IsCntorgp = true;
                        data.IsCntperp = false;
                    }

                    // Inside either primary element only cntper and cntorg are read, whichever of
                    // the two element kinds holds them.
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        switch (child.Name)
                        {
                            case "cntper":
                                data.Cntper = child.InnerText;
                                break;
                            case "cntorg":
                                data.Cntorg = child.InnerText;
                                break;
                        }
                    }

                    // continue skips the switch below, so a primary element is never matched
                    // against the field names there.
                    continue;
                }

                switch (name)
                {
                    case "cntpos":
                        data.Cntpos = node.InnerText;
                        break;
                    case "hours":
                        data.Hours = node.InnerText;
                        break;
                    case "cntinst":
                        data.Cntinst = node.InnerText;
                        break;
                    // Repeatable elements are appended to lists, so two cntvoice children give a
                    // two-item Cntvoice list. Single-valued fields such as cntpos keep the text of
                    // the last occurrence.
                    case "cntvoice":
                        data.Cntvoice.Add(node.InnerText);
                        break;
                    case "cntfax":
                        data.Cntfax.Add(node.InnerText);
                        break;
                    case "cntemail":
                        data.Cntemail.Add(node.InnerText);
                        break;
                    case "cnttdd":
                        data.Cnttdd.Add(node.InnerText);
                        break;
                    case "cntaddr":
                        // Each cntaddr element becomes its own CntaddrData appended to Cntaddr, so
                        // addresses keep document order. Within one address, the address lines are
                        // collected in a list and the other parts are single values.
                        CntaddrData address = new CntaddrData();
                        foreach (XmlNode addr in node.ChildNodes)
                        {
                            switch (addr.Name)
                            {
                                case "addrtype":
                                    address.Addrtype = addr.InnerText;
                                    break;
                                case "cntpostal":
                                    address.Postal = addr.InnerText;
                                    break;
                                case "city":
                                    address.City = addr.InnerText;
                                    break;
                                case "address":
                                    address.Addresses.Add(addr.InnerText);
                                    break;
                                case "country":
                                    address.Country = addr.InnerText;
                                    break;
                                case "state":
                                    address.State = addr.InnerText;
                                    break;
                            }
                        }

                        data.Cntaddr.Add(address);
                        break;
                }
            }

            return data;
        }
        #endregion
        #endregion
    }
}
