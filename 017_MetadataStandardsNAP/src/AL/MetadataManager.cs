/*
 * Maps between an XML metadata document rooted at MD_Metadata and typed objects for its general
 * header fields and its data-quality sections. Each Get method selects nodes, calls DecryptNode on
 * each one it reads, and records in EncryptionNeeded whether any call returned true. Each Set
 * method takes that flag back and passes it to every node it creates or selects, so a read
 * followed by a write keeps the same encryption setting. OnBeforeGetXml registers the namespace
 * prefixes before the base class produces XML.
 */
using MetadataEditor.Common.AL;
using System;
using System.Xml;

namespace Metadata.Standards.NAP.AL
{
    [MetadataEditor.Common.MetadataManager]
    public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
    {
        #region Constructor
        public MetadataManager()
        {
        }
        #endregion

        #region Root Node - RootElement
        /// <summary>
        /// The root prefix and URL feed the first AddNamespace call in OnBeforeGetXml.
        /// </summary>
        protected override string RootNodePrefix => XmlStructureInformation.GmdPrefix;
        protected override string RootNodeUrl => XmlStructureInformation.GmdUrl;
        #endregion

        #region Options, Namespaces, Security, Tabs

        /// <summary>
        /// The Set methods below pass literal strings equal to GMD and GMD_Namespace.
        /// </summary>
        public const string GMD = "gmd";
        public const string GMD_Namespace = "http://www.isotc211.org/schemas/2005/gmd";
        public const string GCO = "gco";
        public const string GCO_Namespace = "http://www.isotc211.org/schemas/2005/gco";
        public const string GML = "gml";
        public const string GML_Namespace = "http://www.opengis.net/gml";
        public const string SRV = "srv";
        public const string SRV_Namespace = "http://www.isotc211.org/schemas/2005/srv";
        public const string GTS = "gts";
        public const string GTS_Namespace = "http://www.isotc211.org/schemas/2005/gts";
        public const string XLINK = "xlink";
        public const string XLINK_Namespace = "http://www.w3.org/1999/xlink";

        /// <summary>
        /// The base hook runs first, then six prefix-to-URL pairs are registered: root, gco, gml,
        /// srv, gts and xlink.
        /// </summary>
        protected override void OnBeforeGetXml()
        {
            base.OnBeforeGetXml();

            // Add namespaces
            base.AddNamespace(RootNodePrefix, RootNodeUrl);
            base.AddNamespace(XmlStructureInformation.GcoPrefix, XmlStructureInformation.GcoUrl);
            base.AddNamespace(XmlStructureInformation.GmlPrefix, XmlStructureInformation.GmlUrl);
            base.AddNamespace(XmlStructureInformation.SrvPrefix, XmlStructureInformation.SrvUrl);
            base.AddNamespace(XmlStructureInformation.GtsPrefix, XmlStructureInformation.GtsUrl);
            base.AddNamespace(XmlStructureInformation.XLinkPrefix, XmlStructureInformation.XLinkUrl);
        }

        /// <summary>
        /// Returns a new instance from the parameterless constructor, not a copy of this object's
        /// document or fields.
        /// </summary>
        public override MetadataManagerBase MakeFunctionalClone()
        {
            return new MetadataManager();
        }

        public override string SecurityDataPath => @"/MD_Metadata/metadataConstraints/MD_LegalConstraints/otherConstraints";

        public override string HistoryDataPath => @"/MD_Metadata/dataQualityInfo/DQ_DataQuality";

        #endregion

        #region DQ_DataQuality

        /// <summary>
        /// Returns null when there is no dataQualityInfo element. If such elements exist but none
        /// has a DQ_DataQuality child, it returns a list with no values.
        /// </summary>
        public DQ_DataQualityList GetDQ_DataQualityList()
        {
            var nl = SelectNodes("/MD_Metadata/dataQualityInfo");
            if (nl.Count > 0)
            {
                bool encryptionNeeded = false;
                var result = new DQ_DataQualityList();
                foreach (XmlNode node in nl)
                {
                    var dataquality = SelectSingleNode(node, "gmd:DQ_DataQuality");
                    if (dataquality != null)
                    {
                        // DecryptNode is called before the OR so that it runs for every node. With
                        // the operands swapped, short-circuiting would skip it once the flag is
                        // true.
                        encryptionNeeded = DecryptNode(dataquality) || encryptionNeeded;
                        result.Values.Add(ReadDataQuality(dataquality));
                    }
                }
                result.EncryptionNeeded = encryptionNeeded;
                return result;
            }
            return null;
        }

        /// <summary>
        /// Every existing dataQualityInfo element is removed first, so the document ends with
        /// exactly one element per entry in data.Values. For example, three entries give three
        /// elements, whatever was there before.
        /// </summary>
        public void SetDQ_DataQualityList(DQ_DataQualityList data)
        {
            var currentnode = SelectOrCreateSingleNode("/MD_Metadata");
            // Remove children
            RemoveAllNode(currentnode, "dataQualityInfo");
            foreach (var element in data.Values)
            // Create the new nodes
            {
                var node = CreateNode(currentnode, "gmd", "dataQualityInfo", "http://www.isotc211.org/schemas/2005/gmd");
                // One EncryptionNeeded flag covers every entry; no entry carries its own setting.
                WriteDataQuality(element, node, data.EncryptionNeeded);
            }
        }

        #endregion

        #region GeneralMetadata

        /// <summary>
        /// Reads only the direct children of MD_Metadata and matches them by LocalName, so the
        /// prefix doesn't matter. Names not listed in the switch are skipped.
        /// </summary>
        public MD_MetadataAttibutes GetGeneralMetadata()
        {
            var source = SelectSingleNode("/MD_Metadata");
            if (source == null)
            {
                return null;
            }
            var encryptionNeeded = false;
            var result = new MD_MetadataAttibutes();

            foreach (XmlNode node in source)
            {
                string localName = node.LocalName;
                switch (localName)
                {
                    // If a single-valued element appears twice, the later one overwrites the
                    // earlier. For example, two fileIdentifier nodes leave the second value.
                    case "fileIdentifier":
                        encryptionNeeded = DecryptNode(node) || encryptionNeeded;
                        result.FileIdentifier = ReadString(node);
                        break;
                    case "language":
                        encryptionNeeded = DecryptNode(node) || encryptionNeeded;
                        result.Language = ReadString(node);
                        break;
                    case "characterSet":
                        encryptionNeeded = DecryptNode(node) || encryptionNeeded;
                        result.CharacterSet = ReadCharacterSetCode(node);
                        break;
                    case "parentIdentifier":
                        encryptionNeeded = DecryptNode(node) || encryptionNeeded;
                        result.ParentIdentifier = ReadString(node);
                        break;
                    case "hierarchyLevel":
                        encryptionNeeded = DecryptNode(node) || encryptionNeeded;
                        // hierarchyLevel is the only case that appends, so every occurrence is
                        // kept in document order.
                        result.HierarchyLevel.Add(ParseScopeCode(node));
                        break;
                    case "dateStamp":
                        encryptionNeeded = DecryptNode(node) || encryptionNeeded;
                        result.DateStamp = ReadDateTime(node);
                        break;
                    case "metadataStandardName":
                        encryptionNeeded = DecryptNode(node) || encryptionNeeded;
                        result.MetadataStandardName = ReadString(node);
                        break;
                    case "metadataStandardVersion":
                        encryptionNeeded = DecryptNode(node) || encryptionNeeded;
                        result.MetadataStandardVersion = ReadString(node);
                        break;
                    case "dataSetURI":
                        encryptionNeeded = DecryptNode(node) || encryptionNeeded;
                        result.DataSetURI = ReadString(node);
                        break;
                }
            }

            result.EncryptionNeeded = encryptionNeeded;
            return result;
        }

        /// <summary>
        /// Writes all nine header fields under MD_Metadata, creating MD_Metadata if it is missing.
        /// Each field is found or created by local name, which keeps a single node per field.
        /// </summary>
        public void SetGeneralMetadata(MD_MetadataAttibutes data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            var currentnode = SelectOrCreateSingleNode("/MD_Metadata");
            WriteString(SelectOrCreateSingleNode(currentnode, "gmd", "fileIdentifier", "http://www.isotc211.org/schemas/2005/gmd", data.EncryptionNeeded),
                data.FileIdentifier);
            WriteString(SelectOrCreateSingleNode(currentnode, "gmd", "language", "http://www.isotc211.org/schemas/2005/gmd", data.EncryptionNeeded),
                data.Language);
            WriteCharacterSetCode(SelectOrCreateSingleNode(currentnode, "gmd", "characterSet", "http://www.isotc211.org/schemas/2005/gmd", data.EncryptionNeeded),
                data.CharacterSet);
            // parentIdentifier, metadataStandardVersion and dataSetURI go through WriteStringNode
            // with the parent and the name rather than through an already selected node.
            WriteStringNode(currentnode, "gmd", "parentIdentifier", "http://www.isotc211.org/schemas/2005/gmd",
                data.ParentIdentifier, data.EncryptionNeeded);
            // Existing hierarchyLevel nodes are removed before new ones are created, so the node
            // count matches the list. For example, a list of two scope codes gives exactly two
            // nodes, not two plus the old ones.
            RemoveAllNode(currentnode, "hierarchyLevel");
            for (int i = 0; i < data.HierarchyLevel.Count; i++)
            {
                WriteScopeCode(CreateNode(currentnode, "gmd", "hierarchyLevel", "http://www.isotc211.org/schemas/2005/gmd", data.EncryptionNeeded), data.HierarchyLevel[i]);
            }
            // The dateStamp node is reused if present, so a repeated write replaces the value
            // instead of adding a second dateStamp.
            WriteDateTime(SelectOrCreateSingleNode(currentnode, "gmd", "dateStamp", "http://www.isotc211.org/schemas/2005/gmd", data.EncryptionNeeded),
                data.DateStamp);
            WriteString(SelectOrCreateSingleNode(currentnode, "gmd", "metadataStandardName", "http://www.isotc211.org/schemas/2005/gmd", data.EncryptionNeeded),
                data.MetadataStandardName);
            WriteStringNode(currentnode, "gmd", "metadataStandardVersion", "http://www.isotc211.org/schemas/2005/gmd",
                data.MetadataStandardVersion, data.EncryptionNeeded);
            WriteStringNode(currentnode, "gmd", "dataSetURI", "http://www.isotc211.org/schemas/2005/gmd",
                data.DataSetURI, data.EncryptionNeeded);
        }

        #endregion
    }
}
