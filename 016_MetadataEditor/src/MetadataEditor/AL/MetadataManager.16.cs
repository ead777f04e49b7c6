/*
 * Reads and writes the data-quality parts of an XML metadata document. ReadAccuracyData selects
 * every node under dqinfo/basePath and gathers a report-level accuracy value plus a list of
 * value/explanation pairs into an AccuracyData. WriteAccuracyData removes existing nodes of the
 * target name and rebuilds a single node from that object. The element names are passed in as
 * parameters, so the same pair can handle differently named accuracy sections. ReadPlanarData
 * turns each quanattrback node that has children into one PlanarData entry, choosing how to parse
 * each child by its element name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Globalization;
using MetadataEditor.AL.Data;
using MetadataEditor.AL;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        private AccuracyData ReadAccuracyData(string basePath, string accuracyValueName, string accuracyElementName, string attributeAccuracyValueName, string accuracyExplanationName)
        {
            XmlNodeList nodes = SelectNodes(String.Format(CultureInfo.InvariantCulture, "dqinfo/{0}", basePath));
            if (nodes == null || nodes.Count == 0) return null;

            AccuracyData data = new AccuracyData();
            foreach (XmlNode node in nodes)
            {
                // The flag is overwritten for each matched node, so the result from the last node
                // decides EncryptionNeeded.
                data.EncryptionNeeded = DecryptNode(node);
                foreach (XmlNode child in node.ChildNodes)
                {
                    // Children whose names match neither parameter are ignored; every matching
                    // element adds one pair, even when both inner elements are absent.
                    if (child.Name == accuracyElementName)
                    {
                        var qattracc = new AccuracyData.Attribute();
                        var attracce = child.SelectSingleNode(accuracyExplanationName);
                        var attraccv = child.SelectSingleNode(attributeAccuracyValueName);
                        if (attraccv != null) qattracc.Attraccv = attraccv.InnerText;
                        if (attracce != null) qattracc.Attracce = attracce.InnerText;
                        data.Qattracc.Add( qattracc );
                    }
                    else if (child.Name == accuracyValueName)
                    {
                        // If several value elements appear across the matched nodes, the last one
                        // read is kept.
                        data.Attraccr = child.InnerText;
                    }
                } 
            }

            return data;
        }

        private void WriteAccuracyData(AccuracyData data, string accuracyPath, string accuracyValueName, string attributeAccuracyElementName, string attributeAccuracyValueName, string accuracyExplanationName )
        {
            if (data == null) throw new ArgumentNullException("data");

            // For example, "report/qattracc" gives parent "dqinfo/report" and node name
            // "qattracc"; a path with no slash puts the node directly under dqinfo.
            int i = accuracyPath.LastIndexOf('/');
            string baseXPath = null, nodeName = null;
            if (i >= 0)
            {
                baseXPath = String.Format(CultureInfo.InvariantCulture, "dqinfo/{0}", accuracyPath.Substring(0, i));
                nodeName = accuracyPath.Substring(i + 1);
            }
            else
            {
                baseXPath = "dqinfo";
                nodeName = accuracyPath;
            }

            XmlNode screenInfoNode = SelectOrCreateSingleNode(baseXPath);

            if (screenInfoNode == null)
            {
                Logger.Error("SelectOrCreateSingleNode Fail");
                return;
            }

            // Clearing the old nodes first stops repeated saves from adding duplicates; because
            // only one node is then built, data read from several nodes is written back as one.
            RemoveAllNode(screenInfoNode, nodeName);
            {
                XmlNode nameNode = CreateNode(screenInfoNode, nodeName);
                SetEncryptionAttribute(nameNode, data.EncryptionNeeded);
                // The value element is always created, even when Attraccr is null.
                CreateNode(nameNode, accuracyValueName).InnerText = data.Attraccr;

                foreach (var attravc in data.Qattracc)
                {
                    // Each pair becomes its own element holding both a value child and an
                    // explanation child.
                    XmlNode checkChildNode = CreateNode(nameNode, attributeAccuracyElementName);
                    CreateNode(checkChildNode, attributeAccuracyValueName).InnerText = attravc.Attraccv;
                    CreateNode(checkChildNode, accuracyExplanationName).InnerText = attravc.Attracce;
                }
            }
        }

 

        private PlanarData ReadPlanarData()
        {
            XmlNodeList nodes = SelectNodes("metadata/dqinfo/report/quanattrback");
            if (nodes == null || nodes.Count == 0) return null;

            PlanarData data = new PlanarData();
            foreach (XmlNode node in nodes)
            {
                // Unlike the accuracy reader, the flag is OR-ed, so one node needing decryption
                // marks the whole result.
                data.EncryptionNeeded = data.EncryptionNeeded || DecryptNode(node);
                var entry = new PlanarData.Entry();
                // A node with no children contributes no entry at all.
                if (node.ChildNodes.Count > 0)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        // Unknown child names are skipped; the encoding cases share EncodingData
                        // and EncodingType, so if more than one is present the last child read
                        // overwrites the earlier ones.
                        switch (child.Name)
                        {
                            case "horizpar":
                                entry.Planci = ReadPlanarCoordinateInformation(child);
                                break;
                            case "horizpai":
                                {
                                    PlanarCoordinateEncodingType encodingType;
                                    entry.EncodingData = ParseProjection(child, out encodingType);
                                    entry.EncodingType = encodingType;
                                }
                                break;
                            case "geodetic":
                                {
                                    PlanarCoordinateEncodingType encodingType;
                                    entry.EncodingData = ParseGridSystem(child, out encodingType);
                                    entry.EncodingType = encodingType;
                                }
                                break;
                            case "localp":
                                entry.EncodingType = PlanarCoordinateEncodingType.LocalPlanar;
                                entry.EncodingData = ReadLocalPlanar(child);
                                break;
                        }
                    }

                    data.CoordinateInfos.Add(entry);
                }
            }

            return data;
        }
    }
}
