/*
 * Reads and writes several sections of the metadata XML document: security information, cross
 * references, data quality, and attribute and positional accuracy. Each Get method selects nodes
 * by fixed paths, copies their inner text into a data object and takes EncryptionNeeded from the
 * value DecryptNode returns. Each Set method selects or creates the same paths and writes the
 * values back, marking nodes with SetEncryptionAttribute. The accuracy sections share
 * ReadAccuracyData and WriteAccuracyData, driven only by five element names, so each Get and Set
 * pair must pass the same names in the same order.
 */
using System;
using System.Linq;
using MetadataEditor.Common.AL;
using System.Xml;
using MetadataEditor.Common;
using MetadataEditor.AL.Data;
using System.Windows.Forms;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// Writes the secinfo subtree, putting the encryption flag on the secinfo node itself
        /// rather than on its three children, which are reused if present or created if not.
        /// </summary>
        public void SetSecurityInfoData(SecurityInfoData data)
        {
            XmlNode securityInformationNode=SelectOrCreateSingleNode("metadata/idinfo/secinfo");

            // If the path cannot be produced, the method logs and returns, so the caller gets no
            // exception and nothing is written.
            if (securityInformationNode == null)
            {
                Logger.Error("Failed to select or create node", new object[0]);
                return;
            }
            SetEncryptionAttribute(securityInformationNode, data.EncryptionNeeded);
            SelectOrCreateSingleNode(securityInformationNode, "secsys").InnerText = data.Secsys;
            SelectOrCreateSingleNode(securityInformationNode, "secclass").InnerText = data.Secclass;
            SelectOrCreateSingleNode(securityInformationNode, "sechandl").InnerText = data.Sechandl;
            
        }

        public CrossReferenceData GetCrossReferenceData()
        {
            CrossReferenceData.Entry entry = null;
            var crossReferenceNodes = SelectNodes ("metadata/idinfo/citation/citeinfo/relinfo/crossref");
            if (crossReferenceNodes == null || crossReferenceNodes.Count == 0)
                return null;

            var data = new CrossReferenceData();
            // EncryptionNeeded is overwritten on every pass, so the last crossref node decides the
            // flag for the whole result.
            foreach (XmlNode crossReferenceNode in  crossReferenceNodes)
            {
                data.EncryptionNeeded = DecryptNode(crossReferenceNode);

                // An empty crossref still sets the flag above but adds no entry, so a document
                // holding only empty crossref nodes yields a non-null result with no items.
                if (crossReferenceNode.ChildNodes.Count <= 0)
                    continue;

                // A fresh entry per node keeps items from sharing fields, even though the variable
                // is declared outside the loop.
                entry = new CrossReferenceData.Entry();

                foreach (XmlNode node in crossReferenceNode.ChildNodes)
                {
                    if (node.Name == "descrip")
                        entry.Description = node.InnerText;
                    else if (node.Name == "citeinfo")
                        entry.CitationInfo = ParseCitationFullInfo(node);
                }

                data.Items.Add(entry);
            }

            return data;
        }

        /// <summary>
        /// Replaces, not merges: every existing crossref under relinfo is removed before the items
        /// are written.
        /// </summary>
        public void SetCrossReferenceData(CrossReferenceData data)
        {
            if (data == null)
                throw new ArgumentNullException ("data");

            XmlNode crossReferenceInformationNode = SelectOrCreateSingleNode("metadata/idinfo/citation/citeinfo/relinfo");
            RemoveAllNode(crossReferenceInformationNode, "crossref");

            XmlNode crossReferenceNode = null;

            // With no items, one empty crossref is still written so the encryption flag survives a
            // round trip; reading it back gives an empty item list with that flag.
            if (data.Items.Count <= 0)
            {
                crossReferenceNode = CreateNode(crossReferenceInformationNode, "crossref");
                SetEncryptionAttribute(crossReferenceNode, data.EncryptionNeeded);
                return;
            }

            foreach (var item in data.Items)
            {
                crossReferenceNode = CreateNode(crossReferenceInformationNode, "crossref");
                SetEncryptionAttribute(crossReferenceNode, data.EncryptionNeeded);

                if (!string.IsNullOrEmpty(item.Description))
                    CreateNode(crossReferenceNode, "descrip").InnerText = item.Description;

                // The cast requires each item's CitationInfo to be a CitationInfoData; any other
                // type throws InvalidCastException here.
                WriteCitationInfo(CreateNode(crossReferenceNode, "citeinfo"), (CitationInfoData)item.CitationInfo);
            }
        }

        /// <summary>
        /// 获取指定元素中，名称为 data_qual 的节点下的子节点数据
        /// </summary>
        /// <returns></returns>
        public DataQualityInformationData GetDataQualityInformationData()
        {

            var isValid = false;
            DataQualityInformationData data = new DataQualityInformationData();

            var datqua = SelectSingleNode("metadata/Esri/DataProperties/itemProps/dataQual");
            if (datqua != null)
            {
                // Children other than logic, comp and cloud are skipped before isValid is set, so
                // they never make the result non-null.
                foreach (XmlNode node in datqua.ChildNodes)
                {
                    string str = node.Name;
                    if ("logic" == str)
                    {
                        // As with cross references, the last recognised child read sets
                        // EncryptionNeeded for the whole object.
                        data.EncryptionNeeded = DecryptNode(node);
                        data.Logic = node.InnerText;
                    }
                    else if ("comp" == str)
                    {
                        data.EncryptionNeeded = DecryptNode(node);
                        data.Complete = node.InnerText;
                    }
                    else if ("cloud" == str)
                    {
                        data.EncryptionNeeded = DecryptNode(node);
                        data.Cloud = node.InnerText;
                    }
                    else
                    {
                        continue;
                    }
                    isValid = true;
                }
            }

            // Returns null when the dataQual node is missing or holds none of the three known
            // children.
            if (!isValid) return null;

            return data;
        }

        /// <summary>
        /// 设置数据质量节点
        /// </summary>
        /// <param name="data"></param>
        public void SetDataQualityInformationData(DataQualityInformationData data)
        {
            if (data == null)
                throw new ArgumentNullException ("data");

            var datqua = SelectOrCreateSingleNode("metadata/Esri/DataProperties/itemProps/dataQual");
            if (datqua == null)
            { 
                Logger.Error ("Failed to select or create node", new object[0]);
                return;
            }

            // Logic and comp are always ensured and assigned, while cloud goes through
            // UpdateOptionalNode with the same encryption flag.
            SelectOrCreateSingleNode (datqua, "logic", data.EncryptionNeeded).InnerText = data.Logic;
            SelectOrCreateSingleNode(datqua, "comp", data.EncryptionNeeded).InnerText = data.Complete;
            UpdateOptionalNode(datqua, "cloud", data.Cloud, data.EncryptionNeeded);
        }

        public AccuracyData GetAttributeAccuracyData()
        {
            return ReadAccuracyData("attracc", "attraccr", "qattracc", "attraccv", "qattraccr");
        }

        public PositionAccuracyData GetPositionAccuracyData()
        {
            var horizontal = GetHorizontalAccuracyData();
            var vertical = GetVerticalAccuracyData();

            // Null only when both parts are absent; a missing side is filled with an empty
            // AccuracyData so callers can read both without null checks.
            if (horizontal == null && vertical == null)
                return null;

            var data = new PositionAccuracyData();

            data.HorizontalAccuracyData = horizontal ?? new AccuracyData ();
            data.VerticalAccuracyData = vertical ?? new AccuracyData ();
            // The combined flag is true if either side needs encryption, e.g. horizontal true and
            // vertical false gives true.
            data.EncryptionNeeded = data.HorizontalAccuracyData.EncryptionNeeded ||
                data.VerticalAccuracyData.EncryptionNeeded
                ;
            return data;
        }

        public AccuracyData GetHorizontalAccuracyData()
        {
            return ReadAccuracyData("horizpa", "horizpar", "qhorizpa", "horizpav", "qhorizpar");
        }

        public AccuracyData GetVerticalAccuracyData()
        {
            return ReadAccuracyData ("vertacc", "vertaccr", "qvertpa", "vertaccv", "qvertpar");
        }

        public void SetAttributeAccuracyData(AccuracyData data)
        {
            WriteAccuracyData (data, "attracc", "attraccr", "qattracc", "attraccv", "qattraccr");
        }

        public void SetPositionAccuracyData (PositionAccuracyData data)
        {
            if (data == null)
                throw new ArgumentNullException ("data");

            // Both parts must be non-null. The parent's flag is copied onto them, changing the
            // caller's objects, before horizontal and then vertical are written.
            var horizontal = data.HorizontalAccuracyData;
            horizontal.EncryptionNeeded = data.EncryptionNeeded;
            var vertical = data.VerticalAccuracyData;
            vertical.EncryptionNeeded = data.EncryptionNeeded;

            SetHorizontalAccuracyData(horizontal);
            SetVerticalAccuracyData(vertical);
        }

        public void SetHorizontalAccuracyData(AccuracyData data)
        {
            WriteAccuracyData(data, "horizpa", "horizpar", "qhorizpa", "horizpav", "qhorizpar");
        }

        public void SetVerticalAccuracyData(AccuracyData data)
        {
            WriteAccuracyData(data, "vertacc", "vertaccr", "qvertpa", "vertaccv", "qvertpar");
        }
    } 
}
