/*
 * Maps data-quality results, data-quality scope and several code-list values between model objects
 * and XML nodes, as part of a larger metadata manager class. The DQ readers take a node, step into
 * a lone wrapper child if there is one, and switch on each child's local name to fill a new
 * object. The writers add child elements under a given parent in a fixed order and hand nested
 * values to other Read/Write helpers. The four code-list readers share one pattern: take a text,
 * parse it case-insensitively into the type's Codes enum, and the matching writer stores the enum
 * name back as text.
 */
using System;
using System.Xml;

namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
    {
        #region DQ_ConformanceResult

        /// <summary>
        /// Writes the DQ_ConformanceResult children of DQ_Conformance.
        /// </summary>
        private void WriteConformanceResult(DQ_ConformanceResult e, XmlNode x)
        {
            if (x == null) { throw new ArgumentNullException(nameof(x)); }
            if (e == null) { throw new ArgumentNullException(nameof(e)); }

            // The result element goes under x, and its specification, explanation and pass
            // children are written in that order, each through its own type-specific writer.
            XmlNode xChildRoot = CreateNode(x, USEGNAMESPACEPREFIX, "result", GNAMESPACEDATA);
            WriteCitation(CreateGMDNode(xChildRoot, "specification"), e.Specification, false);
            WriteString(CreateGMDNode(xChildRoot, "explanation"), e.Explanation);
            WriteBoolean(CreateGMDNode(xChildRoot, "pass"), e.Pass);
        }

        #endregion

        #region DQ_QuantitativeResult

        /// <summary>
        /// Reads the DQ_QuantitativeResult.
        /// </summary>
        private DQ_QuantitativeResult ReadQuantitativeResult(XmlNode e)
        {
            // A null node yields null rather than an exception, unlike the code-list readers
            // further down, which throw.
            if (e == null) { return null; }
            // When the node holds exactly one MD_QuantitativeResult child, the loop reads that
            // child's elements, so callers may pass either the parent that WriteQuantitativeResult
            // wrote into or the result element itself.
            if (e.ChildNodes.Count == 1 && e.ChildNodes[0].LocalName == "MD_QuantitativeResult") { e = e.ChildNodes[0]; }

            var x = new DQ_QuantitativeResult();
            // Children with unrecognised local names are skipped. A repeated scalar child
            // overwrites the earlier value, while repeated list children accumulate.
            foreach (XmlNode xChild in e.ChildNodes)
            {
                string sChildName = xChild.LocalName;
                XmlNode xValue;
                switch (sChildName)
                {
                    // The text of the Record element under value is stored in ValueType. If there
                    // is no Record, ValueType keeps whatever the new object holds.
                    case "value":
                        xValue = base.SelectSingleNode(xChild, "Record");
                        if (xValue == null) { break; }
                        x.ValueType = xValue.InnerText;
                        break;

                    case "valueUnit":
                        xValue = base.SelectSingleNode(xChild, "UomLength");
                        if (xValue == null) { break; }
                        x.ValueUnit = xValue.InnerText;
                        break;

                    case "errorStatistic":
                        x.ErrorStatistic = ReadString(xChild);
                        break;

                    // The switch compares the local name as a literal string, so this case matches
                    // only a child whose local name is this full text, slash included. Each match
                    // appends one entry to Value, in document order.
                    case "valueUnit/primaryGeometricElement":
                        if ((xValue = base.SelectSingleNode(xChild, "CharacterString")) != null) { x.Value.Add(xValue.InnerText); }
                        break;
                }
            }
            return x;
        }

        /// <summary>
        /// Writes the DQ_QuantitativeResult children of DQ_Conformance.
        /// </summary>
        private void WriteQuantitativeResult(DQ_QuantitativeResult e, XmlNode x)
        {
            if (x == null) { throw new ArgumentNullException(nameof(x)); }
            if (e == null) { throw new ArgumentNullException(nameof(e)); }

            // Unlike WriteScope, the wrapper here is created with CreateNode and the
            // namespace-prefix setting, which is the element name the reader unwraps.
            XmlNode xChildRoot = CreateNode(x, USEGNAMESPACEPREFIX, "MD_QuantitativeResult", GNAMESPACEDATA);
            XmlNode xChild = CreateGMDNode(xChildRoot, "value");
            // ValueType and ValueUnit are assigned straight to InnerText of the Record and
            // UomLength elements, mirroring what the reader pulls back out of those same elements.
            CreateGMDNode(xChild, "Record").InnerText = e.ValueType;
            xChild = CreateGMDNode(xChildRoot, "valueUnit");
            CreateGMDNode(xChild, "UomLength").InnerText = e.ValueUnit;
            WriteString(CreateGMDNode(xChildRoot, "errorStatistic"), e.ErrorStatistic);
            // One element per string in Value, in list order, so reading it back rebuilds the list
            // in the same sequence. An empty list writes no such elements.
            foreach (string sPrimaryGeometricElement in e.Value)
            {
                xChild = CreateGMDNode(xChildRoot, "valueUnit/primaryGeometricElement");
                CreateGMDNode(xChild, "CharacterString").InnerText = sPrimaryGeometricElement;
            }
        }

        #endregion

        #region DQ_Scope

        /// <summary>
        /// Reads the DQ_Scope.
        /// </summary>
        private DQ_Scope ReadScope(XmlNode e)
        {
            if (e == null) { return null; }
            // Same unwrapping rule as the quantitative reader: a lone DQ_Scope child becomes the
            // node whose children are read.
            if (e.ChildNodes.Count == 1 && e.ChildNodes[0].LocalName == "DQ_Scope") { e = e.ChildNodes[0]; }

            var x = new DQ_Scope();
            foreach (XmlNode xChild in e.ChildNodes)
            {
                string sChildName = xChild.LocalName;
                XmlNode xValue;
                switch (sChildName)
                {
                    case "level":
                        x.Level = ParseScopeCode(xChild);
                        break;

                    case "extent":
                        // Extent is read only when an EX_Extent element is found under extent;
                        // otherwise it keeps the default of the new DQ_Scope.
                        if ((xValue = base.SelectSingleNode(xChild, "EX_Extent")) != null) { x.Extent = ReadExtent(xValue); }
                        break;

                    case "levelDescription":
                        // Every levelDescription child adds one parsed description, so several are
                        // kept in document order.
                        x.LevelDescription.Add(ParseScopeDescription(xChild));
                        break;
                }
            }
            return x;
        }

        /// <summary>
        /// Writes the DQ_Scope children of DQ_DomainConsistency.
        /// </summary>
        private void WriteScope(DQ_Scope e, XmlNode x)
        {
            if (x == null) { throw new ArgumentNullException(nameof(x)); }
            if (e == null) { throw new ArgumentNullException(nameof(e)); }

            // The children written below (level, extent, then one levelDescription per list item)
            // match the cases ReadScope handles.
            XmlNode xChildRoot = CreateGMDNode(x, "DQ_Scope");
            WriteScopeCode(CreateGMDNode(xChildRoot, "level"), e.Level);
            WriteExtent(CreateGMDNode(xChildRoot, "extent"), e.Extent);
            foreach (MD_ScopeDescription oMD_ScopeDescription in e.LevelDescription) { WriteScopeDescription(CreateGMDNode(xChildRoot, "levelDescription"), oMD_ScopeDescription); }
        }

        #endregion

        #region SV_ParameterDirection

        /// <summary>
        /// Read the SV_ParameterDirection from the specified parent xml node.
        /// </summary>
        /// <param name="e">Instance xml element that contains a SV_ParameterDirection</param>
        /// <returns>SV_ParameterDirection instance</returns>
        private General.SV_ParameterDirection ReadParameterDirection(XmlNode e)
        {
            // Unlike the DQ readers, a null node here is an argument error rather than a null
            // result.
            if (e == null) { throw new ArgumentNullException(nameof(e)); }

            var x = new General.SV_ParameterDirection();
            string sNodeValue = string.Empty;
            // A node with no child nodes supplies its own InnerText. Otherwise the text must come
            // from an SV_ParameterDirectionCode child found through the base lookup.
            if (e.ChildNodes.Count <= 0) { sNodeValue = e.InnerText; }
            else
            {
                XmlNode oCodeListNode = base.SelectSingleNode(e, "SV_ParameterDirectionCode");
                // If children exist but no code child is found, sNodeValue stays empty and the
                // Enum.Parse call below throws an ArgumentException.
                if (oCodeListNode != null) { sNodeValue = oCodeListNode.InnerText; }
            }

            // The true argument makes matching case-insensitive, so text matching a member name in
            // any letter case is accepted. Empty or unmatched text throws. A numeric string is
            // also accepted by Enum.Parse and cast directly.
            x.Code = (General.SV_ParameterDirection.Codes)Enum.Parse(typeof(General.SV_ParameterDirection.Codes), sNodeValue, true);
            return x;
        }

        /// <summary>
        /// Write the SV_ParameterDirection to the specified parent xml node.
        /// </summary>
        /// <param name="e">Parent xml element</param>
        private void WriteParameterDirection(XmlNode e, General.SV_ParameterDirection x)
        {
            if (e == null) { throw new ArgumentNullException(nameof(e)); }
            if (x is null) { throw new ArgumentNullException(nameof(x)); }

            // The code element is looked up or created under e and then given the code's text. The
            // prefix argument here differs from the one WriteProgressCode passes.
            XmlNode xNode = base.SelectOrCreateSingleNode(e, "gmd:nilReason", "SV_ParameterDirectionCode", GNAMESPACEDATA);
            // ToString writes the enum member name, which ReadParameterDirection's
            // case-insensitive parse maps back to the same value.
            xNode.InnerText = x.Code.ToString();
        }

        #endregion

        #region SV_CouplingType

        /// <summary>
        /// Read the SV_CouplingType from the specified parent xml node.
        /// </summary>
        /// <param name="e">Instance xml element that contains a SV_CouplingType</param>
        /// <returns>SV_CouplingType instance</returns>
        private General.SV_CouplingType ReadCouplingType(XmlNode e)
        {
            if (e == null) { throw new ArgumentNullException(nameof(e)); }

            var x = new General.SV_CouplingType();
            string sNodeValue = string.Empty;
            // Same text-selection rule as ReadParameterDirection, with SV_CouplingCode as the
            // child holding the code.
            if (e.ChildNodes.Count <= 0) { sNodeValue = e.InnerText; }
            else
            {
                XmlNode oCodeListNode = base.SelectSingleNode(e, "SV_CouplingCode");
                if (oCodeListNode != null) { sNodeValue = oCodeListNode.InnerText; }
            }

            // Parsed case-insensitively into SV_CouplingType.Codes. Empty or unmatched text throws
            // ArgumentException.
            x.Code = (General.SV_CouplingType.Codes)Enum.Parse(typeof(General.SV_CouplingType.Codes), sNodeValue, true);
            return x;
        }

        /// <summary>
        /// Write the SV_CouplingType to the specified parent xml node.
        /// </summary>
        /// <param name="e">Parent xml element</param>
        private void WriteCouplingType(XmlNode e, General.SV_CouplingType x)
        {
            if (e == null) { throw new ArgumentNullException(nameof(e)); }
            if (x is null) { throw new ArgumentNullException(nameof(x)); }

            // Written under the same element name the reader looks for, so the name stored from
            // Code round-trips through ReadCouplingType.
            XmlNode xNode = base.SelectOrCreateSingleNode(e, "gmd:nilReason", "SV_CouplingCode", GNAMESPACEDATA);
            xNode.InnerText = x.Code.ToString();
        }

        #endregion

        #region MD_ProgressCode

        /// <summary>
        /// Read the MD_ProgressCode from the specified parent xml node.
        /// </summary>
        /// <param name="e">Instance xml element that contains a MD_ProgressCode</param>
        /// <returns>MD_ProgressCode instance</returns>
        private General.MD_ProgressCode ReadProgressCode(XmlNode e)
        {
            if (e == null) { throw new ArgumentNullException(nameof(e)); }

            var x = new General.MD_ProgressCode();
            string sNodeValue = string.Empty;
            // Same pattern again: the node's own text when it has no children, otherwise the text
            // of an MD_ProgressCode child.
            if (e.ChildNodes.Count <= 0) { sNodeValue = e.InnerText; }
            else
            {
                XmlNode oCodeListNode = base.SelectSingleNode(e, "MD_ProgressCode");
                if (oCodeListNode != null) { sNodeValue = oCodeListNode.InnerText; }
            }

            // Parsing ignores case. Missing or unknown text throws ArgumentException, with no
            // fallback value.
            x.Code = (General.MD_ProgressCode.Codes)Enum.Parse(typeof(General.MD_ProgressCode.Codes), sNodeValue, true);
            return x;
        }

        /// <summary>
        /// Write the MD_ProgressCode to the specified parent xml node.
        /// </summary>
        /// <param name="e">Parent xml element</param>
        private void WriteProgressCode(XmlNode e, General.MD_ProgressCode x)
        {
            if (e == null) { throw new ArgumentNullException(nameof(e)); }
            if (x is null) { throw new ArgumentNullException(nameof(x)); }

            // Uses USEGNAMESPACEPREFIX for the prefix argument, like the other writers that build
            // nodes, and stores the enum member name as the text.
            XmlNode xNode = base.SelectOrCreateSingleNode(e, USEGNAMESPACEPREFIX, "MD_ProgressCode", GNAMESPACEDATA);
            xNode.InnerText = x.Code.ToString();
        }

        #endregion

        #region MD_CellGeometryCode

        /// <summary>
        /// Read the MD_CellGeometryCode from the specified parent xml node.
        /// </summary>
        /// <param name="e">Instance xml element that contains a MD_CellGeometryCode</param>
        /// <returns>MD_CellGeometryCode instance</returns>
        private General.MD_CellGeometryCode ReadCellGeometryCode(XmlNode e)
        {
            if (e == null) { throw new ArgumentNullException(nameof(e)); }

            var x = new General.MD_CellGeometryCode();
            string sNodeValue = string.Empty;
            // The node's own text when it has no children, otherwise the text of an
            // MD_CellGeometryCode child. If neither gives a value, the parse below fails on the
            // empty string.
            if (e.ChildNodes.Count <= 0) { sNodeValue = e.InnerText; }
            else
            {
                XmlNode oCodeListNode = base.SelectSingleNode(e, "MD_CellGeometryCode");
                if (oCodeListNode != null) { sNodeValue = oCodeListNode.InnerText; }
            }

            // Case-insensitive parse into MD_CellGeometryCode.Codes. Empty or unmatched text
            // throws.
            x.Code = (General.MD_CellGeometryCode.Codes)Enum.Parse(typeof(General.MD_CellGeometryCode.Codes), sNodeValue, true);
            return x;
        }

        /// <summary>
        /// Write the MD_CellGeometryCode to the specified parent xml node.
        /// </summary>
        /// <param name="e">Parent xml element</param>
        private void WriteCellGeometryCode(XmlNode e, General.MD_CellGeometryCode x)
        {
            if (e == null) { throw new ArgumentNullException(nameof(e)); }
            if (x is null) { throw new ArgumentNullException(nameof(x)); }

            // The code's member name is written into an MD_CellGeometryCode element under e, which
            // ReadCellGeometryCode finds and parses back.
            XmlNode xNode = base.SelectOrCreateSingleNode(e, USEGNAMESPACEPREFIX, "MD_CellGeometryCode", GNAMESPACEDATA);
            xNode.InnerText = x.Code.ToString();
        }

        #endregion
    }
}
