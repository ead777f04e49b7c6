/*
 * Reads and writes parts of ISO-style metadata XML: vertical extents, whole extents, reference
 * systems with their identifiers, and browse graphics. Each read method walks a node's children,
 * matches them by LocalName into a new object, and skips any element it doesn't know. When a child
 * name repeats, the last one read wins. Each write method builds the matching elements with
 * CreateGMDNode or CreateNode and hands nested values to helpers such as WriteReal, WriteCitation
 * and WriteString. ReadExtent calls ReadVerticalExtent alongside the geographic and temporal
 * parsers, and WriteExtent mirrors that, writing one wrapper element per list entry.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using System.Xml;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using ESRI.ArcGIS.Geodatabase;

namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        #region EX_VerticalExtent

        /// <summary>
        /// Expects the wrapper element, such as verticalElement, and looks for its
        /// EX_VerticalExtent child. It returns null when that child is absent, and ReadExtent
        /// relies on this to leave the vertical list unchanged.
        /// </summary>
        private EX_VerticalExtent ReadVerticalExtent(XmlNode parentNode)
        {
            if (parentNode == null)
                throw new ArgumentNullException("parentNode");

            XmlNode elementNode = SelectSingleNode(parentNode, "EX_VerticalExtent");

            if (elementNode == null)
                return null;

            EX_VerticalExtent result = new EX_VerticalExtent();

            foreach (XmlNode node in elementNode.ChildNodes)
            {
                switch (node.LocalName)
                {
                    case "minimumValue":
                        result.MinimumValue = this.ReadReal(node);
                        break;
                    case "maximumValue":
                        result.MaximumValue = this.ReadReal(node);
                        break;
                    case "verticalCRS":
                        // InnerText joins the text of every descendant, so only the text of
                        // verticalCRS is kept and any nested element structure is flattened away.
                        result.VerticalCrs.InnerText = node.InnerText;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Always writes minimumValue, maximumValue and verticalCRS in that fixed order, whatever
        /// their values. The reader matches by name, so it doesn't depend on this order.
        /// </summary>
        private void WriteVerticalExtent(XmlNode parentNode, EX_VerticalExtent value)
        {
            if (parentNode == null)
                throw new ArgumentNullException("parentNode");

            if (value == null)
                throw new ArgumentNullException("value");

            XmlNode elementNode = CreateGMDNode(parentNode, "EX_VerticalExtent");

            // minimumValue
            WriteReal(CreateGMDNode(elementNode, "minimumValue"), value.MinimumValue);
            // maximumValue
            WriteReal(CreateGMDNode(elementNode, "maximumValue"), value.MaximumValue);
            // verticalCRS
            CreateGMDNode(elementNode, "verticalCRS").InnerText = value.VerticalCrs.InnerText;
        }

        #endregion

        #region EX_Extent

        /// <summary>
        /// Unlike ReadVerticalExtent, parentNode here is the EX_Extent element itself, because its
        /// children are read directly. Sub-parsers that return null are dropped, so a
        /// verticalElement with no EX_VerticalExtent inside adds nothing to VerticalElement.
        /// </summary>
        private EX_Extent ReadExtent(XmlNode parentNode)
        {
            if (parentNode == null)
                throw new ArgumentNullException("parentNode");

            EX_Extent value = new EX_Extent();

            foreach (XmlNode node in parentNode.ChildNodes)
            {
                switch (node.LocalName)
                {
                    case "description":
                        value.Description = this.ReadString(node);
                        break;
                    case "geographicElement":
                        EX_GeographicExtent extent = this.ParseGeographicExtent(node);
                        if (extent != null)
                            value.GeographicElement.Add(extent);
                        break;
                    case "temporalElement":
                        EX_TemporalExtent extentTemp = this.ParseTemporalExtentChoice(node);
                        if (extentTemp != null)
                            value.TemporalElement.Add(extentTemp);
                        break;
                    case "verticalElement":
                        EX_VerticalExtent extentVert = this.ReadVerticalExtent(node);
                        if (extentVert != null)
                            value.VerticalElement.Add(extentVert);
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// Writes description, then the geographic, temporal and vertical lists in that order. Each
        /// list item gets its own wrapper, so two geographic extents produce two sibling
        /// geographicElement nodes, which ReadExtent reads back into two list entries.
        /// </summary>
        private void WriteExtent(XmlNode parentNode, EX_Extent value)
        {
            if (parentNode == null)
                throw new ArgumentNullException("parentNode");

            if (value == null)
                throw new ArgumentNullException("value");

            XmlNode elementNode = CreateGMDNode(parentNode, "EX_Extent");

            // description
            WriteStringNode(elementNode, GMD, "description", XmlType.none, value.Description, false);

            // geographicElement
            foreach (EX_GeographicExtent ext in value.GeographicElement)
                WriteGeographicExtent(CreateGMDNode(elementNode, "geographicElement"), ext);

            // temporalElement
            foreach (EX_TemporalExtent extent in value.TemporalElement)
                WriteTemporalExtentChoice(CreateGMDNode(elementNode, "temporalElement"), extent);

            // verticalElement
            foreach (EX_VerticalExtent extent in value.VerticalElement)
                WriteVerticalExtent(CreateGMDNode(elementNode, "verticalElement"), extent);
        }

        /// <summary>
        /// value must not be null, since value.Value is read straight away. A null or empty Value
        /// removes every existing node with this name instead of writing an empty element.
        /// Otherwise SelectOrCreateSingleNode supplies the node, and append is passed through to
        /// it.
        /// </summary>
        private void WriteStringNode(XmlNode parentNode, string namespaceName, string name, string type,
                                     NapString value, bool append)
        {
            if (string.IsNullOrEmpty(value.Value))
            {
                RemoveAllNode(parentNode, name);
                return;
            }

            XmlNode elementNode = SelectOrCreateSingleNode(parentNode, namespaceName, name, type, append);
            this.WriteString(elementNode, value);
        }

        #endregion

        #region MD_ReferenceSystem

        private MD_ReferenceSystem ReadReferenceSystem(XmlNode parentNode)
        {
            if (parentNode == null)
                return null;

            // Steps into a lone referenceSystemInfo child. This lets callers pass either that
            // element or a parent whose only child is it. Any other shape is searched as given.
            if (parentNode.ChildNodes.Count == 1){
                if (parentNode.ChildNodes[0].LocalName == "referenceSystemInfo")
                    parentNode = parentNode.ChildNodes[0];
            }

            MD_ReferenceSystem result = new MD_ReferenceSystem();

            XmlNode referenceSystem = SelectSingleNode(parentNode, "MD_ReferenceSystem");
            // When no MD_ReferenceSystem is found, ReadIdentifier2 receives null and returns null.
            // The result is still a non-null MD_ReferenceSystem, only with a null identifier.
            result.ReferenceSystemIdentifier = ReadIdentifier2(referenceSystem); ;

            return result;
        }
        private void WriteReferenceSystem(MD_ReferenceSystem value, XmlNode parentNode,
                                            bool append)
        {
            if (parentNode == null)
                throw new ArgumentNullException("parentNode");

            if (value == null)
                throw new ArgumentNullException("value");

            // Builds the referenceSystemInfo, MD_ReferenceSystem and referenceSystemIdentifier
            // nesting, which is the same chain that ReadReferenceSystem and ReadIdentifier2 unwrap
            // when reading.
            XmlNode elementNode = CreateNode(parentNode, GMD, "referenceSystemInfo", XmlType.none, append);
            XmlNode referenceSystem = CreateGMDNode(elementNode, "MD_ReferenceSystem");

            this.WriteIdentifier(value.ReferenceSystemIdentifier, referenceSystem);
        }

        private RS_Identifier ReadIdentifier2(XmlNode parentNode)
        {
            if (parentNode == null)
                return null;

            // Uses the same single-child unwrapping as ReadReferenceSystem, here for a lone
            // referenceSystemIdentifier wrapper, so both the wrapper and its content are accepted.
            if (parentNode.ChildNodes.Count == 1)
            {
                if (parentNode.ChildNodes[0].LocalName == "referenceSystemIdentifier")
                    parentNode = parentNode.ChildNodes[0];
            }

            RS_Identifier result = new RS_Identifier();

            foreach (XmlNode node in parentNode.ChildNodes)
            {
                switch (node.LocalName)
                {
                    case "code":
                        result.Code = this.ReadString(node);
                        break;
                    case "codeSpace":
                        result.CodeSpace = this.ReadString(node);
                        break;
                    case "version":
                    result.Version = this.ReadString(node);
                        break;
                    case "authority":
                        // Authority is set only when the node holds a CI_Citation child. Otherwise
                        // it keeps whatever value a new RS_Identifier starts with.
                        XmlNode authority = SelectSingleNode(node, "CI_Citation");
                        if (authority != null)
                            result.Authority = this.ParseCitation(authority);
                        break;
                }
            }

            return result;
        }

        private void WriteIdentifier(RS_Identifier value, XmlNode parentNode)
        {
            if (parentNode == null)
                throw new ArgumentNullException("parentNode");

            if (value == null)
                throw new ArgumentNullException("value");

            // Creates authority, code, codeSpace and version unconditionally, in that order, and
            // passes each value to its writer without a null check here.
            XmlNode elementNode = CreateNode(parentNode, GMD, "referenceSystemIdentifier", XmlType.none);

            this.WriteCitation(CreateNode(elementNode, GMD, "authority", XmlType.none), value.Authority, false);
            this.WriteString(CreateNode(elementNode, GMD, "code", XmlType.none), value.Code);
            this.WriteString(CreateNode(elementNode, GMD, "codeSpace", XmlType.none), value.CodeSpace);
            this.WriteString(CreateNode(elementNode, GMD, "version", XmlType.none), value.Version);
        }

        #endregion

        #region MD_BrowseGraphic

        /// <summary>
        /// parentNode is the MD_BrowseGraphic element itself, not a wrapper, because its children
        /// are read directly. Unlike the reference-system readers, this method throws rather than
        /// returning null when the node is null.
        /// </summary>
        private MD_BrowseGraphic ReadBrowseGraphic(XmlNode parentNode)
        {
            if (parentNode == null)
                throw new ArgumentNullException("parentNode");

            MD_BrowseGraphic value = new MD_BrowseGraphic();
            foreach (XmlNode node in parentNode.ChildNodes)
            {
                switch (node.LocalName)
                {
                    case "fileName":
                        value.FileName = this.ReadString(node);
                        break;
                    case "fileDescription":
                        value.FileDescription = this.ReadString(node);
                        break;
                    case "fileType":
                        value.FileType = this.ReadString(node);
                        break;
                }
            }
            return value;
        }

        #endregion
    }
}
