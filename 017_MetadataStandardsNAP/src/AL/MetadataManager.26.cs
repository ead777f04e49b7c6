/*
 * Maps metadata objects to and from GMD and GML XML nodes: one method writes a georeferenceable
 * grid description into GMD nodes, and a pair of methods reads and writes a point. The write
 * methods reject null arguments up front. They then build child nodes under the given parent
 * through CreateGMDNode or CreateGMLNode and hand each property to a type-specific writer.
 * ReadPoint walks child nodes by local name and fills a GM_Point from them.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using MetadataEditor.Common;
    using MetadataEditor.Common.AL;
    using MetadataEditor.Common.AL.Data;
    using System;
    using System.Windows.Forms;
    using System.Xml;
    using SoldeVik;

    public partial class MetadataManager : MetadataManagerBase
    {
        #region Private Methods

        /// <summary>
        /// Writes a georeferenceable description under xmlNode; createEmptyNode is passed to
        /// CreateGMDNode only for the outer element, while every inner element is created with the
        /// two-argument call.
        /// </summary>
        private void WriteGeoreferenceable(XmlNode xmlNode, MD_Georeferenceable georeferenceable, bool createEmptyNode)
        {
            if (xmlNode == null)
            {
                throw new System.ArgumentNullException("xmlNode");
            }

            if (georeferenceable == null)
            {
                throw new System.ArgumentNullException("georeferenceable");
            }

            XmlNode georeferenceableNode = this.CreateGMDNode(xmlNode, "gmd:MD_GeoreferenceableNode", createEmptyNode);

            this.WriteInteger(CreateGMDNode(georeferenceableNode, "gmd:numberOfDimensions"), georeferenceable.NumberOfDimensions);
            // Each axis dimension gets its own axisDimensionProperties element, so three
            // dimensions give three sibling elements, and an empty list writes none.
            foreach (MD_Dimension axisDimensionProperty in georeferenceable.AxisDimensionProperties)
            {
                this.WriteDimension(CreateGMDNode(georeferenceableNode, "gmd:axisDimensionProperties"), axisDimensionProperty);
            }

            this.WriteCellGeometryCode(CreateGMDNode(georeferenceableNode, "gmd:cellGeometry"), georeferenceable.CellGeometry);
            this.WriteBoolean(CreateGMDNode(georeferenceableNode, "gmd:transformationParameterAvailability"), georeferenceable.TransformationParameterAvailability);
            this.WriteBoolean(CreateGMDNode(georeferenceableNode, "gmd:controlPointAvailability"), georeferenceable.ControlPointAvailability);
            this.WriteBoolean(CreateGMDNode(georeferenceableNode, "gmd:orientationParameterAvailability"), georeferenceable.OrientationParameterAvailability);
            this.WriteString(CreateGMDNode(georeferenceableNode, "gmd:orientationParameterDescription"), georeferenceable.OrientationParameterDescription);
            base.CreateNode(CreateGMDNode(georeferenceableNode, "gmd:georeferencedParameters"), "prefix", "localName", "namespaceURI").InnerText = georeferenceable.GeoreferencedParameters.InnderText;

            // Each citation is written into its own parameterCitation element, with false passed
            // to WriteCitation for every one.
            foreach (CI_Citation x in georeferenceable.ParameterCitation)
            {
                this.WriteCitation(
                    CreateGMDNode(georeferenceableNode, "gmd:parameterCitation"), x, false);
            }
        }

        /// <summary>
        /// Builds a point from the children of xmlNode, matching on local name so that any
        /// namespace prefix is accepted.
        /// </summary>
        private GM_Point ReadPoint(XmlNode xmlNode)
        {
            if (xmlNode == null)
            {
                throw new System.ArgumentNullException("xmlNode");
            }

            GM_Point gmPoint = new GM_Point();
            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                // Children other than pos and coordinates are skipped. A missing child leaves the
                // default "0 0" or empty text, and if a name appears twice the later one wins.
                switch (childNode.LocalName)
                {
                    case "pos":
                        gmPoint.Pos = childNode.InnerText;
                        break;

                    case "coordinates":
                        gmPoint.Coordinates = childNode.InnerText;
                        break;
                }
            }

            return gmPoint;
        }

        /// <summary>
        /// Writes gmPoint as a gml:Point element with pos and coordinates children; both children
        /// are written even when a value is empty.
        /// </summary>
        private void WritePoint(XmlNode xmlNode, GM_Point gmPoint)
        {
            if (xmlNode == null)
            {
                throw new System.ArgumentNullException("xmlNode");
            }

            if (gmPoint == null)
            {
                throw new System.ArgumentNullException("gmPoint");
            }

            XmlNode GMPositionNode = this.CreateGMLNode(xmlNode, "gml:Point");
            this.CreateGMLNode(GMPositionNode, "gml:pos").InnerText = gmPoint.Pos;
            this.CreateGMLNode(GMPositionNode, "gml:coordinates").InnerText = gmPoint.Coordinates;
        }

        #endregion Private Methods
    }
}
