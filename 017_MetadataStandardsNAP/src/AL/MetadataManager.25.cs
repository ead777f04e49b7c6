/*
 * Converts between gmd-prefixed XML metadata nodes and the geometric-object, georectified and
 * georeferenceable grid description objects. The read methods walk the direct children of a node,
 * match each one on its local name, and hand its value to a typed reader helper such as
 * ReadInteger or ReadPoint. The write methods build child elements through CreateGMDNode in a
 * fixed order and pass each value to the matching typed writer. Nested structures such as
 * dimensions, points, records and citations are found with the base class SelectSingleNode using
 * prefixed names before they are parsed.
 */
namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
    {
        #region Metadata Schema Import
        /// <summary>
        /// Wraps the object in a new MD_GeometricObjects element under e, then writes the type code
        /// before the count inside that wrapper.
        /// </summary>
        private void WriteGeometricObject(System.Xml.XmlNode e, MD_GeometricObjects x)
        {
            // Both arguments are checked before any node is created, so a failed call leaves e
            // unchanged.
            if (e == null) throw new System.ArgumentNullException("node");
            if (x == null) throw new System.ArgumentNullException("type");

            System.Xml.XmlNode node = this.CreateGMDNode(e, "MD_GeometricObjects");

            this.WriteGeometricObjectTypeCode(this.CreateGMDNode(node, "geometricObjectType"), x.GeometricObjectType);
            this.WriteInteger(this.CreateGMDNode(node, "geometricObjectCount"), x.GeometricObjectCount);
        }
        /// <summary>
        /// Builds the object from child elements in whatever order they appear. A repeated scalar
        /// element overwrites the earlier value, while list-valued elements add one entry per
        /// occurrence.
        /// </summary>
        private MD_Georectified ReadGeorectified(System.Xml.XmlNode e)
        {
            if (e == null) throw new System.ArgumentNullException("node");

            MD_Georectified md_Georectified = new MD_Georectified();
            // Only direct children are examined. The switch has no default, so any unrecognised
            // element, including comments or text nodes, is skipped without error.
            foreach (System.Xml.XmlNode xmlNode in e.ChildNodes)
            {
                switch (xmlNode.LocalName)
                {
                    case "numberOfDimensions":
                        md_Georectified.NumberOfDimensions = this.ReadInteger(xmlNode);
                        continue;
                    // Each axisDimensionProperties element adds at most one dimension. A wrapper
                    // that has no gmd:MD_Dimension inside is ignored rather than adding an empty
                    // entry.
                    case "axisDimensionProperties":
                        {
                            System.Xml.XmlNode singleNode = base.SelectSingleNode(xmlNode, "gmd:MD_Dimension");
                            if (singleNode == null)
                            {
                                continue;
                            }
                            md_Georectified.AxisDimensionProperties.Add(this.ReadDimension(singleNode));
                            continue;
                        }
                    case "cellGeometry":
                        md_Georectified.CellGeometry = this.ReadCellGeometryCode(xmlNode);
                        continue;
                    case "transformationParameterAvailability":
                        md_Georectified.TransformationParameterAvailability = this.ReadBoolean(xmlNode);
                        continue;
                    case "checkPointAvailability":
                        md_Georectified.CheckPointAvailability = this.ReadBoolean(xmlNode);
                        continue;
                    case "checkPointDescription":
                        md_Georectified.CheckPointDescription = this.ReadString(xmlNode);
                        continue;
                    // Corner points accumulate in document order, so two cornerPoints elements
                    // each holding a gmd:Point give a list of two points.
                    case "cornerPoints":
                        {
                            System.Xml.XmlNode singleNode2 = base.SelectSingleNode(xmlNode, "gmd:Point");
                            if (singleNode2 == null)
                            {
                                continue;
                            }
                            md_Georectified.CornerPoints.Add(this.ReadPoint(singleNode2));
                            continue;
                        }
                    // Only one centre point is kept. If centerPoint appears twice, the last one
                    // with a gmd:Point wins.
                    case "centerPoint":
                        {
                            System.Xml.XmlNode singleNode3 = base.SelectSingleNode(xmlNode, "gmd:Point");
                            if (singleNode3 == null)
                            {
                                continue;
                            }
                            md_Georectified.CenterPoint = this.ReadPoint(singleNode3);
                            continue;
                        }
                    case "pointInPixel":
                        md_Georectified.PointInPixel = this.ReadPixelOrientationCode(xmlNode);
                        continue;
                    case "transformationDimensionDescription":
                        md_Georectified.TransformationDimensionDescription = this.ReadString(xmlNode);
                        continue;
                    // Unlike the point and dimension cases, the mapping text is read straight from
                    // the wrapper element, with no inner node lookup.
                    case "transformationDimensionMapping":
                        md_Georectified.TransformationDimensionMapping.Add(this.ReadString(xmlNode));
                        continue;
                }
            }
            return md_Georectified;
        }
        /// <summary>
        /// Writes the elements in a fixed sequence, while ReadGeorectified accepts them in any
        /// order. The flag y is only passed through as the third argument of the first
        /// CreateGMDNode call.
        /// </summary>
        private void WriteGeorectified(System.Xml.XmlNode e, MD_Georectified x, bool y)
        {
            // Counts mapping strings written in the loop at the end of this method.
            int mappingCount = 0;

            if (e == null) throw new System.ArgumentNullException("node");
            if (x == null) throw new System.ArgumentNullException("georec");

            System.Xml.XmlNode node = this.CreateGMDNode(e, "MD_Georectified", y);
            this.WriteInteger(this.CreateGMDNode(node, "numberOfDimensions"), x.NumberOfDimensions);
            // Each dimension gets its own axisDimensionProperties wrapper, mirroring how the
            // reader expects one MD_Dimension per wrapper.
            foreach (MD_Dimension dim in x.AxisDimensionProperties)
            {
                this.WriteDimension(this.CreateGMDNode(node, "axisDimensionProperties"), dim);
            }

            this.WriteCellGeometryCode(this.CreateGMDNode(node, "cellGeometry"), x.CellGeometry);

            this.WriteBoolean(this.CreateGMDNode(node, "transformationParameterAvailability"),
                x.TransformationParameterAvailability);

            this.WriteBoolean(this.CreateGMDNode(node, "checkPointAvailability"), x.CheckPointAvailability);
            this.WriteString(this.CreateGMDNode(node, "checkPointDescription"), x.CheckPointDescription);

            // One cornerPoints wrapper is created for each point, so an empty list emits no
            // cornerPoints element at all.
            foreach (GM_Point gmPoint in x.CornerPoints)
            {
                this.WritePoint(this.CreateGMDNode(node, "cornerPoints"), gmPoint);
            }
            // The centre point, pixel orientation and description are written unconditionally,
            // without the emptiness checks used for the list-valued elements.
            this.WritePoint(this.CreateGMDNode(node, "centerPoint"), x.CenterPoint);
            this.WritePixelOrientationCode(this.CreateGMDNode(node, "pointInPixel"), x.PointInPixel);

            this.WriteString(this.CreateGMDNode(node, "transformationDimensionDescription"),
                x.TransformationDimensionDescription);

            // The count is incremented after each write and the loop breaks once it exceeds one.
            // With three mappings, the first two are written (count 1, then 2) and the loop stops
            // before the third.
            foreach (NapString aNapString2 in x.TransformationDimensionMapping)
            {
                this.WriteString(this.CreateGMDNode(node, "transformationDimensionMapping"), aNapString2);
                mappingCount++;
                if (mappingCount > 1)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Follows the same child-by-local-name pattern as ReadGeorectified, but with the
        /// control-point, orientation, parameter and citation elements of a georeferenceable grid.
        /// </summary>
        private MD_Georeferenceable ReadGeoreferenceable(System.Xml.XmlNode e)
        {
            if (e == null) throw new System.ArgumentNullException("node");

            MD_Georeferenceable md_Georeferenceable = new MD_Georeferenceable();
            foreach (System.Xml.XmlNode xmlNode in e.ChildNodes)
            {
                switch (xmlNode.LocalName)
                {
                    case "numberOfDimensions":
                        md_Georeferenceable.NumberOfDimensions = this.ReadInteger(xmlNode);
                        continue;
                    case "axisDimensionProperties":
                        {
                            System.Xml.XmlNode singleNode = base.SelectSingleNode(xmlNode, "gmd:MD_Dimension");
                            if (singleNode == null)
                            {
                                continue;
                            }
                            md_Georeferenceable.AxisDimensionProperties.Add(this.ReadDimension(singleNode));
                            continue;
                        }
                    case "cellGeometry":
                        md_Georeferenceable.CellGeometry = this.ReadCellGeometryCode(xmlNode);
                        continue;
                    case "transformationParameterAvailability":
                        md_Georeferenceable.TransformationParameterAvailability = this.ReadBoolean(xmlNode);
                        continue;
                    case "controlPointAvailability":
                        md_Georeferenceable.ControlPointAvailability = this.ReadBoolean(xmlNode);
                        continue;
                    case "orientationParameterAvailability":
                        md_Georeferenceable.OrientationParameterAvailability = this.ReadBoolean(xmlNode);
                        continue;
                    case "orientationParameterDescription":
                        md_Georeferenceable.OrientationParameterDescription = this.ReadString(xmlNode);
                        continue;
                    // Only the inner text of the gmd:Record is stored. It is assigned onto the
                    // existing GeoreferencedParameters object rather than replacing that object,
                    // and a later georeferencedParameters element overwrites the text.
                    case "georeferencedParameters":
                        {
                            System.Xml.XmlNode node = base.SelectSingleNode(xmlNode, "gmd:Record");
                            if (node == null)
                            {
                                continue;
                            }
                            md_Georeferenceable.GeoreferencedParameters.InnderText = node.InnerText;
                            continue;
                        }
                    // Each parameterCitation that contains a gmd:CI_Citation appends one parsed
                    // citation. A wrapper without one is skipped.
                    case "parameterCitation":
                        {
                            System.Xml.XmlNode singleNode2 = base.SelectSingleNode(xmlNode, "gmd:CI_Citation");
                            if (singleNode2 == null)
                            {
                                continue;
                            }
                            md_Georeferenceable.ParameterCitation.Add(this.ParseCitation(singleNode2));
                            continue;
                        }
                }
            }
            // Elements that never appeared keep whatever values the MD_Georeferenceable
            // constructor gave them.
            return md_Georeferenceable;
        }
        #endregion Metadata Schema Import
    }
}
