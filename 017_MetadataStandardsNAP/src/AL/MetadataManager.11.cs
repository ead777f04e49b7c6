/*
 * Maps NAP metadata XML to model objects and back, for numeric values, a code list entry and data
 * quality with its lineage and process steps. Each reader takes an XmlNode and fills a new object:
 * the numeric readers take their text from a wrapped child or from the node itself, and the
 * structured readers dispatch on each child's local name. Each writer rejects null arguments,
 * creates the XML nodes, then hands each member to its own writer. Data quality reads through
 * ReadScope, ReadQualityElement and ReadLineage, and lineage reads through ReadProcessStep and
 * ParseSource; the writers follow the same nesting.
 */
using System;
using System.Xml;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;

namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// A null node yields an empty NapDecimal. Text that decimal.TryParse rejects under the
        /// current culture leaves Value as the constructor set it, so bad input never throws:
        /// "12.5" sets 12.5 where '.' is the decimal separator, while "abc" changes nothing.
        /// </summary>
        private NapDecimal ReadDecimal(XmlNode node)
        {
            NapDecimal nap = new NapDecimal();
            if (node == null)
                return nap;
            string text = string.Empty;
            // A node with children holds its value in a charString child, while a leaf node holds
            // the value as its own text.
            if (node.ChildNodes.Count > 0)
            {
                XmlNode cnode = SelectSingleNode(node, XMLMD.charString);
                if (cnode != null)
                    text = cnode.InnerText;
            }
            else
                text = node.InnerText;
            decimal value;
            if (decimal.TryParse(text, out value))
                nap.Value = value;
            return nap;
        }

        /// <summary>
        /// Both arguments are required. The text of x goes into the charString child under the
        /// decimal node, which is found or created with the XForms code space.
        /// </summary>
        private void WriteDecimal(XmlNode e, NapDecimal x)
        {
            if (e == null)
                throw new ArgumentNullException("e");
            if (x == null)
                throw new ArgumentNullException("x");
            SelectOrCreateSingleNode(e, XMLMD.decimal_nodeID, XMLMD.charString, XMLMD.CodeSpace.URI_XForms).InnerText = x.ToString();
        }

        /// <summary>
        /// Works like ReadDecimal but reads the integer child and uses int.TryParse, so text such
        /// as "3.0", or a number beyond Int32 range, leaves Value unset.
        /// </summary>
        private NapInteger ReadInteger(XmlNode node)
        {
            NapInteger nap = new NapInteger();
            if (node == null)
                return nap;
            string text = string.Empty;
            if (node.ChildNodes.Count > 0)
            {
                XmlNode cnode = SelectSingleNode(node, XMLMD.integer_nodeID);
                if (cnode != null)
                    text = cnode.InnerText;
            }
            else
                text = node.InnerText;
            int value;
            if (int.TryParse(text, out value))
                nap.Value = value;
            return nap;
        }

        /// <summary>
        /// Follows the same pattern as WriteDecimal, placing the integer child under the decimal
        /// node.
        /// </summary>
        private void WriteInteger(XmlNode e, NapInteger x)
        {
            if (e == null)
                throw new ArgumentNullException("e");
            if (x == null)
                throw new ArgumentNullException("x");
            SelectOrCreateSingleNode(e, XMLMD.decimal_nodeID, XMLMD.integer_nodeID, XMLMD.CodeSpace.URI_XForms).InnerText = x.ToString();
        }

        /// <summary>
        /// Text is parsed as a single-precision float, so "0.1" is stored as the nearest float
        /// rather than exactly.
        /// </summary>
        private NapReal ReadReal(XmlNode node)
        {
            NapReal nap = new NapReal();
            if (node == null)
                return nap;
            string text = string.Empty;
            if (node.ChildNodes.Count > 0)
            {
                XmlNode cnode = SelectSingleNode(node, XMLMD.real__nodeID);
                if (cnode != null)
                    text = cnode.InnerText;
            }
            else
                text = node.InnerText;
            float value;
            if (float.TryParse(text, out value))
                nap.Value = value;
            return nap;
        }

        private void WriteReal(XmlNode e, NapReal x)
        {
            if (e == null)
                throw new ArgumentNullException("e");
            if (x == null)
                throw new ArgumentNullException("x");
            SelectOrCreateSingleNode(e, XMLMD.decimal_nodeID, XMLMD.real__nodeID, XMLMD.CodeSpace.URI_XForms).InnerText = x.ToString();
        }

        /// <summary>
        /// Unlike the numeric readers, a null node throws here. When the node has children, the
        /// code comes from its codeList attribute. Parsing ignores case, but empty or unmatched
        /// text makes Enum.Parse throw ArgumentException.
        /// </summary>
        private General.DCPList ReadDcpList(XmlNode e)
        {
            if (e == null)
                throw new ArgumentNullException("e");
            var result = new General.DCPList();
            string value = String.Empty;
            if (e.ChildNodes.Count > 0)
            {
                XmlNode cnode = SelectSingleNode(e, "@codeList");
                if (cnode != null)
                    value = cnode.InnerText;
            }
            else
                value = e.InnerText;

            result.Code = (General.DCPList.Codes)Enum.Parse(typeof(General.DCPList.Codes), value, true);
            return result;
        }

        /// <summary>
        /// Writes the enum member name into the codeList attribute, so ReadDcpList can parse the
        /// same text back.
        /// </summary>
        private void WriteDcpList(XmlNode e, General.DCPList x)
        {
            if (e == null)
                throw new ArgumentNullException("e");
            if (x == null)
                throw new ArgumentNullException("x");

            SelectOrCreateSingleNode(e, XMLMD.CharacterString_nodeID, "@codeList", XMLMD.CodeSpace.URI_CT_Codelist).InnerText = x.Code.ToString();
        }

        /// <summary>
        /// Returns null for a null node and otherwise always returns a new object, even if no child
        /// matches.
        /// </summary>
        private DQ_DataQuality ReadDataQuality(XmlNode e)
        {
            if (e == null)
                return null;

            // Steps into the child only when it is the sole child and is named DQ_DataQuality.
            // Otherwise e itself is read as the DQ_DataQuality element, so both the wrapped and
            // the bare forms load.
            if (e.ChildNodes.Count == 1)
            {
                if (e.ChildNodes[0].LocalName == "DQ_DataQuality")
                    e = e.ChildNodes[0];
            }

            DQ_DataQuality result = new DQ_DataQuality();
            // Unknown names are skipped. A repeated scope or lineage keeps only the last one,
            // while every report is appended.
            foreach (XmlNode gnode in e.ChildNodes)
            {
                switch (gnode.LocalName)
                {
                    case "scope":
                        result.Scope = ReadScope(gnode);
                        break;

                    case "report":
                        result.Report.Add(ReadQualityElement(gnode));
                        break;

                    case "lineage":
                        result.Lineage = ReadLineage(gnode);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the scope, then each report, then the lineage, each under a new GMD child. The
        /// auto flag only reaches CreateNode. WriteLineage throws when x.Lineage is null, so an
        /// object without a lineage cannot be written.
        /// </summary>
        private void WriteDataQuality(DQ_DataQuality x, XmlNode e, bool auto)
        {
            if (e == null)
                throw new ArgumentNullException("e");
            if (x == null)
                throw new ArgumentNullException("x");

            var datanode = CreateNode(e, XMLMD.gmd_DQ_DataQuality_nodeID, XMLMD.DQ_DataQuality_nodeID, 
                XMLMD.CodeSpace.GMD, auto);
            WriteScope(x.Scope, CreateGMDNode(datanode, XMLMD.scope_nodeID));
            foreach (var elem in x.Report)
            {
                WriteQualityElement(elem, CreateGMDNode(datanode, XMLMD.report_nodeID));
            }

            WriteLineage(x.Lineage, CreateGMDNode(datanode, XMLMD.lineage_nodeID));
        }

        /// <summary>
        /// Unwraps a sole LI_Lineage child in the same way as ReadDataQuality. The last statement
        /// wins, and every processStep and source is appended in document order.
        /// </summary>
        private LI_Lineage ReadLineage(XmlNode e)
        {
            if (e == null)
                return null;

            if (e.ChildNodes.Count == 1)
            {
                if (e.ChildNodes[0].LocalName == "LI_Lineage")
                    e = e.ChildNodes[0];
            }

            LI_Lineage result = new LI_Lineage();
            foreach (XmlNode gnode in e.ChildNodes)
            {
                switch (gnode.LocalName)
                {
                    case "statement":
                        result.Statement = ReadString(gnode);
                        break;

                    case "processStep":
                        result.ProcessStep.Add(ReadProcessStep(gnode));
                        break;

                    case "source":
                        result.Source.Add(ParseSource(gnode));
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the statement first, then the process steps, then the sources, each under its own
        /// new GMD child. The list order decides the XML order.
        /// </summary>
        private void WriteLineage(LI_Lineage x, XmlNode e)
        {
            if (e == null)
                throw new ArgumentNullException("e");
            if (x == null)
                throw new ArgumentNullException("x");

            var Datanode = CreateNode(e, XMLMD.gmd_DQ_DataQuality_nodeID, XMLMD.LI_Lineage_nodeID, XMLMD.CodeSpace.GMD);
            WriteString(CreateGMDNode(Datanode, XMLMD.statement_nodeID), x.Statement);
            foreach (var pElem in x.ProcessStep)
            {
                WriteProcessStep(pElem, CreateGMDNode(Datanode, XMLMD.processStep_nodeID));
            }

            foreach (var sElem in x.Source)
            {
                WriteSource(sElem, CreateGMDNode(Datanode, XMLMD.source_nodeID));
            }
        }

        /// <summary>
        /// Returns null for a null node and unwraps a sole LI_ProcessStep child. The text and
        /// dateTime members keep the last value found, while processors and sources accumulate.
        /// </summary>
        private LI_ProcessStep ReadProcessStep(XmlNode e)
        {
            if (e == null)
                return null;

            if (e.ChildNodes.Count == 1)
            {
                if (e.ChildNodes[0].LocalName == "LI_ProcessStep")
                    e = e.ChildNodes[0];
            }

            LI_ProcessStep result = new LI_ProcessStep();
            foreach (XmlNode cnode in e.ChildNodes)
            {
                switch (cnode.LocalName)
                {
                    case "description":
                        result.Description = ReadString(cnode);
                        break;

                    case "rationale":
                        result.Rationale = ReadString(cnode);
                        break;

                    case "dateTime":
                        result.DateTime = ReadDateTime(cnode);
                        break;

                    // Only the responsible party child is parsed. A processor element without one
                    // adds nothing, so Processor can end up shorter than the number of processor
                    // elements.
                    case "processor":
                        XmlNode node = SelectSingleNode(cnode, XMLMD.CI_ResponsibleParty_nodeID);
                        if (node != null)
                            result.Processor.Add(ParseResponsibleParty(node));
                        break;

                    case "source":
                        result.Source.Add(ParseSource(cnode));
                        break;
                }
            }
            return result;
        }
    }
}
